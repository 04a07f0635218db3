/*
 * Builds XML bodies and posts them to the server path read from the shared settings. Post returns
 * true once UploadData returns and false after a logged exception. JobQueue uses that result to
 * decide whether a job becomes DISPATCHED.
 */
using System;
using System.Net;
using System.Text;
using System.Xml.Linq;
using LoggerdotNET;
using Utility;
using Utility.Common;
using Utility.Payload;

/// <summary>
/// Posts XML to the management server of the settings.
/// </summary>
public sealed class ReportClient
{
    public static void SendReport(string deviceId, string username, string displayName, string email)
    {
        // SendReport ignores the result of Post, so a failed report is only logged.
        Post(PayloadHelper.Xml("Report", new XElement("DeviceID", deviceId), new XElement("Username", username),
            new XElement("DisplayName", displayName), new XElement("Email", email)));
    }

    /// <summary>
    /// Returns whether the server accepted the body.
    /// </summary>
    internal static bool Post(string xml)
    {
        try
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = AppConst.XmlMimeType;
                // UploadData sends a POST and throws a WebException on an error status, so
                // reaching the return means the server answered with success.
                client.UploadData(UtilityClass.GetServerPath(AgentContext.NixSettingsObj), Encoding.UTF8.GetBytes(xml));
                return true;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return false;
    }
}
