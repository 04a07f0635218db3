using System;
using Utility.Enums;

namespace Utility.Settings
{
    /// <summary>
    /// Device settings shared by the agent and the service; saved by SettingsHelper and sent over WCF.
    /// </summary>
    [Serializable]
    public class NixSettings
    {
        public string ServerPath { get; set; } = string.Empty;

        public string CustomerID { get; set; } = string.Empty;

        public string DeviceID { get; set; } = string.Empty;

        public string DeviceName { get; set; } = string.Empty;

        public DeviceNameType NameType { get; set; }

        public string Password { get; set; } = string.Empty;

        public bool UseHttps { get; set; }

        public bool EnableNix { get; set; }

        public bool EnableMailbox { get; set; }

        public bool EnableUDID { get; set; }

        public bool EnableFirewallPolicy { get; set; }

        public bool IsApproved { get; set; }

        public RSPermission RSPermission { get; set; }

        /// <summary>
        /// Gives the device its machine name when it has no name yet.
        /// </summary>
        public void CheckSettings()
        {
            if (string.IsNullOrWhiteSpace(DeviceName))
            {
                DeviceName = Environment.MachineName;
                NameType = DeviceNameType.MachineName;
            }
        }
    }
}
