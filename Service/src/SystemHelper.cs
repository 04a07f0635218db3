/*
 * Gathers several service-side helpers: storing a notification and forwarding it to the agent,
 * wrapping job XML into JobInfo records for JobQueue, starting detached processes, setting a
 * registry value, killing agent processes, finding a free loopback port, and applying an OAuth
 * token. Most queue helpers filter first, on blank XML or on the IsApproved setting, and drop the
 * job without a log line when the filter fails. ApplyOAuthToken changes the shared settings, saves
 * them, tells the agent, and then reports the user on a background thread.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LoggerdotNET;
using Microsoft.Win32;
using Utility;
using Utility.Enums;
using Utility.Model;
using Utility.Settings;

public sealed class SystemHelper
{
    public static void SaveNotification(string title, string message, string type, bool isRead)
    {
        string[] parameters = new string[] { "@Title", "@Message", "@Type", "@IsRead" };
        string[] parameterValues = new string[] { title, message, type, isRead ? "1" : "0" };
        // The INSERT and the SELECT run as one command, so the first result row holds the rowid
        // just inserted; ReadInsertedId turns it into a long, or -1.
        long notificationId = (long)SQLiteUtility.DBUtility.ExecuteQuery(@"INSERT INTO NotificationsNix (Title, Message, Type, IsRead) VALUES (@Title, @Message, @Type, @IsRead); SELECT last_insert_rowid();", parameters, parameterValues, ReadInsertedId);
        // -1 means no id was read, and then the agent is not told about the notice at all.
        if (notificationId != -1)
        {
            // Only unread notices refresh the badge, but both read and unread notices are added to
            // the agent's list.
            if (!isRead)
            {
                Notifier.RefreshNotificationBadge(NotificationType.MESSAGE_RECEIVED);
            }
            Notifier.AddNotification(notificationId, title, message, type, isRead);
        }
    }

    /// <summary>
    /// Returns the id boxed as object to match the reader callback given to ExecuteQuery. A null
    /// reader, an empty result or a read error all give -1. A non-null reader is closed in every
    /// case.
    /// </summary>
    static object ReadInsertedId(SQLiteDataReader reader)
    {
        long id = -1;
        if (reader != null)
        {
            try
            {
                if (reader.HasRows && reader.Read())
                {
                    // Convert.ToInt64 takes the integer that last_insert_rowid yields; for
                    // example, a new row 42 gives 42L.
                    id = Convert.ToInt64(reader.GetValue(0));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                reader.Close();
            }
        }
        return id;
    }

    internal static void QueueStartupJob(string jobXml)
    {
        if (!string.IsNullOrWhiteSpace(jobXml))
        {
            // JobQueue.AddJob posts only Sending jobs, so this Internal job is stored as SCHEDULED
            // and not sent.
            JobQueue.AddJob(new JobInfo { jobXml = jobXml, jobStatus = JobStatus.SCHEDULED, jobType = JobType.Internal, jobName = JobName.Startup }, false);
        }
    }

    internal static void QueueApprovedPolicyJob(string jobXml)
    {
        // Policy, update and reboot jobs are queued only when the device is approved; otherwise
        // the XML is dropped.
        if (AgentContext.NixSettingsObj.IsApproved)
        {
            JobQueue.AddJob(new JobInfo { jobXml = jobXml, jobStatus = JobStatus.SCHEDULED, jobType = JobType.Remote, jobName = JobName.Policy }, false);
        }
    }

    internal static void QueueApprovedUpdateJob(string jobXml)
    {
        if (AgentContext.NixSettingsObj.IsApproved)
        {
            JobQueue.AddJob(new JobInfo { jobXml = jobXml, jobStatus = JobStatus.SCHEDULED, jobType = JobType.Remote, jobName = JobName.Update }, false);
        }
    }

    internal static void QueueApprovedRebootJob(string jobXml)
    {
        if (AgentContext.NixSettingsObj.IsApproved)
        {
            JobQueue.AddJob(new JobInfo { jobName = JobName.Reboot, jobStatus = JobStatus.SCHEDULED, jobXml = jobXml, jobType = JobType.Remote }, false);
        }
    }

    internal static void QueueInitialJob(string jobXml)
    {
        if (!string.IsNullOrWhiteSpace(jobXml))
        {
            JobQueue.AddJob(new JobInfo { jobXml = jobXml, jobStatus = JobStatus.SCHEDULED, jobType = JobType.Internal, jobName = JobName.Initial }, false);
        }
    }

    public static void QueueTransformedJob(string payload)
    {
        // No filter here: every payload, even a blank one, becomes a Job XML row of type Remote.
        string jobXml = JobPayloadBuilder.Build(payload);
        JobQueue.AddJob(new JobInfo { jobXml = jobXml, jobStatus = JobStatus.SCHEDULED, jobType = JobType.Remote, jobName = JobName.Transformed }, false);
    }

    public static void StartDetachedTask(string arguments)
    {
        // Each double quote becomes backslash-quote before the whole string is quoted for cmd /c.
        // For example, a "b" gives /c "a \"b\"". A null argument throws here, outside the try.
        arguments = arguments.Replace("\"", "\\\"");
        try
        {
            new Thread(() =>
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe", string.Format("{0} \"{1}\"", "/c", arguments));
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                // Disposing the Process releases only its handle; the started command keeps
                // running.
                using (var process = new Process { StartInfo = startInfo })
                    process.Start();
            }).Start();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public static void EnsureRegistryValueSet()
    {
        try
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Nix", true);
            // A missing key is left alone; only an existing key gets the value.
            if (key != null)
            {
                object value = key.GetValue("StartupMode");
                // A DWORD reads back as a boxed int, so only an int 3 matches. A missing value or
                // a string "3" leads to a rewrite as a DWORD.
                if (value == null || !value.Equals(3))
                {
                    key.SetValue("StartupMode", 3);
                }
                key.Close();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public static void KillProcesses(Process process)
    {
        try
        {
            // A null argument means every running NixAgent process; a given process is killed on
            // its own.
            if (process == null)
            {
                // GetProcessesByName takes the name without its extension, so the Replace yields
                // NixAgent.
                Process[] processes = Process.GetProcessesByName("NixAgent.exe".Replace(".exe", string.Empty));
                if (processes != null && processes.Length != 0)
                {
                    foreach (Process runningProcess in processes)
                    {
                        // An error on one process jumps to the catch, and the rest of the list is
                        // not killed.
                        runningProcess.Kill();
                    }
                }
            }
            else
            {
                process.Kill();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public static int GetFreeTcpPort()
    {
        // Port 0 lets the OS pick a free loopback port. The listener is stopped before returning,
        // so the caller gets only the number.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static void StartBackgroundReport(string username, string displayName, string email, string customerId, string deviceId)
    {
        if (!string.IsNullOrWhiteSpace(deviceId))
        {
            // The report runs on its own thread so the token call returns at once; Post logs its
            // own failures.
            new Thread(() => ReportClient.SendReport(deviceId, username, displayName, email)).Start();
        }
    }

    public static void ApplyOAuthToken(string token)
    {
        OAuthModel oauth = UtilityClass.ParseToken(token);
        if (oauth != null)
        {
            // Only a non-blank display name renames the device; the report below starts either way
            // when a device id exists.
            if (!string.IsNullOrWhiteSpace(oauth.DisplayName))
            {
                NixSettings settings = AgentContext.NixSettingsObj;
                settings.DeviceName = oauth.DisplayName;
                settings.NameType = DeviceNameType.DisplayName;
                // The shared object is changed in place, saved, and then sent to the agent, in
                // that order.
                SettingsHelper.Save(settings, null);
                Notifier.NotifySettingsChanged(settings);
            }
            StartBackgroundReport(oauth.Username, oauth.DisplayName, oauth.Email, oauth.CustomerID, oauth.DeviceID);
        }
    }
}
