/*
 * Static helpers for Windows that read display, hardware, OS and session facts through WMI, the
 * registry and Win32 token and session calls. They also flatten server XML into a dictionary;
 * compress, hash and Base64-encode data; and manage firewall rules, a service's start type and
 * personal-store certificates. The class holds no fields, and each firewall operation creates its
 * own policy object through GetFirewallPolicy. The public firewall methods combine up to three
 * steps in a fixed order: set the per-profile action, then create, update or delete the one named
 * rule, then toggle the rules matching Constants.AllowOutgoingDefault. Server XML goes through
 * DomView, which fills a caller-supplied dictionary keyed by concatenated element names, and is
 * read back with GetKeyValue. Many methods catch and log exceptions and return a default such as
 * false, null, -1 or an empty string, so a caller cannot always tell a failure from a negative
 * answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Compression;
using System.Globalization;
using Utility.Enums;
using Utility.Model;
using Utility.Common;
using System.Xml;
using Utility.Settings;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Microsoft.Win32;
using LoggerdotNET;
using NetFwTypeLib;
using System.Management;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Utility
{
    /// <summary>
    /// Class to hold utility methods
    /// </summary>
    public class UtilityClass
    {
        #region Methods

        /// <summary>
        /// Gets the current screen aspect ratio for Streaming
        /// </summary>
        /// <param name="maxScreenSize"></param>
        /// <returns></returns>
        public static int[] GetStreamingScreenSize(int maxScreenSize) {
            // Only the primary display is read. The width is fixed to maxScreenSize and the height
            // is scaled to keep that display's aspect ratio, so 1920x1080 with maxScreenSize 1280
            // gives 1280*1080/1920 = 720 and the result {1280, 720}.
            var screenWidth = Screen.PrimaryScreen.Bounds.Width;
            var screenHeight = Screen.PrimaryScreen.Bounds.Height;
            // The product maxScreenSize*screenHeight is formed in int before the cast to double,
            // and Math.Round rounds exact halves to even. For 1366x768 with 1024, the quotient
            // 575.7 becomes 576.
            var newHeight = Convert.ToInt32(Math.Round((double)(maxScreenSize * screenHeight) / screenWidth));

            // Element 0 is the width and element 1 the height, the same order
            // GetPreferredDefaultScreenSize returns.
            return new int[] { maxScreenSize, newHeight };
        }

        /// <summary>
        /// Gets the default Screen Size
        /// </summary>
        /// <param name="RSQuality"></param>
        /// <returns></returns>
        public static int[] GetPreferredDefaultScreenSize(ScreenQuality RSQuality) {
            // Starts from the full primary-screen resolution and scales both sides by the same
            // factor, so the aspect ratio is kept apart from truncation.
            var screenWidth = Screen.PrimaryScreen.Bounds.Width;
            var screenHeight = Screen.PrimaryScreen.Bounds.Height;

            var screenSize = new int[] { screenWidth, screenHeight };

            // The int casts truncate: 1920x1080 gives 960x540 for LOW and 1440x810 for MEDIUM,
            // while 1366 at MEDIUM gives 1024 from 1024.5. HIGH and any unlisted value return the
            // full resolution unchanged.
            switch (RSQuality) {
                case ScreenQuality.LOW:
                    screenSize[0] = (int)(screenSize[0] * 0.5f);
                    screenSize[1] = (int)(screenSize[1] * 0.5f);
                    break;
                case ScreenQuality.MEDIUM:
                    screenSize[0] = (int)(screenSize[0] * 0.75f);
                    screenSize[1] = (int)(screenSize[1] * 0.75f);
                    break;
                case ScreenQuality.HIGH:
                    screenSize[0] = (int)(screenSize[0] * 1f);
                    screenSize[1] = (int)(screenSize[1] * 1f);
                    break;
                default:
                    break;
            }

            return screenSize;
        }

        /// <summary>
        /// Change PC name, Does not work in Azure AD Joined PC or AzureAD V1
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="returnVal"></param>
        /// <returns></returns>
        public static bool RenamePC(string deviceName, out uint returnVal) {
            // returnVal starts at 0, so after an exception or a null output object the method
            // returns false while returnVal still reads 0. Callers must test the bool, not
            // returnVal alone, to detect failure.
            bool result = false;
            returnVal = 0;

            try {
                // Binds to the WMI Win32_ComputerSystem instance keyed by the current machine
                // name, so the rename always targets the local computer.
                var mc = new ManagementObject(new ManagementPath (string.Format(@"Win32_ComputerSystem.Name='{0}'", System.Environment.MachineName)));

                var inputObjects = mc.GetMethodParameters("Rename");
                inputObjects.SetPropertyValue("Name", deviceName);
                // The new name is passed in through the method's input parameters. The WMI
                // ReturnValue is copied out unchanged, and only 0 counts as success.
                var outParams = mc.InvokeMethod("Rename", inputObjects, null);

                if (outParams != null) {
                    returnVal = (uint)Convert.ChangeType(outParams.Properties["ReturnValue"].Value, typeof(uint));
                    result = returnVal == 0;
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the machine is domain joined or not
        /// </summary>
        /// <returns></returns>
        public static bool DomainJoinedPC() {
            // false is the default and also what callers see when the WMI query throws, so a
            // failed query reads as not domain joined.
            bool result = false;

            try {
                var searcher = new ManagementObjectSearcher(new SelectQuery("Win32_ComputerSystem"));
                using (searcher) {
                    var objects = searcher.Get();
                    // If the query yields several instances, the last one's PartOfDomain wins;
                    // with no instances the result stays false.
                    foreach (var o in objects) {
                        result = (bool)o.GetPropertyValue("PartOfDomain");
                    }
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Converts to bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static long ConvertToBytes(double value, DataUnit type) {
            // Uses binary multiples, so 1 MB is 1048576 bytes, and the cast drops any fraction:
            // 1.5 MB gives 1572864 and 0.3 MB gives 314572. Units other than MB and GB yield 0.
            long result = 0;
            if (type == DataUnit.MB) {
                result = (long)(value * 1024 * 1024);
            }
            else if (type == DataUnit.GB) {
                result = (long)(value * 1024 * 1024 * 1024);
            }
            return result;
        }

        /// <summary>
        /// Gets the type of the data unit.
        /// </summary>
        /// <param name="DataUnitType">Type of the data unit.</param>
        /// <returns></returns>
        public static string GetDataUnitType(int DataUnitType) {

            // Maps the numeric DataUnit value back to its label. Any other number returns an empty
            // string rather than throwing.
            string result = string.Empty;

            if (DataUnitType == (int)DataUnit.MB) {
                result = "MB";
            }
            else if (DataUnitType == (int)DataUnit.GB) {
                result = "GB";
            }

            return result;
        }

        /// <summary>
        /// Parses the token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public static OAuthModel ParseToken(string token) {

            string[] authData = null;
            OAuthModel modelObj = null;

            try {

                // A null or blank token skips decoding, and the method returns null.
                if (!string.IsNullOrWhiteSpace(token)) {

                    // The token is Base64 of UTF-8 text holding colon-separated fields in the
                    // order username, display name, email, customer ID, device ID. Invalid Base64
                    // throws FormatException inside Base64Decode; it is logged here and null is
                    // returned.
                    authData = Base64Decode(token).Split(new[] { ':' });

                    // Exactly five parts are required, so a colon inside any field changes the
                    // count and the whole token yields null.
                    if (authData != null && authData.Length == 5) {
                        modelObj = new OAuthModel {
                            Username = authData[0],
                            DisplayName = authData[1],
                            Email = authData[2],
                            CustomerID = authData[3],
                            DeviceID = authData[4],
                        };
                    }
                }
            }
                // Handle
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return modelObj;
        }

        /// <summary>
        /// Gets Recovery Key Information
        /// </summary>
        /// <returns></returns>
        public static List<RecoveryKeyModel> GetRecoveryKeys() {
            // There is no try block here, so any WMI failure while connecting, enumerating volumes
            // or calling protector methods propagates to the caller.
            var keys = new List<RecoveryKeyModel>();

            // Targets the volume-encryption WMI namespace and its Win32_EncryptableVolume class.
            // The server is set to the local machine name before the class is bound.
            var path = new ManagementPath(@"\ROOT\CIMV2\Security\MicrosoftVolumeEncryption") {
                ClassName = "Win32_EncryptableVolume"
            };

            var scope = new ManagementScope(path);
            path.Server = Environment.MachineName;

            var vol = new ManagementClass(scope, path, new ObjectGetOptions());
            // One RecoveryKeyModel is added per volume instance. A volume whose protectors yield
            // no recovery password still appears, with an empty protector list.
            foreach (ManagementObject bitlockerVolume in vol.GetInstances()) {
                string DriveLetter = bitlockerVolume["DriveLetter"].ToString();

                List<VolumeKeyProtectorModel> volumeKeyProtector = GetVolumeKeyProtectors(bitlockerVolume);

                keys.Add(new RecoveryKeyModel() { DriveLetter = DriveLetter, VolumeKeyProtectors = volumeKeyProtector });
            }

            return keys;
        }

        private static List<VolumeKeyProtectorModel> GetVolumeKeyProtectors(ManagementObject bitlockerVolume) {
            int i = 0;
            // Fetches every protector ID for the volume first, then asks WMI for the recovery
            // password of each one in turn.
            var protectors = GetKeyProtectors(bitlockerVolume);
            var result = new List<VolumeKeyProtectorModel>();

            for (i = 0; i < protectors.Length; i++) {
                // The stored ProtectorID has its braces stripped, while the unmodified braced ID
                // is what gets passed to GetRecoveryPassword below.
                var protectorID = protectors.ElementAt(i).Replace("{", string.Empty).Replace("}", string.Empty);

                var inputParams = bitlockerVolume.GetMethodParameters("GetRecoveryPassword");
                inputParams["VolumeKeyProtectorID"] = protectors.ElementAt(i);

                var outParams = bitlockerVolume.InvokeMethod("GetRecoveryPassword", inputParams, null);

                var recoveryPassword = Convert.ToString(outParams.Properties["RecoveryPassword"].Value);
                // Only protectors that return a non-blank recovery password are kept; the rest are
                // skipped without any entry.
                if (!string.IsNullOrWhiteSpace(recoveryPassword))
                    result.Add(new VolumeKeyProtectorModel() { ProtectorID = protectorID, NumericalPassword = recoveryPassword });
            }

            return result;
        }

        /// <summary>
        /// Gets the key protectors.
        /// </summary>
        /// <param name="bitlockerVolume">The bitlocker volume.</param>
        /// <returns></returns>
        private static string[] GetKeyProtectors(ManagementObject bitlockerVolume) {
            ManagementBaseObject inParams = null;
            inParams = bitlockerVolume.GetMethodParameters("GetKeyProtectors");
            // KeyProtectorType is boxed as UInt32 to match the unsigned type of the WMI parameter.
            inParams["KeyProtectorType"] = (UInt32)0;
            var outParams = bitlockerVolume.InvokeMethod("GetKeyProtectors", inParams, null);
            // Returns the raw string array from the output parameters, which
            // GetVolumeKeyProtectors iterates by index.
            return (String[])outParams.Properties["VolumeKeyProtectorID"].Value;
        }

        /// <summary>
        /// Gets the current win10 version.
        /// </summary>
        /// <returns></returns>
        public static int GetWin10Version() {
            // -1 means the key or the ReleaseId value was missing, or reading threw. A value that
            // is present but not numeric makes int.TryParse write 0, so callers see 0 in that
            // case.
            int result = -1;
            RegistryKey key = null;
            object releaseId = null;

            try {
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key != null) {
                    releaseId = key.GetValue("ReleaseId");
                    if (releaseId != null)
                        int.TryParse(releaseId.ToString(), out result);
                }
            }
                // Handle
            catch (Exception ex) {
                Logger.LogException(ex);
            }
            finally {
                // Disposing in finally releases the registry handle whether or not reading threw.
                if (key != null)
                    key.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Check whether the Windows OS supports the AMT Device
        /// </summary>
        /// <returns></returns>
        public static bool CanSupportAMTDevice() {
            bool result = false;
            double screenSize = GetScreenSize();
            // If the largest screen size is unknown (-1) or 43 or less, the result is true.
            // Otherwise, while the expiry date has not passed, the processor's MaxClockSpeed
            // string must equal Constants.AMTProcessor32MHz ignoring case; once the date has
            // passed, the result is true. A size of 50 before expiry with a different clock speed
            // gives false.
            if (screenSize != -1 && screenSize > 43) {
                if (IsAMTDeviceExpiredBuild(DateTime.Now, Constants.AMTBlockExpiryDate)) {
                    string processor = GetProcessorInformation();
                    // GetProcessorInformation returns null when no processor value is read, and
                    // comparing null with a non-null constant gives false.
                    result = string.Equals(Constants.AMTProcessor32MHz, processor, StringComparison.InvariantCultureIgnoreCase);
                }
                else {
                    result = true;
                }
            }
            else {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the Version Number of the Intel ME Driver
        /// </summary>
        /// <returns></returns>
        public static string GetIntelMEVersion() {
            // null remains the result when no driver matches or the query throws.
            string driverVersion = null;

            try {
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPSignedDriver WHERE manufacturer = 'Intel'");
                using (searcher) {
                    // Each matching driver overwrites driverVersion. With several matches, the
                    // last one in WMI's enumeration order wins.
                    foreach (var driver in searcher.Get()) {
                        driverVersion = (string)driver.GetPropertyValue("driverVersion");
                    }
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return driverVersion;
        }

        /// <summary>
        /// Checks whether the machine is AMT Device or not
        /// </summary>
        /// <returns></returns>
        public static bool IsAMTDevice() {
            bool result = false;
            ManagementObjectSearcher wmiSearcher = null;
            try {
                // Looks for PCI devices whose DeviceID matches either of two vendor and device
                // patterns; one hit is enough.
                wmiSearcher = new ManagementObjectSearcher(@"SELECT Name, DeviceID FROM Win32_PnPEntity WHERE DeviceID LIKE 'PCI%' AND (DeviceID LIKE '%VEN_32%DEV_2898%' OR DeviceID LIKE '%VEN_32%DEV_2899%')");
                using (wmiSearcher) {
                    // Count runs the query. Errors land in the empty catch, leaving false with no
                    // log entry.
                    result = wmiSearcher.Get().Count > 0;
                }
            }
            catch {
                // Ignore
            }
            return result;
        }

        /// <summary>
        /// Determines whether framework45 version installed in the system or not
        /// </summary>
        public static bool IsFramework45Installed() {
            bool result = false;
            RegistryKey ndpKey = null;

            try {
                // Opens HKLM through the 32-bit registry view explicitly, so the same key is read
                // whether the process runs as 32- or 64-bit.
                ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(string.Format(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"));
                // A missing Release value converts to 0 and fails the check. Any Release at or
                // above 378389 counts as installed.
                if (ndpKey != null && Convert.ToInt32(ndpKey.GetValue("Release")) >= 378389)
                    result = true;
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
            finally {
                if (ndpKey != null)
                    ndpKey.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Get the Process User name based on process token
        /// </summary>
        /// <param name="processHandle"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static bool GetProcessUsername(IntPtr processHandle, out string userName) {
            // The TOKEN_USER data goes into a fixed 256-byte buffer; if the token needs more,
            // GetTokenInformation fails and the method returns false.
            IntPtr ptrInfo = Marshal.AllocHGlobal(256);
            bool result = false;
            IntPtr tokenHandle;
            int returnLength;
            string domainAccount = string.Empty;
            userName = string.Empty;

            try {
                tokenHandle = IntPtr.Zero;
                returnLength = 256;
                // The caller owns processHandle, which must allow opening the token with
                // Constants.TOKEN_QUERY; only the token handle opened here is closed.
                if (Win32.OpenProcessToken(processHandle, Constants.TOKEN_QUERY, ref tokenHandle)) {
                    if (Win32.GetTokenInformation(tokenHandle, Win32.TOKEN_INFORMATION_CLASS.TokenUser, ptrInfo, returnLength, ref returnLength)) {
                        var tokenUser = (Win32.TOKEN_USER)Marshal.PtrToStructure(ptrInfo, typeof(Win32.TOKEN_USER));
                        // Only the account name is returned through userName; the domain from the
                        // SID lookup is discarded.
                        result = TryGetSidName(tokenUser.User.Sid, out userName, out domainAccount);
                    }
                    Win32.CloseHandle(tokenHandle);
                }
            }
            catch (Exception) {
                // Ignore
            }
            finally {
                // The unmanaged buffer is freed on every path, including when the token could not
                // be opened.
                Marshal.FreeHGlobal(ptrInfo);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the expiry date has not yet passed for the given date
        /// </summary>
        /// <param name="currentDate"></param>
        /// <param name="expiryDate"></param>
        /// <returns></returns>
        private static bool IsAMTDeviceExpiredBuild(DateTime currentDate, string expiryDate) {
            bool result = false;
            try {
                // expiryDate must be exactly MMddyyyy and parses to midnight at the start of that
                // day. The result is true until that instant and false from then on, including for
                // the rest of the expiry day. A parse failure is logged and gives false.
                if (DateTime.Compare(DateTime.ParseExact(expiryDate, "MMddyyyy", CultureInfo.InvariantCulture), currentDate) >= 0) {
                    result = true;
                }
                else {
                    result = false;
                }
            }
            // Handle
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the maximum clock speed of the processor
        /// </summary>
        /// <returns></returns>
        private static string GetProcessorInformation() {
            ManagementClass managClass = null;
            string result = null;
            try {
                managClass = new ManagementClass("win32_processor");
                // GetInstances runs the query once for the count and again for the enumerator. The
                // loop keeps the MaxClockSpeed of the last processor instance, and null stays when
                // there are none or the query fails.
                if (managClass != null && managClass.GetInstances().Count != 0) {
                    var instanceQuery = managClass.GetInstances().GetEnumerator();
                    while (instanceQuery.MoveNext()) {
                        result = ((ManagementObject)instanceQuery.Current)["MaxClockSpeed"].ToString();
                    }
                }
            }
            // Handle
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the largest screen size in inches
        /// </summary>
        /// <returns></returns>
        private static double GetScreenSize() {
            double hypotenuse = 0;
            List<double> Inches = new List<double>();
            try {
                var wmiQuery = "SELECT * FROM Win32_DesktopMonitor";
                var searchProcedure = new ManagementObjectSearcher(wmiQuery);

                var processorQuery = searchProcedure.Get().GetEnumerator();
                while (processorQuery.MoveNext()) {
                    ManagementObject queryObj = (ManagementObject)processorQuery.Current;
                    // Each monitor's reported pixel width and height are divided by 2.54 and
                    // combined into a hypotenuse rounded to one decimal. For 1920x1080 that is
                    // about 755.9 and 425.2, giving 867.3. If a monitor lacks either value, the
                    // uint unboxing throws and ends the loop, but sizes already collected are
                    // kept.
                    double width = (uint)queryObj["ScreenWidth"] / 2.54;
                    double height = (uint)queryObj["ScreenHeight"] / 2.54;

                    hypotenuse = Math.Round(Math.Sqrt(Math.Pow(height, 2) + Math.Pow(width, 2)), 1);
                    Inches.Add(hypotenuse);
                }
            }
            // Handle
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            // Returns the largest value over all monitors, or -1 when none was collected, which
            // makes CanSupportAMTDevice return true.
            if (Inches.Count != 0) {
                return Inches.Max();
            }

            return -1;
        }

        /// <summary>
        /// Try to get SID name.
        /// </summary>
        /// <param name="sid">The sid.</param>
        /// <param name="name">The name.</param>
        /// <param name="domain">The domain.</param>
        private static bool TryGetSidName(IntPtr sid, out string name, out string domain) {

            var nameBuilder = new StringBuilder();
            var domainBuilder = new StringBuilder();
            name = string.Empty;
            domain = string.Empty;
            int accountLength = 100;
            int domainLength = 100;
            int sidNameUse = 0;
            bool result = Win32.LookupAccountSId(null, sid, nameBuilder, ref accountLength, domainBuilder, ref domainLength, ref sidNameUse);
            // Name and domain are copied out only on success. Otherwise both stay empty strings
            // and false is returned.
            if (result) {
                name = nameBuilder.ToString();
                domain = domainBuilder.ToString();
            }
            return result;
        }

        /// <summary>
        /// Gets the current console session's user name's SID.
        /// </summary>
        public static string GetCurrentUserStringSid() {
            IntPtr tokenInformation = IntPtr.Zero;
            IntPtr tokenHandle = IntPtr.Zero;
            IntPtr userToken = IntPtr.Zero;
            string sid = string.Empty;

            try {
                // Uses the first session in the active state. GetActiveSessionId returns 0 when it
                // finds none, so the token query then targets session 0.
                uint sessionId = GetActiveSessionId();

                // If the user token cannot be queried, no further step runs and the empty string
                // is returned.
                if (Win32.WTSQueryUserToken(sessionId, out userToken)) {
                    int size;
                    var attributes = new Win32.SECURITY_ATTRIBUTES();

                    // The session's user token is duplicated as a primary token with maximum
                    // allowed access, and the SID is read from that copy.
                    if (Win32.DuplicateTokenEx(userToken, Win32.GenericAccessRights.MAXIMUM_ALLOWED, ref attributes,
                            Win32.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                            Win32.TOKEN_TYPE.TokenPrimary,
                            out tokenHandle)) {
                        tokenInformation = Marshal.AllocHGlobal(256);
                        // size is passed both as the buffer length and as the returned length, so
                        // a token larger than 256 bytes makes the call fail and leaves sid empty.
                        size = 256;

                        if (Win32.GetTokenInformation(tokenHandle, Win32.TOKEN_INFORMATION_CLASS.TokenUser, tokenInformation, size, ref size)) {
                            var tokenUser = (Win32.TOKEN_USER)Marshal.PtrToStructure(tokenInformation, typeof(Win32.TOKEN_USER));
                            Win32.ConvertSidToStringSid(tokenUser.User.Sid, out sid);
                        }
                    }
                }
            }
            catch(Exception ex) {
                Logger.LogException(ex);
            }
            finally {
                // Each of the three native resources is released separately, so a failure at any
                // step still frees whatever was acquired before it.
                if (tokenInformation != IntPtr.Zero)
                    Marshal.FreeHGlobal(tokenInformation);
                if (tokenHandle != IntPtr.Zero)
                    Win32.CloseHandle(tokenHandle);
                if (userToken != IntPtr.Zero)
                    Win32.CloseHandle(userToken);
            }
            return sid;
        }

        /// <summary>
        /// Compresses the data using GZip
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        public static byte[] CompressData(byte[] inputData) {
            byte[] compressed = null;
            try {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The 64 KB BufferedStream collects writes before they reach the GZipStream.
                    // Disposing it flushes the buffer and then closes the GZipStream, which writes
                    // the gzip footer into the MemoryStream.
                    using (var compressedData = new BufferedStream(new GZipStream(stream, CompressionMode.Compress), 64 * 1024))
                    {
                        compressedData.Write(inputData, 0, inputData.Length);
                    }
                    // ToArray must come after the inner using block ends, because before that the
                    // compressed data and footer are incomplete. MemoryStream.ToArray still works
                    // after the GZipStream has closed it.
                    compressed = stream.ToArray();
                }
            }
            // Handle Exception
            catch (Exception ex) {
                Logger.LogException(ex);
            }
            // A null input throws inside the try, is logged, and null is returned.
            return compressed;
        }

        /// <summary>
        /// Computes a hash of the given file.
        /// </summary>
        /// <param name="contents">Hash Content.</param>
        /// <returns></returns>
        /// <remarks>
        /// This method, given file contents, will compute the MD5 hash of the
        /// file. This hash can then be compared to another to check the
        /// integrity of the file.
        /// </remarks>
        public static string ComputeHash(string contents) {
            // The text is encoded as ASCII, so every non-ASCII character becomes '?' before
            // hashing, and strings differing only in such characters hash alike.
            byte[] fileBytes = Encoding.ASCII.GetBytes(contents);
            byte[] hashedBytes = MD5.Create().ComputeHash(fileBytes);
            StringBuilder sb = new StringBuilder();
            // Each byte becomes two lowercase hex digits, giving a 32-character string for the
            // 16-byte MD5 digest.
            for (int i = 0; i < hashedBytes.Length; i++) {
                sb.Append(hashedBytes[i].ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Get the server path
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string GetServerPath(NixSettings settings, bool verifyServer = false) {
            // The scheme from GetPrefix is prepended, and a slash is appended only when ServerPath
            // lacks one, so the result always ends in '/'. ServerPath "host/app" becomes the
            // prefix plus "host/app/".
            var path = string.Format(
                settings.ServerPath.EndsWith("/") ? "{0}{1}" : "{0}{1}/",
                GetPrefix(settings),
                settings.ServerPath);

            // With verifyServer set, the handler name is appended directly after that trailing
            // slash.
            if (verifyServer)
                path += "VerifyServer.ashx";

            return path;
        }

        /// <summary>
        /// Used to get prefix for path depending on the protocol used HTTP and HTTPS
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string GetPrefix(NixSettings settings) {
            // Plain http is the default; only UseHttps switches the scheme.
            var prefix = "http://";
            if (settings.UseHttps)
                prefix = "https://";
            return prefix;
        }

        /// <summary>
        /// Gets the sure video path.
        /// </summary>
        /// <returns></returns>
        public static string GetSureVideoPath() {
            string user = string.Empty;
            uint sessionId = default(uint);
            string path = null;
            try {
                // The user name comes from the active console session rather than from the account
                // running this process.
                sessionId = GetActiveSessionId();
                IntPtr buffer;
                uint len;

                Win32.WTSQuerySessionInformation(IntPtr.Zero, sessionId, Win32.WTS_INFO_CLASS.WTSUserName, out buffer, out len);
                // The WTS buffer is read as an ANSI string and then released with WTSFreeMemory
                // before the name is used.
                user = Marshal.PtrToStringAnsi(buffer);
                Win32.WTSFreeMemory(buffer);

                if (!string.IsNullOrWhiteSpace(user)) {
                    // Builds the executable path under that user's roaming application data folder
                    // on drive C; only the first format argument appears in the result. A blank
                    // user name or any exception leaves null.
                    path = string.Format(@"C:\Users\{0}\AppData\Roaming\SureMDM\SureVideo.exe", user, "/Roaming/SureMDM/SureVideo.exe");
                }
            }
            // Handle Exception
            catch (Exception) {
                // Ignore
            }

            return path;
        }

        /// <summary>
        /// Gets the key value.
        /// </summary>
        /// <param name="DOMArray">The DOM array.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static List<string> GetKeyValue(Dictionary<string, List<string>> DOMArray, string key) {
            List<string> result = null;
            try {
                // Returns the dictionary's own list, so changes made by the caller alter the
                // stored entry. A missing key or a null list logs a parse-error message and
                // returns null.
                if (DOMArray.ContainsKey(key) && DOMArray[key] != null) {
                    result = DOMArray[key];
                }
                else {
                    var msg = "#PARSE ERROR - " + key + " - CHECK DATA FROM SERVER";
                    Logger.LogMessage(msg);
                }
            }
            catch (Exception) {
                // Ignore
            }
            return result;
        }

        /// <summary>
        /// Gets the key value.
        /// </summary>
        /// <param name="DOMArray">The DOM array.</param>
        /// <param name="key">The key.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static string GetKeyValue(Dictionary<string, List<string>> DOMArray, string key, int index) {
            try {
                // Returns string.Empty when the key is missing, the index is past the end, or the
                // value is empty. A null entry, which DomView stores for elements without text,
                // passes the != String.Empty test and is returned as null. A negative index
                // throws, is swallowed, and also yields string.Empty.
                if (DOMArray.ContainsKey(key) && DOMArray[key].Count > index && DOMArray[key][index] != String.Empty) {
                    return DOMArray[key][index];
                }
                else {
                    var msg = "#PARSE ERROR - " + key + " - CHECK DATA FROM SERVER";
                    // Same diagnostic text as the list overload, naming the key so the server data
                    // can be checked.
                    Logger.LogMessage(msg);
                }
            }
            catch (Exception) {
                // Ignore
            }

            return string.Empty;
        }

        /// <summary>
        /// Parse the metadata received in string to Key-value pairs
        /// </summary>
        /// <param name="ValueArray">Empty Collection</param>
        /// <param name="xmlData">string to parse from</param>
        public static void DomView(Dictionary<string, List<string>> ValueArray, string xmlData) {

            // if metadata is blank, just return
            if (String.IsNullOrWhiteSpace(xmlData)) {
                return;
            }

            // Drops anything before the XML declaration. When there is none, IndexOf gives -1,
            // Math.Max turns it into 0, and the whole string is kept.
            xmlData = xmlData.Substring(Math.Max(xmlData.IndexOf("<?xml version="), 0));
            // Re-encoded as UTF-8 bytes so the stream overload can parse it; the position is reset
            // here and again in CreateXmlReader.
            byte[] byteArray = Encoding.UTF8.GetBytes(xmlData);

            using (MemoryStream stream = new MemoryStream(byteArray)) {
                stream.Position = 0;
                DomView(ValueArray, stream);
            }
        }

        /// <summary>
        /// Parse the metadata received to Key-value pairs
        /// </summary>
        /// <param name="ValueArray">Empty Collection</param>
        /// <param name="ms">mem stream to parse from</param>
        public static void DomView(Dictionary<string, List<string>> ValueArray, MemoryStream ms) {
            // Keys are built by concatenating element names with no separator. lenArray records
            // each open element's name length so a closing tag can cut exactly that many
            // characters off the end of path.
            string path = string.Empty;
            XmlReader reader = null;
            bool isWithoutText = false;

            try {
                // Streams of two bytes or fewer are treated as empty and leave the dictionary
                // unchanged.
                if (ms.Length <= 2)
                    return;

                reader = CreateXmlReader(ms);

                string text = string.Empty;
                string elementName = string.Empty;
                List<int> lenArray = new List<int>();

                // For <a><b>x</b><c/></a>, the dictionary ends with "ab" mapped to ["x"] and "ac"
                // mapped to [null]. Repeated elements append to the same list, so
                // <a><b>1</b><b>2</b></a> gives "ab" mapped to ["1","2"].
                while (reader.Read()) {
                    // A self-closing element adds a null value under path plus its name but never
                    // changes path, because no EndElement node follows it.
                    if ((reader.NodeType == XmlNodeType.Element) && reader.IsEmptyElement) {
                        elementName = reader.Name;
                        if (!ValueArray.ContainsKey(path + elementName))
                            ValueArray[path + elementName] = new List<string>();
                        ValueArray[path + elementName].Add(null);
                    }
                    else {
                        if ((reader.NodeType == XmlNodeType.Element)) {
                            // The flag is raised by every opening tag and cleared only by text;
                            // closing tags leave it as it is.
                            isWithoutText = true;
                            elementName = reader.Name;
                            path += elementName;
                            lenArray.Add(elementName.Length);
                        }

                        if ((reader.NodeType == XmlNodeType.Text)) {
                            isWithoutText = false;
                            // ReadContentAsString consumes the text and leaves the reader on the
                            // next node, normally the closing tag. That is why the EndElement
                            // check below is a separate if rather than an else: the closing tag is
                            // handled in this same pass before Read moves past it.
                            text = reader.ReadContentAsString();
                            if (!ValueArray.ContainsKey(path))
                                ValueArray[path] = new List<string>();
                            ValueArray[path].Add(text);
                        }

                        if ((reader.NodeType == XmlNodeType.EndElement)) {
                            // An element that closes while the flag is still raised gets a null
                            // value. For <a><b></b></a>, both "ab" and "a" receive null; for
                            // <a><b>x</b></a>, neither close adds anything and "a" gets no entry.
                            if (isWithoutText) {
                                if (!ValueArray.ContainsKey(path))
                                    ValueArray[path] = new List<string>();
                                ValueArray[path].Add(null);
                            }

                            // Cuts the innermost element name off the end of path using its
                            // recorded length, so path "ab" with lengths [1,1] returns to "a".
                            path = path.Remove(path.Length - lenArray[lenArray.Count - 1],
                                lenArray[lenArray.Count - 1]);
                            lenArray.RemoveAt(lenArray.Count - 1);
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Malformed XML stops parsing at the error, and entries added before it stay in
                // the dictionary.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Gets the SureMDM ProgramData folder
        /// </summary>
        /// <returns></returns>
        public static string GetProgramDataFolder() {
            var programDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The folder path ends with a backslash and is created when missing, so callers can
            // append file names directly.
            programDataFolder = Path.Combine(programDataFolder, @"SYLANIXDemo\");

            if (!Directory.Exists(programDataFolder))
                Directory.CreateDirectory(programDataFolder);

            return programDataFolder;
        }

        /// <summary>
        /// Create the XmlReader object and return the object to caller 
        /// </summary>
        /// <param name="stream">Resposne in MemoryStream</param>
        /// <returns></returns>
        private static XmlReader CreateXmlReader(MemoryStream stream) {

            XmlReaderSettings objReaderSettings = new XmlReaderSettings();
            objReaderSettings.IgnoreWhitespace = true;
            // Rewinds the stream so parsing starts at the first byte even if the caller has
            // already read from it.
            stream.Position = 0;

            return XmlReader.Create(stream);
        }

        /// <summary>
        /// Blocks the cellular data.
        /// </summary>
        public static void BlockMobileData() {

            // Order: every profile's action is set to block first, then the rule named
            // Constants.AllowOutgoingSureMDM is created or updated as an allow rule, then the
            // default rules are disabled, leaving that allow rule in place.
            ResetFirewallProfiles();
            AllowedRemoteSites(true);
            ToggleFirewallRule(false, Constants.AllowOutgoingDefault);
        }

        /// <summary>
        /// Unblocks the cellular data.
        /// </summary>
        public static void UnblockMobileData() {
            // Reverses BlockMobileData: the profile actions go back to allow, the named allow rule
            // is removed through AddOrRemoveFirewallRule with add false, and the default rules are
            // re-enabled.
            SetFirewallProfiles();
            AllowedRemoteSites(false);
            ToggleFirewallRule(true, Constants.AllowOutgoingDefault);
        }

        /// <summary>
        /// Toggles the firewall rule.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <param name="ruleName">Name of the rule.</param>
        public static void ToggleFirewallRule(bool enable, string ruleName) {
            try {
                var firewallPolicy = GetFirewallPolicy();
                if (firewallPolicy != null) {
                    // For the default-rule name, matching is by substring, so every rule whose
                    // name contains it is toggled. Any other name must match exactly, and only the
                    // first such rule is changed.
                    if (ruleName == Constants.AllowOutgoingDefault) {
                        var outboundRules = firewallPolicy.Rules.OfType<INetFwRule>().Where((INetFwRule rule) => rule.Name.Contains(ruleName));
                        if (outboundRules != null) {
                            outboundRules.ToList().ForEach(r => {
                                r.Enabled = enable;
                            });
                        }
                    }
                    else {
                        var outboundRule = firewallPolicy.Rules.OfType<INetFwRule>().Where(rule => rule.Name == ruleName).FirstOrDefault();
                        if (outboundRule != null) {
                            outboundRule.Enabled = enable;

                            // Enabling an allow-action rule this way also sets every profile to
                            // block, the same end state as BlockMobileData.
                            if (enable && outboundRule.Action == NET_FW_ACTION_.NET_FW_ACTION_ALLOW) {
                                ResetFirewallProfiles();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Firewall errors are logged, and changes made before the error are not rolled
                // back.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Allows the remote sites.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private static void AllowedRemoteSites(bool enable) {
            // Always targets the rule named Constants.AllowOutgoingSureMDM with allow action and
            // outbound direction. Passing null for the addresses keeps an existing rule's remote
            // address list as it is.
            AddOrRemoveFirewallRule(enable, Constants.AllowOutgoingSureMDM,
                NET_FW_ACTION_.NET_FW_ACTION_ALLOW, Constants.SureMDMServerInternet,
                Constants.SourceIface, NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT,
                null);
        }

        /// <summary>
        /// Gets a value indicating whether [mobile data disabled].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [mobile data disabled]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMobileFirewallEnabled() {
            bool result = false;

            var currentFirewallPolicy = GetFirewallPolicy();
            if (currentFirewallPolicy != null) {
                NET_FW_ACTION_ domainAction = currentFirewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN];
                NET_FW_ACTION_ privateAction = currentFirewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE];
                NET_FW_ACTION_ publicAction = currentFirewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC];

                // True when at least one of the domain, private or public profiles reports block.
                // False when all three allow or the policy object cannot be created.
                result = (domainAction == NET_FW_ACTION_.NET_FW_ACTION_BLOCK ||
                          privateAction == NET_FW_ACTION_.NET_FW_ACTION_BLOCK ||
                          publicAction == NET_FW_ACTION_.NET_FW_ACTION_BLOCK);
            }

            return result;
        }

        /// <summary>
        /// Values of.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="description">The description.</param>
        /// <returns></returns>
        public static T EnumValueOf<T>(string description) {
            var type = typeof(T);
            // A non-enum type argument throws InvalidOperationException before any lookup.
            if (!type.IsEnum)
                throw new InvalidOperationException();

            // A field with a DescriptionAttribute matches only by its description, never by its
            // name; a field without one matches by name. Comparison is exact and case-sensitive,
            // so a member Low described as "low" is found by "low" but not by "Low".
            foreach (var field in type.GetFields()) {
                if (Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) is DescriptionAttribute attribute) {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }

            // No match throws ArgumentException for description, so callers must handle unknown
            // strings themselves.
            throw new ArgumentException("Not found", nameof(description));
        }

        /// <summary>
        /// Returns string after decoding
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static string Base64Decode(string base64String) {

            // A null argument throws ArgumentNullException and malformed input throws
            // FormatException. Neither is caught here; ParseToken's catch is what turns them into
            // a null result.
            byte[] decodedBytes = Convert.FromBase64String(base64String);
            return UTF8Encoding.UTF8.GetString(decodedBytes);
        }

        /// <summary>
        /// Returns string after encoding
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Base64Encode(string text) {
            // Both directions use UTF-8, so Base64Decode(Base64Encode(s)) returns s.
            return Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Determines whether [is windows 10].
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows10() {
            var result = false;

            try {
                // A missing key or ProductName value throws, which is logged and gives false. The
                // test is a prefix match on the product name text.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                    result = ((string)key.GetValue("ProductName")).StartsWith("Windows 10");
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is windows 8].
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows8() {
            var OSVersion = Environment.OSVersion.Version.Major;
            var OSMinorVersion = Environment.OSVersion.Version.Minor;

            // Major version 6 with minor 2 or 3 counts as true; every other version is false.
            return ((OSVersion == 6) && ((OSMinorVersion == 2) || (OSMinorVersion == 3)));
        }

        /// <summary>
        /// Determines whether [is windows 7].
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows7() {
            var OSVersion = Environment.OSVersion.Version.Major;
            var OSMinorVersion = Environment.OSVersion.Version.Minor;

            // Requires the NT platform together with version 6.1.
            return ((Environment.OSVersion.Platform == PlatformID.Win32NT) &&
                    (OSVersion == 6) && (OSMinorVersion == 1));
        }

        public static uint GetActiveSessionId() {

            // 0 is returned when enumeration fails or no session is in the active state.
            uint OSConsoleSessionId = default(uint);

            IntPtr sessionInfo = IntPtr.Zero;
            uint sessionsCount = default(uint);
            IntPtr serverHandle = IntPtr.Zero;

            // A zero server handle asks for the local server's sessions, which come back as one
            // contiguous native array of sessionsCount entries.
            if (Win32.WTSEnumerateSessions(serverHandle, 0, 1, ref sessionInfo, ref sessionsCount)) {
                for (int i = 0; i < sessionsCount; i++) {
                    // Each entry is read at offset i times the marshalled struct size; the first
                    // entry in the WTSActive state wins and ends the loop.
                    Win32.WTS_SESSION_INFO session = (Win32.WTS_SESSION_INFO)Marshal.PtrToStructure(
                        sessionInfo + (i * Marshal.SizeOf(typeof(Win32.WTS_SESSION_INFO))), typeof(Win32.WTS_SESSION_INFO));
                    if (session.State == Win32.WTS_CONNECTSTATE_CLASS.WTSActive) {
                        OSConsoleSessionId = session.SessionID;
                        break;
                    }
                }
                // The array is freed once after the loop, also after break, and only when
                // enumeration succeeded.
                Win32.WTSFreeMemory(sessionInfo);
            }

            return OSConsoleSessionId;
        }

        /// <summary>
        /// Whitelist the SureMDM Server domain to allow specific
        /// server connection
        /// </summary>
        public static void WhitelistDomains(string IpAddresses) {
            //Block all other HTTP connections
            ResetFirewallProfiles();
            //Allow specific IP & port from given domain
            AddOrRemoveFirewallRule(true, Constants.AllowOutgoingSureMDM,
                NET_FW_ACTION_.NET_FW_ACTION_ALLOW, Constants.SureMDMServerInternet,
                Constants.SourceIface, NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT,
                IpAddresses);

            // Disable the default outgoing rules since we are adding whitelisted domain
            ToggleFirewallRule(false, Constants.AllowOutgoingDefault);
        }

        /// <summary>
        /// Blacklist the SureMDM Server domain to allow specific blocked
        /// server connection
        /// </summary>
        public static void BlacklistDomains(string IpAddresses) {
            // The profiles are switched to allow only when no rule named
            // Constants.AllowOutgoingSureMDM exists yet. If one exists, for example from
            // WhitelistDomains, the profiles stay as they are and that same rule is rewritten with
            // block action. Blank IpAddresses keep the rule's earlier remote address list.
            if (!IsMobileDataAllowed()) {
                SetFirewallProfiles();

            }
            //Allow all other HTTP connections
            AddOrRemoveFirewallRule(true, Constants.AllowOutgoingSureMDM,
                NET_FW_ACTION_.NET_FW_ACTION_BLOCK, Constants.SureMDMServerInternet,
                Constants.SourceIface, NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT,
                IpAddresses);

            // Enable the default outgoing rules since we are adding black list domains
            ToggleFirewallRule(true, Constants.AllowOutgoingDefault);
        }

        /// <summary>
        /// Sets the firewall profiles to allow.
        /// </summary>
        private static void SetFirewallProfiles() {

            // Sets the allow action on the domain, private and public profiles through the policy
            // indexer. If the policy object cannot be created, nothing changes and no error is
            // raised.
            var firewallPolicy = GetFirewallPolicy();
            if (firewallPolicy != null) {
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN] = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE] = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC] = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            }
        }

        /// <summary>
        /// Resets the firewall profiles.
        /// </summary>
        private static void ResetFirewallProfiles() {

            // Mirror of SetFirewallProfiles with block. There is no try here, so an exception from
            // these assignments propagates to whoever called it.
            var firewallPolicy = GetFirewallPolicy();
            if (firewallPolicy != null) {
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN] = NET_FW_ACTION_.NET_FW_ACTION_BLOCK;
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE] = NET_FW_ACTION_.NET_FW_ACTION_BLOCK;
                firewallPolicy[NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC] = NET_FW_ACTION_.NET_FW_ACTION_BLOCK;
            }
        }

        /// <summary>
        /// Removes the firewall policy.
        /// </summary>
        public static void RemoveFirewallPolicy() {
            // Deleting first matters: IsMobileDataAllowed then normally finds no such rule, so the
            // profile actions are set back to allow before the default rules are re-enabled.
            DeleteFirewallRule(Constants.AllowOutgoingSureMDM);
            if (!IsMobileDataAllowed())
                SetFirewallProfiles();
            ToggleFirewallRule(true, Constants.AllowOutgoingDefault);
        }

        /// <summary>
        /// Adds or removes a SureMDM firewall rule.
        /// </summary>
        /// <param name="add">if set to <c>true</c> [add].</param>
        /// <param name="name">The name.</param>
        /// <param name="action">The action.</param>
        /// <param name="description">The description.</param>
        /// <param name="interfaceTypes">The interface types.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="remoteAddresses">The remote addresses.</param>
        private static void AddOrRemoveFirewallRule(bool add, string name,
            NET_FW_ACTION_ action, string description, string interfaceTypes,
            NET_FW_RULE_DIRECTION_ direction, string remoteAddresses) {
            try {
                var firewallPolicy = GetFirewallPolicy();
                if (firewallPolicy != null) {
                    // Looks up an existing rule by exact name. When there is none, a new rule
                    // object is created from the ProgID, but it joins the policy only when add is
                    // true.
                    INetFwRule rule = firewallPolicy.Rules.OfType<INetFwRule>()
                        .Where((INetFwRule r) => r.Name == name).FirstOrDefault();

                    bool createNew = false;
                    if (rule == null) {
                        rule = (INetFwRule)Activator.CreateInstance(
                            Type.GetTypeFromProgID(Constants.NetFwRuleProgId));
                        createNew = true;
                    }

                    // Properties are set in both modes. An existing rule is edited in place, so
                    // with add true its new settings apply without adding it again.
                    rule.Enabled = true;
                    rule.Action = action;
                    rule.Description = description;
                    rule.Direction = direction;
                    rule.InterfaceTypes = interfaceTypes;
                    rule.Name = name;

                    // Blank remoteAddresses leave the rule's remote address list unchanged.
                    if (!string.IsNullOrWhiteSpace(remoteAddresses))
                        rule.RemoteAddresses = remoteAddresses;

                    // The four outcomes: add with a new rule adds it; add with an existing rule
                    // only updates it; remove with an existing rule deletes it by name; remove
                    // with no existing rule discards the new object.
                    if (add) {
                        if (createNew)
                            firewallPolicy.Rules.Add(rule);
                    }
                    else {
                        if (!createNew)
                            firewallPolicy.Rules.Remove(rule.Name);
                    }
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Delete the SureMDM Firewall rule.
        /// </summary>
        /// <param name="SureMDMFirewallRule">The name.</param>
        private static void DeleteFirewallRule(string SureMDMFirewallRule) {
            INetFwPolicy2 firewallPolicy;
            try {
                // Removes the rule named Constants.AllowOutgoingSureMDM from the policy; errors
                // are logged and the call returns normally.
                firewallPolicy = GetFirewallPolicy();
                if (firewallPolicy != null)
                    firewallPolicy.Rules.Remove(Constants.AllowOutgoingSureMDM);
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Gets the firewall policy.
        /// </summary>
        /// <returns></returns>
        private static INetFwPolicy2 GetFirewallPolicy() {
            INetFwPolicy2 firewallPolicy = null;
            try {
                // A new policy object is created from the ProgID on every call. Failure is logged
                // and null returned, and every caller in this class checks for null before use.
                firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(
                    Type.GetTypeFromProgID(Constants.NetFwPolicy2ProgId));
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
            return firewallPolicy;
        }

        /// <summary>
        /// Checks if is mobile data allowed.
        /// </summary>
        /// <returns></returns>
        private static bool IsMobileDataAllowed() {
            bool result = false;

            var firewallPolicy = GetFirewallPolicy();
            if (firewallPolicy != null) {
                // Only the existence of a rule with that exact name counts; its enabled state and
                // action are ignored, so a block-action rule left by BlacklistDomains also makes
                // this true.
                result = firewallPolicy.Rules.OfType<INetFwRule>().Where(rule => rule.Name.Equals(Constants.AllowOutgoingSureMDM)).FirstOrDefault() != null;
            }

            return result;
        }

        /// <summary>
        /// Checks the firewall rule.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public static void CheckFirewallRule(bool isEnabled) {
            try {
                // With true, the named allow rule is enabled, which also blocks every profile if
                // its action is allow, and the default rules are disabled. With false, the named
                // rule is deleted and the default rules are again disabled, because isEnabled is
                // passed through. Both branches end with the default rules off.
                if (isEnabled) {
                    // Enable allow rule and disable default rule
                    ToggleFirewallRule(isEnabled, Constants.AllowOutgoingSureMDM);
                    ToggleFirewallRule(!isEnabled, Constants.AllowOutgoingDefault);
                }
                else {
                    DeleteFirewallRule(Constants.AllowOutgoingSureMDM);
                    ToggleFirewallRule(isEnabled, Constants.AllowOutgoingDefault);
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Changes the service mode.
        /// </summary>
        /// <param name="serviceEnable">if set to <c>true</c> [service enable].</param>
        public static void ChangeServiceMode(bool serviceEnable) {
            RegistryKey serviceKey = null;

            try {
                var subKey = @"SYSTEM\CurrentControlSet\services\SureMDM";

                // Opening the service key for writing needs write access to HKLM. A missing key
                // leaves everything unchanged without a log entry, while an access failure is
                // logged.
                serviceKey = Registry.LocalMachine.OpenSubKey(subKey, true);
                if (serviceKey != null) {
                    // Auto start when enabling and demand start otherwise, written as a DWORD.
                    // This changes how the service starts later, not whether it is running now.
                    int value = serviceEnable ? (int)SURE_MDM_SERVICE_START_TYPE.SERVICE_AUTO_START :
                                                (int)SURE_MDM_SERVICE_START_TYPE.SERVICE_DEMAND_START;
                    serviceKey.SetValue(SURE_MDM_REGISTRY_KEYS.STR_SURE_MDM_SERVICE_START_TYPE, value, RegistryValueKind.DWord);
                    serviceKey.Close();
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Installs the certificate.
        /// </summary>
        /// <param name="Data">The data.</param>
        /// <param name="Password">The password.</param>
        public static void InstallCertificate(string Data, string Password, StoreLocation storeLocation) {
            X509Certificate2 cert = null;
            X509Store store = null;

            try {
                if (!String.IsNullOrWhiteSpace(Data)) {
                    // Data is Base64 of a certificate blob protected by Password. PersistKeySet
                    // keeps any private key stored after this object is gone, and the certificate
                    // goes into the personal store of storeLocation. Blank data does nothing; bad
                    // Base64 or a wrong password throws, which is logged.
                    cert = new X509Certificate2(Convert.FromBase64String(Data), Password, X509KeyStorageFlags.PersistKeySet);
                    if (cert != null) {
                        store = new X509Store(StoreName.My, storeLocation);
                        if (store != null) {
                            store.Open(OpenFlags.ReadWrite);
                            store.Add(cert);
                            store.Close();
                        }
                    }
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Deletes the certificate.
        /// </summary>
        /// <param name="SerialNumber">The serial number.</param>
        /// <returns></returns>
        public static bool DeleteCertificate(string SerialNumber, StoreLocation storeLocation) {
            X509Store store = null;
            X509Certificate2Collection Certificates = null;
            bool result = false;

            try {
                if (!String.IsNullOrWhiteSpace(SerialNumber)) {
                    store = new X509Store(StoreName.My, storeLocation);
                    if (store != null) {
                        store.Open(OpenFlags.ReadWrite);
                        // Matching is by serial number with validOnly false, so expired or
                        // untrusted certificates are found too. Every match is removed, and true
                        // means at least one was found. A blank serial returns false without
                        // opening the store.
                        Certificates = store.Certificates.Find(X509FindType.FindBySerialNumber, SerialNumber, false);
                        result = Certificates.Count > 0;
                        store.RemoveRange(Certificates);
                        store.Close();
                    }
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
            }

            return result;
        }
        #endregion Methods
    }
}
