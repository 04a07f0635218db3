/*
 * Builds XML strings for the agent: credential XML for a wireless profile, and small documents
 * that start with an XML declaration and whose text values XElement escapes.
 */
using System.Security;
using System.Xml.Linq;

namespace Utility.Payload
{
    /// <summary>
    /// Builds the XML bodies that the agent sends.
    /// </summary>
    public static class PayloadHelper
    {
        /// <summary>
        /// EAP-PEAP (MSCHAPv2) user credentials in the EapHostUserCredentials schema for a WLAN profile.
        /// </summary>
        public static string GetEAPXml(string profileName, string username, string password)
        {
            // {0} fills both the PEAP routing identity and the MSCHAPv2 user name, and {1} fills
            // the password. Escape turns characters such as & and < into entities because the
            // values are spliced into raw text. The outer type 25 is PEAP and the inner type 26 is
            // EAP-MSCHAPv2, the IANA EAP numbers, and LogonDomain stays empty.
            return string.Format(
                "<EapHostUserCredentials xmlns=\"http://www.microsoft.com/provisioning/EapHostUserCredentials\" xmlns:eapCommon=\"http://www.microsoft.com/provisioning/EapCommon\" xmlns:baseEap=\"http://www.microsoft.com/provisioning/BaseEapMethodUserCredentials\">" +
                "<EapMethod><eapCommon:Type>25</eapCommon:Type><eapCommon:AuthorId>0</eapCommon:AuthorId></EapMethod>" +
                "<Credentials xmlns:eapUser=\"http://www.microsoft.com/provisioning/EapUserPropertiesV1\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:baseEap=\"http://www.microsoft.com/provisioning/BaseEapUserPropertiesV1\" xmlns:MsPeap=\"http://www.microsoft.com/provisioning/MsPeapUserPropertiesV1\" xmlns:MsChapV2=\"http://www.microsoft.com/provisioning/MsChapV2UserPropertiesV1\">" +
                "<baseEap:Eap><baseEap:Type>25</baseEap:Type><MsPeap:EapType><MsPeap:RoutingIdentity>{0}</MsPeap:RoutingIdentity>" +
                "<baseEap:Eap><baseEap:Type>26</baseEap:Type><MsChapV2:EapType><MsChapV2:Username>{0}</MsChapV2:Username><MsChapV2:Password>{1}</MsChapV2:Password><MsChapV2:LogonDomain></MsChapV2:LogonDomain></MsChapV2:EapType></baseEap:Eap>" +
                "</MsPeap:EapType></baseEap:Eap></Credentials></EapHostUserCredentials>",
                SecurityElement.Escape(username), SecurityElement.Escape(password));
        }

        public static string GetServerPathXml(string serverPath)
        {
            // The path "a&b" gives <?xml version="1.0"
            // encoding="utf-8"?><ServerPath><Path>a&amp;b</Path></ServerPath>.
            return Xml("ServerPath", new XElement("Path", serverPath));
        }

        public static string GetSendMessageXml(string message, string subject, string deviceId, string deviceName)
        {
            // A null argument yields an empty element rather than an exception.
            return Xml("NixMessage", new XElement("DeviceID", deviceId), new XElement("DeviceName", deviceName),
                new XElement("Subject", subject), new XElement("Message", message));
        }

        /// <summary>
        /// The XML declaration and the root element holding the given elements.
        /// </summary>
        public static string Xml(string root, params XElement[] elements)
        {
            // Concatenation calls XDeclaration.ToString, which leaves out standalone because it is
            // null. DisableFormatting keeps the element on one line with no indentation.
            return new XDeclaration("1.0", "utf-8", null) + new XElement(root, elements).ToString(SaveOptions.DisableFormatting);
        }
    }
}
