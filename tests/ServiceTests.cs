/*
 * Runs the service-side helpers against a local HTTP listener, which appends each request it gets
 * to a temporary file, and against the SQLite database in the program data folder. Each test gets
 * its own instance, so the constructor gives it a new listener on a free port and settings that
 * point at it, and Dispose closes that listener. Because the database file persists across runs,
 * the tests key their checks on fresh GUIDs or job ids.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Win32;
using SQLiteUtility;
using Utility;
using Utility.Enums;
using Utility.Model;
using Utility.Settings;
using Xunit;

public class ServiceTests : IDisposable
{
    private readonly string received = Path.GetTempFileName();
    private readonly int port = SystemHelper.GetFreeTcpPort();
    private readonly HttpListener server;

    public ServiceTests()
    {
        server = ManagementServer.Start(port, received);
        // The settings are static and shared, so each test resets them; a test that turns off
        // EnableNix or IsApproved affects only itself.
        AgentContext.NixSettingsObj = new NixSettings { ServerPath = "localhost:" + port, EnableNix = true, IsApproved = true };
    }

    public void Dispose()
    {
        server.Close();
    }

    private static long Count(string sql, params string[] values)
    {
        // The values bind by position to @p0, @p1 and so on. COUNT(*) comes back as a 64-bit
        // integer, hence the cast to long.
        return (long)DBUtility.ExecuteQuery(sql, values.Select((v, i) => "@p" + i).ToArray(), values, reader => { reader.Read(); return reader.GetInt64(0); });
    }

    private bool Received(string text)
    {
        // The listener writes from its own thread, so this checks up to 50 times, 100 ms apart,
        // about five seconds in all, before the final read decides.
        for (int i = 0; i < 50 && !File.ReadAllText(received).Contains(text); i++)
            Thread.Sleep(100);
        return File.ReadAllText(received).Contains(text);
    }

    [Fact]
    public void DeviceStatusFollowsSettingsAndServer()
    {
        var service = new AgentService();
        Assert.Equal(ConnectionStatus.ONLINE, service.GetDeviceStatus());
        Assert.True(Received("GET /VerifyServer.ashx"));
        // With the listener stopped and Nix still enabled, the status should drop to OFFLINE;
        // disabling Nix then gives STOPPED.
        server.Stop();
        Assert.Equal(ConnectionStatus.OFFLINE, service.GetDeviceStatus());
        AgentContext.NixSettingsObj.EnableNix = false;
        Assert.Equal(ConnectionStatus.STOPPED, service.GetDeviceStatus());
    }

    [Fact]
    public void SendingJobReachesServerAndIsDispatched()
    {
        var job = new JobInfo { jobXml = "<m>hello</m>", jobType = JobType.Sending, jobName = JobName.NIXMESSAGE };
        new AgentService().AddJob(job);
        // The listener logs the method, path and body on one line, so a match shows that the job
        // XML was posted to the root path.
        Assert.True(Received("POST / <m>hello</m>"));
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobId = @p0 AND jobStatus = 'DISPATCHED'", job.jobId));

        // With no server to reach, the new job is expected to stay SCHEDULED.
        server.Stop();
        job = new JobInfo { jobXml = "<m>later</m>", jobType = JobType.Sending };
        JobQueue.AddJob(job, false);
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobId = @p0 AND jobStatus = 'SCHEDULED'", job.jobId));
    }

    [Fact]
    public void StoredReplyIsSentAndDispatched()
    {
        var job = new JobInfo { jobXml = "<m>stored</m>", jobType = JobType.Sending, jobName = JobName.NIXMESSAGE };
        var cols = new[] { "jobName", "jobType", "jobXml", "jobStatus", "jobId", StringTable.Lookup(485015317) };
        var vals = new[] { job.jobName.ToString(), job.jobType.ToString(), job.jobXml, job.jobStatus.ToString(), job.jobId, StringTable.Lookup(485015307) };
        // Writes the job straight into JobQueueNix instead of going through AddJob, so only
        // SendStoredJobs can send it; cols and vals pair up by index.
        DBUtility.ExecuteQueryForUpdate(SQLStatement.InsertJob, cols, vals);
        JobQueue.SendStoredJobs();
        Assert.True(Received("POST / <m>stored</m>"));
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobId = @p0 AND jobStatus = 'DISPATCHED'", job.jobId));
    }

    [Fact]
    public void QueuedJobsAreStoredOnlyWhenAllowed()
    {
        string xml = "<startup>" + Guid.NewGuid() + "</startup>";
        SystemHelper.QueueStartupJob(xml);
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobXml = @p0 AND jobName = 'Startup' AND jobType = 'Internal'", xml));
        AgentContext.NixSettingsObj.IsApproved = false;
        SystemHelper.QueueApprovedPolicyJob(xml);
        // With IsApproved false, the policy job must not be stored at all.
        Assert.Equal(0L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobXml = @p0 AND jobName = 'Policy'", xml));
        string payload = Guid.NewGuid() + "&";
        SystemHelper.QueueTransformedJob(payload);
        // The & in the payload is expected as &amp; inside a Payload element. A GUID holds no % or
        // _, so the LIKE pattern matches literally.
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM JobQueueNix WHERE jobXml LIKE '%<Payload>' || @p0 || 'amp;</Payload>%' AND jobName = 'Transformed'", payload));
        // The request file is new for each test, so this shows that none of these queued jobs was
        // posted.
        Assert.DoesNotContain("startup", File.ReadAllText(received));
    }

    [Fact]
    public void SaveNotificationAddsUnreadMessageToInbox()
    {
        string title = "t" + Guid.NewGuid();
        SystemHelper.SaveNotification(title, "body", "info", false);
        // INBOX exposes Title as Subject and 1 - IsRead as Unread, so the new row should read
        // Unread = 1.
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM INBOX WHERE Subject = @p0 AND Message = 'body' AND Unread = 1", title));
    }

    [Fact]
    public void OAuthTokenNamesDeviceAndReports()
    {
        // The token is base64 of colon-separated fields. The test expects the second field as the
        // display name, the fifth as the device id and the first as the reported user name.
        SystemHelper.ApplyOAuthToken(UtilityClass.Base64Encode("user:Display:a@b.c:cust:dev1"));
        Assert.Equal("Display", AgentContext.NixSettingsObj.DeviceName);
        Assert.Equal(DeviceNameType.DisplayName, SettingsHelper.Load().NameType);
        Assert.True(Received("<DeviceID>dev1</DeviceID><Username>user</Username>"));
        // Refreshing the settings must keep the display name rather than replace it.
        new AgentService().RefreshSettings();
        Assert.Equal("Display", AgentContext.NixSettingsObj.DeviceName);
    }

    [Fact]
    public void CertificatesAreImportedRecordedAndSynced()
    {
        CertificateManager.ImportCertificate(new CertificateModel { Data = UtilityTests.CertificatePfx, Password = "test", StoreLocation = "LocalMachine", GUID = "g" });
        Assert.True(UtilityTests.InStore(StoreLocation.LocalMachine));
        Assert.Equal(1L, Count("SELECT COUNT(*) FROM CertInstallHistoryNix WHERE SerialNumber = @p0", UtilityTests.CertificateSerial));

        // Links the certificate to application id script1, which NixScriptTask maps to task1. The
        // script sync below lists task1 and is expected to remove both the certificate and its
        // history row.
        DBUtility.ExecuteQueryForUpdate("INSERT INTO RemediationHistoryNIX VALUES (@s, 'LocalMachine', 4, 'script1')", new[] { "@s" }, new[] { UtilityTests.CertificateSerial });
        DBUtility.ExecuteQueryForUpdate("INSERT INTO NixScriptTask VALUES ('script1', 'task1')");
        // A profile sync is expected to leave the script-linked certificate in place.
        CertificateManager.SyncCertificates(CertificateType.ProfileCert, new[] { "rev" }, new string[0]);
        Assert.True(UtilityTests.InStore(StoreLocation.LocalMachine));
        CertificateManager.SyncCertificates(CertificateType.ScriptCert, new string[0], new[] { "task0", "task1" });
        Assert.False(UtilityTests.InStore(StoreLocation.LocalMachine));
        Assert.Equal(0L, Count("SELECT COUNT(*) FROM CertInstallHistoryNix WHERE SerialNumber = @p0", UtilityTests.CertificateSerial));
        DBUtility.ExecuteQueryForUpdate("DELETE FROM RemediationHistoryNIX");

        // An unknown store location must import nothing.
        CertificateManager.ImportCertificate(new CertificateModel { Data = UtilityTests.CertificatePfx, Password = "test", StoreLocation = "Nowhere" });
        Assert.False(UtilityTests.InStore(StoreLocation.LocalMachine));
    }

    [Fact]
    public void FirewallPolicyWritesAndRemovesHostsBlock()
    {
        string previous = Environment.CurrentDirectory;
        // A new temporary current directory makes the relative drivers/etc/hosts path point at the
        // file made here; the finally block restores the old directory.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine("drivers", "etc"));
            string hosts = Path.Combine("drivers", "etc", "hosts");
            File.WriteAllText(hosts, "127.0.0.1 localhost\n");
            FirewallManager.ApplyFirewallPolicy(new FirewallPolicyModel { PolicyEnabled = true, IsBlacklist = 0, DomainNames = new[] { "localhost", "blocked.example" }.ToList() });
            Assert.Contains("# Generated by Nix", File.ReadAllText(hosts));
            Assert.Contains("127.0.0.1       blocked.example", File.ReadAllText(hosts));
            FirewallManager.ApplyFirewallPolicy(new FirewallPolicyModel { PolicyEnabled = false });
            // Disabling the policy should leave only the original line; TrimEnd tolerates trailing
            // blank lines.
            Assert.Equal("127.0.0.1 localhost\n", File.ReadAllText(hosts).TrimEnd() + "\n");
        }
        finally
        {
            Environment.CurrentDirectory = previous;
        }
    }

    [Fact]
    public void RegistryValueAndProcessesAreHandled()
    {
        using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Nix"))
            key.SetValue("StartupMode", 1);
        // The value set to 1 is expected to be rewritten as 3.
        SystemHelper.EnsureRegistryValueSet();
        using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Nix"))
            Assert.Equal(3, key.GetValue("StartupMode"));
        Process process = Process.Start("sleep", "30");
        // The sleep process must end within five seconds of KillProcesses.
        SystemHelper.KillProcesses(process);
        Assert.True(process.WaitForExit(5000));
    }
}
