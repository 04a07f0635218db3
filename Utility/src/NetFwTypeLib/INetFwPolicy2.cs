/*
 * Declares a COM interop view of a firewall policy that exposes only its rule collection and a
 * per-profile default outbound action. ComImport with TypeIdentifier makes this an embedded,
 * type-equivalent interface that the runtime binds to the COM type by its GUID.
 */
namespace NetFwTypeLib {
    /// <summary>
    /// LIBID: {58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08}
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("98325047-C671-4174-8D81-DEFCD3F03186")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface INetFwPolicy2 {
        
        /// <summary>
        /// Returns the rule collection as a COM interface pointer. Callers add or remove rules
        /// through it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        NetFwTypeLib.INetFwRules Rules {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// IndexerName gives this indexer the metadata name DefaultOutboundAction, while C# reads
        /// it as policy[profile]. For example, policy[NET_FW_PROFILE2_PUBLIC] uses profile value 4.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("DefaultOutboundAction")]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        NET_FW_ACTION_ this[[System.Runtime.InteropServices.In()] NET_FW_PROFILE_TYPE2_ profileType] {
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The getter and setter share DispId 13, so both reach the same dispatch member.
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
    }
}
