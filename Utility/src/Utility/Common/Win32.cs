/*
 * Declares the native calls and layouts used to read a process token's user, to list Terminal
 * Services sessions and take a session user's token, to bring a window forward and to set EAP
 * credentials on a wireless profile. Enum values and struct field order must match the native
 * headers, since values are passed directly or copied from unmanaged buffers. Buffers that
 * wtsapi32 returns belong to the caller until passed to WTSFreeMemory, and token handles belong to
 * the caller until passed to CloseHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Utility.Enums;

namespace Utility.Common
{
    /// <summary>
    /// Native methods, structures and enumerations of advapi32, kernel32, user32, wtsapi32 and wlanapi.
    /// </summary>
    public static class Win32
    {
        public enum TOKEN_INFORMATION_CLASS
        {
            TokenUser = 1
        }

        public enum SECURITY_IMPERSONATION_LEVEL
        {
            /// <summary>
            /// The implicit values 0 to 3 follow the native order; inserting a member would shift
            /// the ones after it.
            /// </summary>
            SecurityAnonymous,
            SecurityIdentification,
            SecurityImpersonation,
            SecurityDelegation
        }

        public enum TOKEN_TYPE
        {
            TokenPrimary = 1,
            TokenImpersonation
        }

        [Flags]
        public enum GenericAccessRights : uint
        {
            MAXIMUM_ALLOWED = 0x02000000
        }

        public enum WTS_CONNECTSTATE_CLASS
        {
            /// <summary>
            /// The values run from 0 to 9 in native order, and a session's State is copied straight
            /// from native memory, so reordering the members would misreport states.
            /// </summary>
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        public enum WTS_INFO_CLASS
        {
            WTSUserName = 5
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public int Attributes;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TOKEN_USER
        {
            public SID_AND_ATTRIBUTES User;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            /// <summary>
            /// nLength must be set to Marshal.SizeOf of this struct before DuplicateTokenEx reads
            /// it.
            /// </summary>
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            /// <summary>
            /// A C# bool field is marshalled as a 4-byte Win32 BOOL by default, which matches the
            /// native field.
            /// </summary>
            public bool bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WTS_SESSION_INFO
        {
            public uint SessionID;
            /// <summary>
            /// LPStr fits because WTSEnumerateSessions is declared without CharSet and so binds to
            /// the ANSI entry point. Entries must be read from the returned buffer at a stride of
            /// Marshal.SizeOf(WTS_SESSION_INFO).
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pWinStationName;
            public WTS_CONNECTSTATE_CLASS State;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, ref IntPtr tokenHandle);

        /// <summary>
        /// If the buffer is too small, the call fails and puts the needed size in returnLength. A
        /// buffer of that size then receives a TOKEN_USER when the class is TokenUser.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, ref int returnLength);

        /// <summary>
        /// nameLength and domainLength are character counts on the way in and on the way out, so
        /// each StringBuilder needs at least that capacity.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LookupAccountSId(string systemName, IntPtr sid, StringBuilder name, ref int nameLength, StringBuilder domainName, ref int domainLength, ref int sidNameUse);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DuplicateTokenEx(IntPtr existingToken, GenericAccessRights desiredAccess, ref SECURITY_ATTRIBUTES tokenAttributes, SECURITY_IMPERSONATION_LEVEL impersonationLevel, TOKEN_TYPE tokenType, out IntPtr newToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool ConvertSidToStringSid(IntPtr sid, out string stringSid);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// IntPtr.Zero as serverHandle means the local server. The sessions buffer and count belong
        /// to the caller, and the buffer must be freed with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSEnumerateSessions(IntPtr serverHandle, int reserved, int version, ref IntPtr sessionInfo, ref uint count);

        /// <summary>
        /// The token returned here must be closed with CloseHandle.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQuerySessionInformation(IntPtr serverHandle, uint sessionId, WTS_INFO_CLASS infoClass, out IntPtr buffer, out uint bytesReturned);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr memory);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Unlike most of these imports, the wlanapi functions return a Win32 error code, 0 on
        /// success, rather than setting the last error.
        /// </summary>
        [DllImport("wlanapi.dll")]
        public static extern int WlanOpenHandle(uint clientVersion, IntPtr reserved, ref uint negotiatedVersion, ref IntPtr clientHandle);

        [DllImport("wlanapi.dll")]
        public static extern int WlanCloseHandle(IntPtr clientHandle, IntPtr reserved);

        /// <summary>
        /// eapXmlUserData is EapHostUserCredentials XML, such as the XML that
        /// PayloadHelper.GetEAPXml builds.
        /// </summary>
        [DllImport("wlanapi.dll", CharSet = CharSet.Unicode)]
        public static extern int WlanSetProfileEapXmlUserData(IntPtr clientHandle, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid, string profileName, SetEapUserDataMode flags, string eapXmlUserData, IntPtr reserved);
    }
}
