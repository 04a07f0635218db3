using FileStore.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// The device settings, loaded on start.
    /// </summary>
    public static NixSettings DeviceSettings;

    /// <summary>
    /// Create a new instance of MainWindow class.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();

        try
        {
            SharingPolicyHelper.InitializeLogger();
            DeviceSettings = SharingPolicyHelper.LoadNixSettings();

            // The settings file and the policy file are kept in DataDirectory.
            Directory.CreateDirectory(AppDataPaths.DataDirectory);
            SharingPolicyHelper.ValidateSettingsFile();

            // The root built by LoadPolicyModel has no GUID, and the index needs a key for it.
            FileSharingPolicyModel policy = SharingPolicyHelper.LoadPolicyModel(false, null);
            policy.GUID = string.Empty;
            Dictionary<string, FileSharingPolicyModel> policies = SharingPolicyHelper.IndexPoliciesByGuid(policy);

            if (policies != null)
            {
                ObservableCollection<FileSharingPolicyModel> files = new ObservableCollection<FileSharingPolicyModel>(policies.Values.Where(item => item.isFile));

                // A download writes into the file's GUID folder, which File.OpenWrite does not
                // create. GUIDs that are not a single folder name are left to Download to skip.
                foreach (FileSharingPolicyModel file in files)
                {
                    if (!string.IsNullOrEmpty(file.GUID) && file.GUID.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && file.GUID.Trim('.', ' ').Length > 0)
                    {
                        Directory.CreateDirectory(AppDataPaths.DataDirectory + StorageService.StorageFolder + file.GUID);
                    }
                }

                SharingPanel.SetPolicyItems(files);
            }
        }
        catch (Exception e)
        {
            SharingPolicyHelper.LogError(e);
        }

        // Showing the panel starts its queue.
        SharingPanel.Visibility = Visibility.Visible;
    }
}
