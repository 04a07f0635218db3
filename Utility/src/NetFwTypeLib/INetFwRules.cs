/*
 * Declares the COM rule collection that INetFwPolicy2.Rules returns, with enumeration, adding and
 * removing. Because it inherits IEnumerable, callers can walk the existing rules with foreach.
 */
using System.Collections;

namespace NetFwTypeLib {
    /// <summary>
    /// LIBID: {58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08}
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface INetFwRules : System.Collections.IEnumerable {
        
        /// <summary>
        /// Passes the rule into the collection as an interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Add([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] NetFwTypeLib.INetFwRule rule);

        /// <summary>
        /// Removal is keyed by the rule's name, which is marshaled as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Remove([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
}
