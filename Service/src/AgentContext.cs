/*
 * Runs the Windows service. On start, the steps run in this order: load settings, create the
 * database, resend stored Sending jobs, then open the pipe host for AgentService. Because of this
 * order, the resend finishes before any agent call can arrive through that host. NixSettingsObj is
 * the settings object that the other service classes read.
 */
using System.ServiceModel;
using System.ServiceProcess;
using SQLiteUtility;
using Utility.Common;
using Utility.Interfaces;
using Utility.Settings;

/// <summary>
/// The Windows service: holds the settings and hosts IService on the named pipe that the agent calls.
/// </summary>
public sealed class AgentContext : ServiceBase
{
    public static NixSettings NixSettingsObj = new NixSettings();

    private System.ServiceModel.ServiceHost serviceHost;

    public AgentContext()
    {
        ServiceName = AppConst.NixService;
    }

    protected override void OnStart(string[] args)
    {
        // A null result from Load falls back to default settings, so this step never leaves
        // NixSettingsObj null.
        NixSettingsObj = SettingsHelper.Load() ?? new NixSettings();
        DBUtility.CreateDatabase();
        JobQueue.SendStoredJobs();
        serviceHost = new System.ServiceModel.ServiceHost(typeof(AgentService));
        serviceHost.AddServiceEndpoint(typeof(IService), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), AppConst.ServiceAddress);
        serviceHost.Open();
    }

    protected override void OnStop()
    {
        // serviceHost is only created in OnStart, so this expects OnStart to have reached the
        // point where the host was built.
        serviceHost.Close();
    }
}
