/*
 * Wi-Fi security kinds, each with a Description attribute holding its display text. For example,
 * WPA2 is shown as "WPA/WPA2 PSK".
 */
using System.ComponentModel;

namespace Utility.Enums
{
    public enum WifiSecurityType
    {
        [Description("Open")]
        OPEN,
        [Description("WEP")]
        WEP,
        [Description("WPA/WPA2 PSK")]
        WPA2,
        [Description("WPA2 Enterprise")]
        WPA2_ENTERPRISE,
    }
}
