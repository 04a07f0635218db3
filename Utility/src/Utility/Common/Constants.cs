namespace Utility.Common
{
    /// <summary>
    /// Fixed values of the firewall rules, the AMT check and the token queries.
    /// </summary>
    public static class Constants
    {
        public const string AllowOutgoingSureMDM = "Nix Allow Outgoing";
        public const string AllowOutgoingDefault = "Core Networking";
        public const string SureMDMServerInternet = "Nix server internet access";
        public const string SourceIface = "All";
        public const string NetFwPolicy2ProgId = "HNetCfg.FwPolicy2";
        public const string NetFwRuleProgId = "HNetCfg.FWRule";
        public const string AMTBlockExpiryDate = "12312030";
        public const string AMTProcessor32MHz = "32";
        public const uint TOKEN_QUERY = 0x0008;
    }

    /// <summary>
    /// Values shared by the agent and the service.
    /// </summary>
    public static class AppConst
    {
        public const string NixService = "NixService";
        public const string MsgTitle = "Nix Agent";
        public const string XmlMimeType = "text/xml";
        public const string ServerUrl = "localhost";
        public const int Port = 8080;
        public const string PayloadUri = "/Payload.ashx";
        public const string ServiceAddress = "net.pipe://localhost/NixService";
        public const string AgentAddress = "net.pipe://localhost/NixAgent/Agent";
    }

    /// <summary>
    /// Start types of a Windows service as the registry stores them.
    /// </summary>
    public enum SURE_MDM_SERVICE_START_TYPE
    {
        SERVICE_AUTO_START = 2,
        SERVICE_DEMAND_START = 3
    }

    public static class SURE_MDM_REGISTRY_KEYS
    {
        public const string STR_SURE_MDM_SERVICE_START_TYPE = "Start";
    }
}
