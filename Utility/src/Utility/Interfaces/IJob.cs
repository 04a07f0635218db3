/*
 * Declares a WCF contract for device actions: locking the device, finding a window, launching or
 * shell-executing a process, signaling an application and notifying the user.
 */
using System;
using System.ServiceModel;
using Utility.Enums;

namespace Utility.Interfaces
{
    [ServiceContract]
    public interface IJob
    {
        [OperationContract]
        bool LockDevice();

        /// <summary>
        /// Returns a window handle as an IntPtr across the service boundary. The arguments mirror
        /// Win32 FindWindow's class and window names.
        /// </summary>
        [OperationContract]
        IntPtr FindWindow(string lpClassName, string lpWindowName);

        [OperationContract]
        bool LaunchProcess(string filePath, string args, bool useStartInfo);

        [OperationContract]
        void ShellExecute(string fileName, string args);

        [OperationContract]
        void SignalApplication(ApplicationType application);

        [OperationContract]
        void NotifyUser(NotificationType notificationType);
    }
}
