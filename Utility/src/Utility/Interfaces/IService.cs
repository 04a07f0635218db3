/*
 * Declares the WCF contract exposed by the service. Through it, callers hand over a token, query
 * connection status, queue jobs, refresh settings, and pass results back: remote support
 * permission, analytics paths with a key, certificate serial numbers, H264 frames, UWP application
 * lists, the result of an app removal and a platform GUID.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Utility.Enums;
using Utility.Model;

namespace Utility.Interfaces
{
    [ServiceContract]
    public interface IService
    {
        [OperationContract]
        void HandleToken(String token);

        [OperationContract]
        ConnectionStatus GetDeviceStatus();

        /// <summary>
        /// Queues one job, described by a JobInfo, for the service to handle.
        /// </summary>
        [OperationContract]
        void AddJob(JobInfo job);

        [OperationContract]
        void RefreshSettings();

        /// <summary>
        /// Pairs the session ID with the permission the user chose, one of RSPermission's six
        /// values.
        /// </summary>
        [OperationContract]
        void HandleRSupportRequest(String rsSessionID, RSPermission _userPermission);

        [OperationContract]
        void HandleAnalyticsRequest(String path, String secretKey);

        [OperationContract]
        void HandleCertificateResponse(List<string> serialNumbers);

        /// <summary>
        /// H264 frames travel as raw bytes tagged with their remote session ID.
        /// </summary>
        [OperationContract]
        void HandleH264Data(Byte[] data, String rsSessionID);

        [OperationContract]
        void UWPApplications(List<ApplicationInfoModel> apps);

        [OperationContract]
        void RemoveUWPApps(Boolean result);

        [OperationContract]
        void GetPlatformGUID(string platformGUID);
    }
}
