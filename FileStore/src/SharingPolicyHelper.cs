using App.Progress;
using FileStore.Model;
using LoggerdotNET;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml;

/// <summary>
/// Utility class of FileStore.
/// </summary>
public sealed class SharingPolicyHelper
{
    /// <summary>
    /// Dictionary to store shared items.
    /// </summary>
    public static Dictionary<string, FileSharingPolicyModel> PoliciesByGuid = new Dictionary<string, FileSharingPolicyModel>();

    /// <summary>
    /// Units of file size.
    /// </summary>
    private static string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };

    #region Public Methods

    /// <summary>
    /// Convert JSON string to a collection of FileStore.Model.FileSharingPolicyModel.
    /// </summary>
    /// <param name="jsonStr">string type. JSON string.</param>
    /// <returns>ObservableCollection of FileSharingPolicyModel type. Success: The parsed items, Failure: null.</returns>
    public static ObservableCollection<FileSharingPolicyModel> ParsePolicies(string jsonStr)
    {
        // Returns null for blank input or when deserializing fails. If deserializing succeeds but
        // the device lookup throws, the error is logged and the parsed list is still returned.
        ObservableCollection<FileSharingPolicyModel> sharingPolicyModelList = null;

        try
        {
            if (!String.IsNullOrWhiteSpace(jsonStr))
            {
                // The device key is read from MainWindow.DeviceSettings, so those settings must be
                // loaded before parsing.
                sharingPolicyModelList = JsonConvert.DeserializeObject<ObservableCollection<FileSharingPolicyModel>>(jsonStr);

                //Find the device item.
                var deviceItem = sharingPolicyModelList.Where(item => item.GUID == CreateCustomerDeviceKey()).FirstOrDefault();

                //Set the name of the device item.
                if (deviceItem != null)
                {
                    // ToRelativePath substitutes this same display name for the device user ID.
                    deviceItem.fileName = StringDecryptor.GetString(-1938352977);
                }
               
            }
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
        
        return sharingPolicyModelList;
    }

	
	/// <summary>
    /// Find FileSharingPolicyModel by its GUID.
    /// </summary>
    /// <param name="guid">string type. The GUID to find in sharing policy.</param>
    /// <param name="rootModel">FileSharingPolicyModel type. The root of the sharing policy data.</param>
    /// <returns>FileStore.Model.FileSharingPolicyModel type. Success: The instance of FileStore.Model.FileSharingPolicyModel type, Failure: null.</returns>
    public static FileSharingPolicyModel FindByGuid(string guid, FileSharingPolicyModel rootModel)
    {
        // A blank GUID returns the given root itself. Otherwise only its descendants are searched,
        // never the root, and a null root throws.
        if(String.IsNullOrWhiteSpace(guid))
        {
            return rootModel;
        }

        return FindByGuid(guid, rootModel.subItemsJsonArray);
    }

    /// <summary>
    /// Find FileSharingPolicyModel by its GUID.
    /// </summary>
    /// <param name="guid">string type. The GUID to find in sharing policy.</param>
    /// <param name="fileStoreSharingModelList">ObservableCollection of FileSharingPolicyModel type. The sharing policy data.</param>
    /// <returns>FileStore.Model.FileSharingPolicyModel type. Success: The instance of FileStore.Model.FileSharingPolicyModel type, Failure: null.</returns>
    private static FileSharingPolicyModel FindByGuid(string guid, ObservableCollection<FileSharingPolicyModel> fileStoreSharingModelList)
    {
        // The search is depth-first in list order, so the first match wins. Null means no match or
        // a null list.
        if (fileStoreSharingModelList != null)
        {
            for (int i = 0; i < fileStoreSharingModelList.Count; i++)
            {
                FileSharingPolicyModel item = fileStoreSharingModelList[i];
                // The GUID test comes before the isFile test, so file items can match but are
                // never descended into. The comparison is ordinal and case-sensitive.
                if (string.Equals(guid, item.GUID))
                {
                    return item;
                }
                else if (!item.isFile)
                {
                    //Recursive sub item search.
                    var child = FindByGuid(guid, item.subItemsJsonArray);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Get the local sharing policies model from json string.
    /// </summary>
    /// <param name="isJustSaved">bool type. True if it is saved just now, Else false.</param>
    /// <param name="localSharingPolicyJsonStr">string type. The Local File Share policy json string.</param>
    /// <returns>FileStore.Model.FileSharingPolicyModel type. Success: The instance of FileStore.Model.FileSharingPolicyModel type, Failure: null.</returns>
    public static FileSharingPolicyModel LoadPolicyModel(bool isJustSaved , string localSharingPolicyJsonStr)
    {
        FileSharingPolicyModel fileSharingPolicyModel = new FileSharingPolicyModel();

        // A non-blank argument takes priority; the saved policy file is read only when the
        // argument is blank.
        string localSharingPolicySav = localSharingPolicyJsonStr;

        //to update after user finish file share policy
        if (string.IsNullOrWhiteSpace(localSharingPolicySav))
        {
            string filePath = GetPolicyFilePath();

            // A missing file is treated like an empty policy.
            if (File.Exists(filePath))
            {
                localSharingPolicySav = File.ReadAllText(filePath);
            }
        }
        
        if (string.IsNullOrWhiteSpace(localSharingPolicySav))
        {
            //Case of there is no policy.

            fileSharingPolicyModel.subItemsJsonArray = new ObservableCollection<FileSharingPolicyModel>();
        }
        else
        {
            // A policy that does not parse is taken as an empty one.
            fileSharingPolicyModel.subItemsJsonArray = SharingPolicyHelper.ParsePolicies(localSharingPolicySav) ?? new ObservableCollection<FileSharingPolicyModel>();
        }

        if(isJustSaved)
        {
            // subItems references the model's own collection, so the helpers' Add calls change
            // fileSharingPolicyModel directly.
            ObservableCollection<FileSharingPolicyModel> subItems = fileSharingPolicyModel.subItemsJsonArray;

            var policyRootItemModel = fileSharingPolicyModel.subItemsJsonArray.Where(file => file.GUID == SharingPolicyHelper.CreateCustomerKey()).FirstOrDefault();
            var deviceIDItemModel = fileSharingPolicyModel.subItemsJsonArray.Where(file => file.GUID == SharingPolicyHelper.CreateCustomerDeviceKey()).FirstOrDefault();

            // Missing root and device items are appended after the loaded items, root first. Items
            // already present are left as they are.
            if (policyRootItemModel == null)
            {
                SetPolicyRootItemModel(ref subItems);
            }

            if (deviceIDItemModel == null)
            {
                SetDeviceIDItemModel(ref subItems);
            }
        }

        return fileSharingPolicyModel;
    }


    /// <summary>
    /// Convert FileStore.Model.FileSharingPolicyModel type to JSON string.
    /// </summary>
    /// <param name="models">ObservableCollection type. The items to convert.</param>
    /// <returns>string type. Json string when succeeded, null when failed.</returns>
    public static string SerializePolicies(ObservableCollection<FileSharingPolicyModel> models)
    {
        // Returns null only on failure; a null collection serializes to the text "null".
        string sharingPolicyJsonString = null;
        
        try
        {
            sharingPolicyJsonString = JsonConvert.SerializeObject(models);
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }

        return sharingPolicyJsonString;
    }

    /// <summary>
    /// Saves the string as provided filename.
    /// </summary>
    /// <param name="savContents">string type. The JSON string to save.</param>
    /// <param name="path">string type. The full path of file to save.</param>
    internal static void WriteTextFile(string savContents, string path)
    {
        try
        {
            // Blank content never overwrites the file, so a failed serialization leaves the
            // previous file in place. Write errors are logged, not thrown.
            if (!String.IsNullOrWhiteSpace(savContents))
            {
                File.WriteAllText(path, savContents);
            }
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
    }

    /// <summary>
    /// Parse the XML to Dictionary.
    /// </summary>
    /// <param name="dict">Dictionary type. The target dictionary to parse XML contents.</param>
    /// <param name="ms">memory stream type. The content to parse.</param>
    public static void ReadXmlValues(Dictionary<string, List<string>> dict, MemoryStream ms)
    {
        // Keys are the names of all open elements joined with no separator. Each occurrence
        // appends to its key's list in document order; for example <r><a/><b>1</b></r> gives "ra"
        // -> [null] and "rb" -> ["1"]. Errors are logged, and entries read before the failure
        // are kept.
        try
        {
            // Streams of two bytes or fewer are skipped and dict is left unchanged.
            if (ms.Length <= 2)
                return;

            XmlReaderSettings setting = new XmlReaderSettings();
            setting.IgnoreWhitespace = true;
            // The stream is read from the start, whatever its current position.
            ms.Position = 0;
            XmlReader reader = XmlReader.Create(ms, setting);
            string nodePath = string.Empty;
            string elementName = string.Empty;
            List<int> nodeLengthList = new List<int>();
            bool isWithoutText = false;

            while (reader.Read())
            {
                // A self-closing element records null under its path and is not pushed, since no
                // end tag will pop it.
                if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement)
                {
                    elementName = reader.Name;

                    if (!dict.ContainsKey(nodePath + elementName))
                    {
                        dict[nodePath + elementName] = new List<string>();
                    }
                    dict[nodePath + elementName].Add(null);

                    continue;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    // This stays true until text is read, so an element that closes without text
                    // records null at its end tag.
                    isWithoutText = true;
                    elementName = reader.Name;

                    nodePath += elementName;
                    nodeLengthList.Add(elementName.Length);
                }

                if (reader.NodeType == XmlNodeType.Text)
                {
                    isWithoutText = false;
                    // ReadContentAsString leaves the reader on the next non-text node, usually the
                    // end tag, and the checks below handle it in this same pass. These must stay
                    // separate ifs, not else-ifs, or that end tag would be skipped.
                    string textVal = reader.ReadContentAsString();

                    if (!dict.ContainsKey(nodePath))
                    {
                        dict[nodePath] = new List<string>();
                    }
                    dict[nodePath].Add(textVal);
                }

                if (reader.NodeType == XmlNodeType.CDATA)
                {
                    isWithoutText = false;
                    string cdataTextVal = reader.ReadContentAsString();

                    if (!dict.ContainsKey(nodePath))
                    {

                        dict[nodePath] = new List<string>();
                    }
                    dict[nodePath].Add(cdataTextVal);
                }

                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (isWithoutText)
                    {
                        if (!dict.ContainsKey(nodePath))
                        {
                            dict[nodePath] = new List<string>();
                        }
                        dict[nodePath].Add(null);
                    }

                    // Pops the closing element's name using its stored length; for example "rb"
                    // with 1 on top becomes "r".
                    nodePath = nodePath.Remove(nodePath.Length - nodeLengthList[nodeLengthList.Count - 1], nodeLengthList[nodeLengthList.Count - 1]);
                    nodeLengthList.RemoveAt(nodeLengthList.Count - 1);
                }

            }

        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
    }

   
    /// <summary>
    /// Get the node text value.
    /// </summary>
    /// <param name="dict">Dictionary type. The dictionary containing nodename and corresponding value.</param>
    /// <param name="key">string type. The key of dictionary to look for.</param>
    /// <param name="index">int type. The index of the corresponding node value.</param>
    /// <returns>string type. Success: The node text value. Failure: null.</returns>
    internal static string GetXmlValue(Dictionary<string, List<string>> dict, string key, int index)
    {
        // Returns null when the key is missing, the index is past the end, or the stored value is
        // null or empty. A negative index throws.
        if (dict.ContainsKey(key) && dict[key].Count > index)
        {
            if (dict[key][index] == String.Empty)
            {
                return null;
            }
            else
            {
                return dict[key][index];
            }
        }

        return null;
    }
	
    /// <summary>
    /// Get the local file path.
    /// </summary>
    /// <param name="fileName">string type. The file name.</param>
    /// <param name="fileExtension">string type. The file extension.</param>
    /// <returns>string type. The local file path.</returns>
    internal static string BuildLocalPath(string fileName, string fileExtension)
    {
        // For example, fileName "abc" and fileExtension "pdf" give DataDirectory + "\abc.pdf".
        // IsFileDownloaded builds the same pattern from GUID and fileExtension.
        return AppDataPaths.DataDirectory + "\\" + fileName + "." + fileExtension;
    }

	
    /// <summary>
    /// Get the base URLs of all recursive policy items.
    /// </summary>
    /// <param name="sharingPolicyModels">ObservableCollection type. The list of policy item containing file node and folder node.</param>
    /// <returns>string type. The comma separated base URLs.</returns>
    internal static string JoinRecursiveBaseUrls(ObservableCollection<FileSharingPolicyModel> sharingPolicyModels)
    {
        // Only items with isRecursive set contribute, each parent before its children. An empty or
        // null list gives an empty string. TrimEnd also strips any commas that end the last URL.
        List<string> allS3BasePolicyPath = new List<string>();

        SharingPolicyHelper.GetS3BasePolicyPath(sharingPolicyModels, ref allS3BasePolicyPath);

        return string.Join(",", allS3BasePolicyPath.Select(path => path.ToString()).ToArray()).TrimEnd(',');
    }

    /// <summary>
    /// A blank path or a blank DeviceUserID returns path unchanged. Otherwise slashes become
    /// '&gt;', a trailing '&gt;' is dropped, and the device user ID is replaced by the device
    /// item's display name. For example, "a/b/" with no ID or marker in it becomes "a&gt;b".
    /// </summary>
    public static string ToRelativePath(string path, NixSettings nixSettings)
    {
        string ret = path;

        if (!String.IsNullOrWhiteSpace(ret) && !String.IsNullOrWhiteSpace(nixSettings.DeviceUserID))
        {
            string nixAccountPath = nixSettings.DeviceUserID;

            ret = ret.Replace('/', '>').TrimEnd('>');
            ret = ret.Replace(nixAccountPath, StringDecryptor.GetString(-1938352977));
            // Only the text after the last occurrence of each marker is kept. When a marker is
            // absent, Split returns the whole string, so nothing is cut.
            ret = ret.Split(new string[] { StringDecryptor.GetString(-1938353040) }, StringSplitOptions.None).Last().TrimStart('>');
            ret = ret.Split(new string[] { StringDecryptor.GetString(-1938353053) }, StringSplitOptions.None).Last().TrimStart('>');
        }

        return ret;
    }

    /// <summary>
    /// Load NIX settings
    /// </summary>
    /// <returns>FileStore.Model.NixSettings type. Success: The NIX settings, Failure: null.</returns>
    public static NixSettings LoadNixSettings()
    {
        // A missing file gives default settings, but a file that fails to load gives null, so
        // callers must handle both.
        NixSettings nixSettings = null;

        // The file is looked up beside the executing assembly, not in DataDirectory.
        if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\NIXCCSettings.bin"))
        {
            try
            {
                nixSettings = XmlFileLoader<NixSettings>.ReadFromFile(null, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\NIXCCSettings.bin", null);

                //If the DeviceUserID is empty, assigns DeviceID on it.
                if (String.IsNullOrEmpty(nixSettings.DeviceUserID))
                {
                    // Falls back to DeviceID so that keys and paths built from DeviceUserID still
                    // have a value.
                    nixSettings.DeviceUserID = nixSettings.DeviceID;
                }
            }
            catch (Exception e)
            {
                SharingPolicyHelper.LogError(e);
            }
        }
        else
        {
            nixSettings = new NixSettings();
        }

        return nixSettings;
    }

    /// <summary>
    /// Set the log file path.
    /// </summary>
    public static void InitializeLogger()
    {
        try
        {
            // This is a relative path, so the log goes to the process's current working directory.
            // Any failure here is ignored.
            string logfilepath = @"filestore.log";

            if (!File.Exists(logfilepath))
            {
                File.Create(logfilepath).Dispose();
            }

            Logger.SetFileStoreLogPath(logfilepath);
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Record the log message.
    /// </summary>
    /// <param name="message">string type. The log message.</param>
    public static void LogInfo(string message)
    {
        Logger.LogMessage("[INFO] " + message);
    }

    /// <summary>
    /// Record the log message.
    /// </summary>
    /// <param name="e">Exception type. The exception object.</param>
    public static void LogError(Exception e)
    {
        Logger.LogMessage("[ERROR] An exception occurred.");
        Logger.LogException(e);
    }

    /// <summary>
    /// Get the local device ID GUID.
    /// </summary>
    /// <returns>string type. The local device ID GUID.</returns>
    public static string CreateCustomerDeviceKey()
    {
        // The key is the Base64 of the UTF-8 formatted path, so it changes whenever CustomerID or
        // DeviceUserID changes. SetDeviceIDItemModel builds the device item's GUID from the same
        // format, so the two must stay in step.
        string pathString = String.Format(StringDecryptor.GetString(-1938352670), MainWindow.DeviceSettings.CustomerID, MainWindow.DeviceSettings.DeviceUserID);
        return System.Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(pathString));
    }

    /// <summary>
    /// Show the message window.
    /// </summary>
    /// <param name="message">string type. The message to show.</param>
    internal static void ShowMessageWindow(string message)
    {
        MessageWindow messageWindow = new MessageWindow(message);

        messageWindow.Show();
    }

    /// <summary>
    /// Get the root policy GUID.
    /// </summary>
    /// <returns>string type. The root GUID.</returns>
    public static string CreateCustomerKey()
    {
        // Uses the same scheme with CustomerID only, and must match the GUID that
        // SetPolicyRootItemModel builds.
        string pathString = String.Format(StringDecryptor.GetString(-1938352702), MainWindow.DeviceSettings.CustomerID);
        return System.Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(pathString));
    }

    /// <summary>
    /// Check file sync status.
    /// </summary>
    /// <param name="fileModel">FileSharingPolicyModel type. The file do check whether synchronized</param>
    /// <returns>bool type. True if synchronized, Else false.</returns>
    public static bool IsFileDownloaded(FileSharingPolicyModel fileModel)
    {
        bool isSynced = false;

        string savePath = AppDataPaths.DataDirectory + "\\" + fileModel.GUID + "." + fileModel.fileExtension;

        if(File.Exists(savePath))
        {
            FileInfo downloadFileInfo = new FileInfo(savePath);
            // A file counts as synced only if its byte length equals fileSize exactly; a partial
            // or larger file counts as not synced.
            isSynced = (downloadFileInfo.Length == fileModel.fileSize);
        }

        return isSynced;
    }

    /// <summary>
    /// Get the local sharing policies file path.
    /// </summary>
    /// <returns>string type. The local policy file path.</returns>
    public static string GetPolicyFilePath()
    {
        return Path.Combine(AppDataPaths.DataDirectory, StringDecryptor.GetString(-1938352735));
    }

    /// <summary>
    /// Merge the temporary policies into the returned policies.
    /// </summary>
    /// <param name="rtnSharingPolicies">ObservableCollection type. The returned collection of policies.</param>
    /// <param name="tempObsSharingPolicies">ObservableCollection type. The temporary collection to merge.</param>
    public static void MergePolicies(ref ObservableCollection<FileSharingPolicyModel> rtnSharingPolicies, ObservableCollection<FileSharingPolicyModel> tempObsSharingPolicies)
    {
        try
        {
            // Both keys are computed once per merge from the current device settings.
            string nixRootGuid = SharingPolicyHelper.CreateCustomerKey();
            string nixDeviceGuid = SharingPolicyHelper.CreateCustomerDeviceKey();

            //If no root item was in temporary sharing polices list, reset the returned list with the root items first.
            if (tempObsSharingPolicies.Where(item => item.GUID == nixRootGuid || item.GUID == nixDeviceGuid).FirstOrDefault() == null)
            {
                // When temp holds neither the root nor the device item, the result is root, then
                // device (each where present), then all temp items. Any other items in
                // rtnSharingPolicies are dropped, and ref lets the caller's variable take the new
                // collection.
                ObservableCollection<FileSharingPolicyModel> result = new ObservableCollection<FileSharingPolicyModel>();

                var rootItem = rtnSharingPolicies.Where(item => item.GUID == nixRootGuid).FirstOrDefault();

                var deviceItem = rtnSharingPolicies.Where(item => item.GUID == nixDeviceGuid).FirstOrDefault();

                if (rootItem != null)
                    result.Add(rootItem);
                if (deviceItem != null)
                    result.Add(deviceItem);

                foreach(FileSharingPolicyModel item in tempObsSharingPolicies)
                {
                    result.Add(item);
                }

                rtnSharingPolicies = result;
            }
            else
            {
                //Case of there are root items in temp list.

                for (int i = 0; i < tempObsSharingPolicies.Count; i++)
                {
                    FileSharingPolicyModel item = tempObsSharingPolicies[i];

                    // Upserts by GUID: a match is replaced in place and keeps its position, while
                    // new items go to the end. Because rtnSharingPolicies is changed in place, an
                    // exception partway leaves it partly merged.
                    var sameItem = rtnSharingPolicies.Where(sharingPolicyItem => sharingPolicyItem.GUID.Equals(item.GUID)).FirstOrDefault();

                    if (sameItem == null) //If there is no same item.
                    {
                        rtnSharingPolicies.Add(item);
                    }
                    else
                    {
                        rtnSharingPolicies[rtnSharingPolicies.IndexOf(sameItem)] = item;
                    }                     
                }

            }

        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
    }

    /// <summary>
    /// Get the map of all nodes.
    /// </summary>
    /// <param name="rootNode">FileSharingPolicyModel type. The root node.</param>
    /// <returns>Dictionary of string, FileSharingPolicyModel type. The node map by key(GUID) and value(node).</returns>
    public static Dictionary<string, FileSharingPolicyModel> IndexPoliciesByGuid(FileSharingPolicyModel rootNode)
    {
        try
        {
            // PoliciesByGuid is static and never cleared here, so entries accumulate across calls
            // and the first item seen for a GUID wins. An item whose subItemsJsonArray is null is
            // a leaf. On any exception, such as a null subItemsJsonArray on the node passed in,
            // the error is logged and the map keeps the entries indexed so far.
            if (!PoliciesByGuid.ContainsKey(rootNode.GUID))
            {
                PoliciesByGuid.Add(rootNode.GUID, rootNode);
            }

            foreach (FileSharingPolicyModel file in rootNode.subItemsJsonArray)
            {
                if (file.subItemsJsonArray != null)
                {
                    if (!PoliciesByGuid.ContainsKey(file.GUID))
                    {
                        PoliciesByGuid.Add(file.GUID, file);
                    }
                    IndexPoliciesByGuid(file);
                }
                else
                {
                    if (!PoliciesByGuid.ContainsKey(file.GUID))
                    {
                        PoliciesByGuid.Add(file.GUID, file);
                    }
                }
            }
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }

        return PoliciesByGuid;
    }

    /// <summary>
    /// Get DeviceRunMode model.
    /// </summary>
    /// <returns>ClientSettings type. The device run mode model.</returns>
    public static ClientSettings LoadSettings()
    {
        // A missing file or a read error gives defaults, but an empty or unparsable file gives
        // null.
        ClientSettings deviceRunModeModel = null;

        try
        {
            string deviceRunModeModelPath = Path.Combine(AppDataPaths.DataDirectory, StringDecryptor.GetString(-1938352748));

            if (File.Exists(deviceRunModeModelPath))
            {
                deviceRunModeModel = GetDeviceRunModeModelFromString(File.ReadAllText(deviceRunModeModelPath));
            }
            else
            {
                deviceRunModeModel = new ClientSettings();
            }
        }
        catch(Exception)
        {
            deviceRunModeModel = new ClientSettings();
        }

        return deviceRunModeModel;
    }

    /// <summary>
    /// Verify DeviceRunMode model.
    /// </summary>
    public static void ValidateSettingsFile()
    {
        // The saved identity is compared with the current device settings. Any difference, or an
        // unreadable file, wipes DataDirectory.
        string deviceRunModeModelPath = Path.Combine(AppDataPaths.DataDirectory, StringDecryptor.GetString(-1938352748));

        if (File.Exists(deviceRunModeModelPath))
        {
            ClientSettings deviceRunModeModel = GetDeviceRunModeModelFromString(File.ReadAllText(deviceRunModeModelPath));

            if (deviceRunModeModel != null)
            {
                //Reset device mode setting when the device mode is changed.
                if (deviceRunModeModel.DeviceID != MainWindow.DeviceSettings.DeviceID
                    || deviceRunModeModel.CustomerID != MainWindow.DeviceSettings.CustomerID
                    || deviceRunModeModel.DeviceUserID != MainWindow.DeviceSettings.DeviceUserID
                    || deviceRunModeModel.ServerPath != MainWindow.DeviceSettings.ServerPath)
                {
                    ResetDeviceRunModeModel();
                }
            }
            else
            {
                ResetDeviceRunModeModel();
            }
        }
        else
        {
            // When no settings file exists yet, the current identity is recorded without deleting
            // anything.
            string curDeviceRunModeModelJson = GetDeviceRunModeModelJsonString();
            SharingPolicyHelper.LogInfo("Current device run mode model : " + curDeviceRunModeModelJson);
            File.WriteAllText(Path.Combine(AppDataPaths.DataDirectory, StringDecryptor.GetString(-1938352748)), curDeviceRunModeModelJson);
        }
    }
    #endregion

    #region Utility methods
    /// <summary>
    /// Get a memory string of bytes.
    /// </summary>
    /// <param name="size">double type. The size of file in bytes.</param>
    /// <returns>string type. The converted memory string.</returns>
    public static string FormatFileSize(double size)
    {
        // Divides by 1024 until the value is under 1024 or the unit reaches TB. For example, 1536
        // gives "1.5 KB", 1023 gives "1023 B", and 2048 TB stays "2048 TB". Negative sizes stay in
        // bytes, and the decimal separator follows the current culture.
        int order = 0;
        while (size >= 1024 && order < SizeUnits.Length - 1)
        {
            order++;
            size = size / 1024;
        }

        return String.Format("{0:0.##} {1}", size, SizeUnits[order]);
    }

    /// <summary>
    /// Convert string utf8 string into base64 string.
    /// </summary>
    /// <param name="utf8EncodedString">string type. The string to encode.</param>
    /// <returns>string type. The encoded string.</returns>
    public static string EncodeBase64(string utf8EncodedString)
    {
        // Uses the same encoding as the root and device keys; null input throws.
        return System.Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(utf8EncodedString));
    }

    /// <summary>
    /// Set the item of root of policy.
    /// </summary>
    /// <param name="fileStoreSharingModelList">ObservableCollection type. The list that contains the root of policy.</param>
    private static void SetPolicyRootItemModel(ref ObservableCollection<FileSharingPolicyModel> fileStoreSharingModelList)
    {
        // Must yield the same GUID as CreateCustomerKey so LoadPolicyModel finds the item next
        // time. isRecursive puts its s3BaseUrl into JoinRecursiveBaseUrls, and the null
        // subItemsJsonArray makes it a leaf.
        string pathString = String.Format(StringDecryptor.GetString(-1938352702), MainWindow.DeviceSettings.CustomerID);

        FileSharingPolicyModel model = new FileSharingPolicyModel()
        {
            isFile = false,
            isRecursive = true,
            fileExtension = StringDecryptor.GetString(-1938352861),
            s3BaseUrl = pathString,
            GUID = System.Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(pathString)),
            fileSize = 0,
            fileName = StringDecryptor.GetString(-1938352877),
            id = String.Empty,
            subItemsJsonArray = null,
        };

        fileStoreSharingModelList.Add(model);  
    }

    /// <summary>
    /// Set the item of local device ID in policy.
    /// </summary>
    /// <param name="fileStoreSharingModelList">ObservableCollection type. The list that will contain the item of local device ID.</param>
    private static void SetDeviceIDItemModel(ref ObservableCollection<FileSharingPolicyModel> fileStoreSharingModelList)
    {
        // Must yield the same GUID as CreateCustomerDeviceKey. Its name matches the one
        // ParsePolicies assigns to the device item.
        string pathString = String.Format(StringDecryptor.GetString(-1938352670), MainWindow.DeviceSettings.CustomerID, MainWindow.DeviceSettings.DeviceUserID);

        FileSharingPolicyModel model = new FileSharingPolicyModel()
        {
            isFile = false,
            isRecursive = true,
            fileExtension = StringDecryptor.GetString(-1938352861),
            s3BaseUrl = pathString,
            GUID = System.Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(pathString)),
            fileSize = 0,
            fileName = StringDecryptor.GetString(-1938352977),
            id = String.Empty,
            subItemsJsonArray = null,
        };

        fileStoreSharingModelList.Add(model);
    }

    /// <summary>
    /// Get all S3 base directory list.
    /// </summary>
    /// <param name="sharingPolicyModels">ObservableCollection of FileSharingPolicyModel type. The target to get all S3 base directory.</param>
    /// <param name="allS3BasePolicyPath">List of string type. The list to store all S3 base directory.</param>
    /// <returns>List of string type. The list of all S3 base directory.</returns>
    private static List<string> GetS3BasePolicyPath(ObservableCollection<FileSharingPolicyModel> sharingPolicyModels, ref List<string> allS3BasePolicyPath)
    {
        // Pre-order: each URL is added before those of its children. Null or empty lists add
        // nothing.
        if (sharingPolicyModels != null && sharingPolicyModels.Count > 0)
        {
            foreach (FileSharingPolicyModel model in sharingPolicyModels)
            {
                if (model.isRecursive)
                {
                    allS3BasePolicyPath.Add(model.s3BaseUrl);
                }
                
                if (model.subItemsJsonArray != null && model.subItemsJsonArray.Count > 0)
                {
                    GetS3BasePolicyPath(model.subItemsJsonArray, ref allS3BasePolicyPath);
                }
            }
        }

        return allS3BasePolicyPath;
    }

    /// <summary>
    /// Reset DeviceRunMode model.
    /// </summary>
    private static void ResetDeviceRunModeModel()
    {
        try
        {
            // Deletes every file and subfolder in DataDirectory, then writes the settings file.
            // The write must come last because that file lives in the same folder. If a deletion
            // fails, the error is logged and the settings file is not rewritten.
            DirectoryInfo directory = new DirectoryInfo(AppDataPaths.DataDirectory);

            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }

            string curDeviceRunModeModelJson = GetDeviceRunModeModelJsonString();
            SharingPolicyHelper.LogInfo("Reset device run mode model : " + curDeviceRunModeModelJson);
            File.WriteAllText(Path.Combine(AppDataPaths.DataDirectory, StringDecryptor.GetString(-1938352748)), curDeviceRunModeModelJson);
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
    }

    /// <summary>
    /// Get the device run mode model from string.
    /// </summary>
    /// <param name="deviceRunModeModelJsonStr">string type. The json string.</param>
    /// <returns>ClientSettings type. Success: The device run mode model, Failure: null.</returns>
    private static ClientSettings GetDeviceRunModeModelFromString(string deviceRunModeModelJsonStr)
    {
        // Returns null for blank text, invalid JSON or the literal "null"; parse errors are
        // logged.
        ClientSettings deviceRunModeModel = null;

        try
        {
            if (!String.IsNullOrWhiteSpace(deviceRunModeModelJsonStr))
            {
                deviceRunModeModel = JsonConvert.DeserializeObject<ClientSettings>(deviceRunModeModelJsonStr);
            }
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }

        return deviceRunModeModel;
    }

    /// <summary>
    /// Get the device run mode model with json string.
    /// </summary>
    /// <returns>string type. The device run mode model with json format.</returns>
    private static string GetDeviceRunModeModelJsonString()
    {
        // Only the identity fields are set, so DeletePermission and UploadPermission are written
        // with their constructor defaults. Returns null on failure.
        try
        {
            return JsonConvert.SerializeObject(new ClientSettings
            {
                CustomerID = MainWindow.DeviceSettings.CustomerID,
                DeviceID = MainWindow.DeviceSettings.DeviceID,
                DeviceUserID = MainWindow.DeviceSettings.DeviceUserID,
                ServerPath = MainWindow.DeviceSettings.ServerPath
            });
        }
        catch(Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }
        
        return null;
    }
    #endregion
}
