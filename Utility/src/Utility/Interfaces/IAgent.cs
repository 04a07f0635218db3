/*
 * Declares a WCF contract for calls into the agent: showing it, opening a URL, pushing device
 * status, settings, text messages and notifications, stopping the service, and a Ping.
 */
using System.ServiceModel;
using Utility.Enums;
using Utility.Settings;

namespace Utility.Interfaces
{
    [ServiceContract]
    public interface IAgent
    {
        [OperationContract]
        void ShowNixAgent();

        [OperationContract]
        void OpenBrowser(string url);

        /// <summary>
        /// Carries two separate flags: online status, and whether long polling has started.
        /// </summary>
        [OperationContract]
        void SetDeviceStatus(bool online,bool longpollStarted);

        [OperationContract]
        void RefreshSettings(NixSettings settings);

        [OperationContract]
        void AddTextMessage(long id, string subject, string message, string time, bool forceRead);

        [OperationContract]
        void NotifyUser(NotificationType notificationType, string msg = "");

        [OperationContract]
        void StopService();

        /// <summary>
        /// Ping takes and returns nothing, so a call that completes only shows that the endpoint
        /// answered.
        /// </summary>
        [OperationContract]
        void Ping();
    }
}
