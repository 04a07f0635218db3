using System;
using System.ServiceModel;
using LoggerdotNET;
using Utility.Common;
using Utility.Enums;
using Utility.Interfaces;
using Utility.Model;

namespace Utility.IPC
{
    /// <summary>
    /// The agent's proxy of the service's IService endpoint on the named pipe.
    /// </summary>
    public static class Pipe
    {
        /// <summary>
        /// STOPPED when the service cannot be reached.
        /// </summary>
        public static ConnectionStatus GetDeviceStatus()
        {
            var status = ConnectionStatus.STOPPED;
            Call(service => status = service.GetDeviceStatus());
            return status;
        }

        /// <summary>
        /// Returns whether the service took the job.
        /// </summary>
        public static bool AddJob(JobInfo job)
        {
            return Call(service => service.AddJob(job));
        }

        public static void RefreshSettings()
        {
            Call(service => service.RefreshSettings());
        }

        private static bool Call(Action<IService> operation)
        {
            var factory = new ChannelFactory<IService>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), new EndpointAddress(AppConst.ServiceAddress));
            try
            {
                operation(factory.CreateChannel());
                factory.Close();
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                factory.Abort();
                return false;
            }
        }
    }
}
