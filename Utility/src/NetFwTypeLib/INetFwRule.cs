/*
 * Declares a COM interface for a firewall rule with seven properties. Each property is bound to
 * the COM member with the same DispId, so the ids must keep their values. ComImport with
 * TypeIdentifier lets the runtime treat this type as equivalent to other embedded copies that
 * carry the same GUID.
 */
namespace NetFwTypeLib {
    /// <summary>
    /// LIBID: {58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08}
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface INetFwRule {

        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string Name { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Description { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(9)]
        string RemoteAddresses { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(11)]
        NET_FW_RULE_DIRECTION_ Direction { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(13)]
        string InterfaceTypes { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(14)]
        bool Enabled { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(18)]
        NET_FW_ACTION_ Action { get; set; }
    }
}
