/*
 * Forwards notices from the service to the agent as IAgent calls through Pipe.Call at
 * AppConst.AgentAddress. It also launches PowerShell scripts from a Scripts folder under the
 * service's base directory. Script launches catch and log their own errors; the pipe calls leave
 * error handling to Pipe.Call.
 */
using System;
using System.Diagnostics;
using System.IO;
using LoggerdotNET;
using Utility.Common;
using Utility.Enums;
using Utility.IPC;
using Utility.Interfaces;
using Utility.Settings;

/// <summary>
/// Reaches the agent through its IAgent endpoint, and runs the PowerShell scripts beside the service.
/// </summary>
public sealed class Notifier
{
    public static void RefreshNotificationBadge(NotificationType type)
    {
        CallAgent(agent => agent.NotifyUser(type, string.Empty));
    }

    public static void AddNotification(long id, string title, string message, string type, bool isRead)
    {
        // The time sent is the current local time, formatted as text by the current culture.
        CallAgent(agent => agent.AddTextMessage(id, title, message, DateTime.Now.ToString(), isRead));
    }

    public static void NotifySettingsChanged(NixSettings settings)
    {
        CallAgent(agent => agent.RefreshSettings(settings));
    }

    /// <summary>
    /// Runs Scripts\{action}.ps1 with the two arguments.
    /// </summary>
    public static void RunPowerShellScripts(string argument1, string argument2, string action)
    {
        try
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", action + ".ps1");
            // Each value is wrapped in double quotes. For example, action Wifi with arguments "a
            // b" and "c" runs -File "<base>\Scripts\Wifi.ps1" "a b" "c". Bypass lets the script
            // run under any machine execution policy.
            var startInfo = new ProcessStartInfo("powershell.exe", string.Format("-NoProfile -ExecutionPolicy Bypass -File \"{0}\" \"{1}\" \"{2}\"", script, argument1, argument2));
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            // The process is started but not awaited, so its exit code and output are never seen
            // here.
            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private static void CallAgent(Action<IAgent> operation)
    {
        Pipe.Call(AppConst.AgentAddress, operation);
    }
}
