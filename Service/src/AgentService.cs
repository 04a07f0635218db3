/*
 * Answers the agent's pipe calls by handing each one to a helper. The status check reads
 * AgentContext.NixSettingsObj and probes the server over HTTP. New jobs go to JobQueue, and
 * settings are reloaded into that shared field. Tokens go to SystemHelper and certificate serials
 * go to CertificateManager.
 */
using System;
using System.Collections.Generic;
using System.Net;
using LoggerdotNET;
using Utility;
using Utility.Enums;
using Utility.Interfaces;
using Utility.Model;
using Utility.Settings;

/// <summary>
/// The service's side of IService, called by the agent.
/// </summary>
public sealed class AgentService : IService
{
    /// <summary>
    /// STOPPED when the service is disabled; else ONLINE when the server verifies, OFFLINE when not.
    /// </summary>
    public ConnectionStatus GetDeviceStatus()
    {
        // The reference is copied once, so a RefreshSettings call during the request does not
        // change the settings this check uses.
        NixSettings settings = AgentContext.NixSettingsObj;
        if (!settings.EnableNix)
            return ConnectionStatus.STOPPED;

        try
        {
            var request = (HttpWebRequest)WebRequest.Create(UtilityClass.GetServerPath(settings, true));
            // The timeout is in milliseconds: a server that gives no answer within 20 seconds
            // makes GetResponse throw, and the status becomes OFFLINE.
            request.Timeout = 20000;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                // GetResponse throws for error statuses such as 404 or 500, which land in the
                // catch. A non-error status other than 200, such as 204, gives OFFLINE here.
                return response.StatusCode == HttpStatusCode.OK ? ConnectionStatus.ONLINE : ConnectionStatus.OFFLINE;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        // Reached only after an exception has been logged.
        return ConnectionStatus.OFFLINE;
    }

    public void AddJob(JobInfo job)
    {
        // false marks the job as not yet in the table, so JobQueue inserts the row before any send
        // attempt.
        JobQueue.AddJob(job, false);
    }

    public void RefreshSettings()
    {
        // Replaces the shared object rather than changing it, so code that already holds the old
        // reference keeps the old values.
        AgentContext.NixSettingsObj = SettingsHelper.Load() ?? new NixSettings();
    }

    public void HandleToken(string token)
    {
        SystemHelper.ApplyOAuthToken(token);
    }

    public void HandleCertificateResponse(List<string> serialNumbers)
    {
        CertificateManager.RemoveCertificatesBySerial(serialNumbers);
    }

    public void HandleRSupportRequest(string rsSessionID, RSPermission _userPermission)
    {
        Logger.LogMessage("HandleRSupportRequest " + rsSessionID + " " + _userPermission);
    }

    public void HandleAnalyticsRequest(string path, string secretKey)
    {
        Logger.LogMessage("HandleAnalyticsRequest " + path);
    }

    public void HandleH264Data(byte[] data, string rsSessionID)
    {
        Logger.LogMessage("HandleH264Data " + rsSessionID);
    }

    public void UWPApplications(List<ApplicationInfoModel> apps)
    {
        Logger.LogMessage("UWPApplications " + apps?.Count);
    }

    public void RemoveUWPApps(bool result)
    {
        Logger.LogMessage("RemoveUWPApps " + result);
    }

    public void GetPlatformGUID(string platformGUID)
    {
        Logger.LogMessage("GetPlatformGUID " + platformGUID);
    }
}
