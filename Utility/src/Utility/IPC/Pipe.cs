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
            Call<IService>(AppConst.ServiceAddress, service => status = service.GetDeviceStatus());
            return status;
        }

        /// <summary>
        /// Returns whether the service took the job.
        /// </summary>
        public static bool AddJob(JobInfo job)
        {
            return Call<IService>(AppConst.ServiceAddress, service => service.AddJob(job));
        }

        public static void RefreshSettings()
        {
            Call<IService>(AppConst.ServiceAddress, service => service.RefreshSettings());
        }

        /// <summary>
        /// Calls the operation on the named-pipe endpoint at address; returns whether the call went through.
        /// </summary>
        public static bool Call<TContract>(string address, Action<TContract> operation)
        {
            var factory = new ChannelFactory<TContract>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), new EndpointAddress(address));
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
