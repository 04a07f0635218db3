/*
 * Backs a settings page whose handlers open edit panels, toggle options and install or remove the
 * Nix service, all reading and writing the shared MainWindow.mainWindow.Settings object. Opening a
 * panel sets SettingsPanelEnable to false and dims mainGrid. The matching Close or Restore method,
 * often called by the child editor, reverses that and copies the saved value back into a bound
 * property. Many handlers refuse to act while NixService is true and show a toast instead. Several
 * setters save the settings at once, and the NixService setter also starts or stops the Windows
 * service on a separate thread.
 */
#region using

using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utility;
using Utility.Common;
using Utility.Enums;
using Utility.IPC;
using Utility.Settings;
using UIUtility.Controls;

#endregion

namespace Client.Views
{
    public sealed partial class NixSettingsPage : UserControlBase
    {
        #region --Constructors--

        /// <summary>
        /// The credentials panel's OnExit event is wired to RestoreMainPanel, so closing that panel
        /// undoes the dimming and disabling done in Event_ServiceSettings_Selected.
        /// </summary>
        public NixSettingsPage() { InitializeComponent(); credentialsPanel.OnExit += (s, e) => RestoreMainPanel(); }

        #endregion

        #region --Properties--

        /// <summary>
        /// Enumerates every installed Windows service on each read and compares names
        /// case-insensitively with AppConst.NixService. The two properties below call it again each
        /// time they are read.
        /// </summary>
        public bool NixServiceInstalled => ServiceController.GetServices().Where(service => service.ServiceName.Equals(AppConst.NixService, StringComparison.InvariantCultureIgnoreCase))
                                                             .FirstOrDefault() != null;

        public string List_Service_Background => NixServiceInstalled ? "LightGreen" : "#a8b4bb";

        public string List_Service_Text => NixServiceInstalled ? "Uninstall Nix Service" : "Install Nix Service";

        public string DeviceName
        {
            get => _deviceName;

            set
            {
                _deviceName = value;
                OnPropertyChanged(nameof(DeviceName));
            }
        }

        #endregion

        #region Commands

        private RelayCommand _listViewNixservice;

        /// <summary>
        /// Created on first read and then reused. Executing it flips NixService, which runs the
        /// whole start-or-stop sequence in that setter.
        /// </summary>
        public ICommand ListView_NixService => _listViewNixservice ?? (_listViewNixservice = new RelayCommand(x => ToggleNixService()));

        #endregion

        #region Fields

        private string _deviceName = string.Empty;

        #endregion

        #region --Methods--

        /// <summary>
        /// Acts on MainWindow.mainWindow.devicePanel rather than on this instance's own mainGrid
        /// and overlayPanel. It is the close path for the credentials panel.
        /// </summary>
        public void RestoreMainPanel()
        {
            SettingsPanelEnable = true;
            MainWindow.mainWindow.devicePanel.mainGrid.Opacity = 1;
            MainWindow.mainWindow.devicePanel.overlayPanel.Visibility = Visibility.Hidden;
        }

        #endregion

        #region --ListView_Selected Events--

        private void Event_ServiceSettings_Selected(object parSender, RoutedEventArgs parE)
        {
            // Settings edits are blocked while NixService is true. The same check and toast guard
            // the account, server path, device ID, HTTPS and UDID handlers.
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                return;
            }

            SettingsPanelEnable = false;
            mainGrid.Opacity = 0.5;
            overlayPanel.Visibility = Visibility.Visible;
            credentialsPanel.LoadSettings();
        }

        private void Event_Account_Selected(object parSender, RoutedEventArgs parE)
        {
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                return;
            }

            // _currentAccountId records the customer ID at the moment the editor opens.
            // ClosePanels later compares it with the saved CustomerID to decide whether to clear
            // the device ID.
            accountEditor.CurrentAccountID = MainWindow.mainWindow.Settings.CustomerID;
            _currentAccountId = MainWindow.mainWindow.Settings.CustomerID;
            accountEditor.accountIdTextBox.Text = MainWindow.mainWindow.Settings.CustomerID;
            ShowAccountPanel();
        }

        private void Event_Authentication_Selected(object parSender, RoutedEventArgs parE) { ShowChangePasswordPanel(); }

        private void Event_ServerPath_Selected(object parSender, RoutedEventArgs parE)
        {
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                return;
            }

            LoadServerPathEditor();
            SettingsPanelEnable = false;
            mainGrid.Opacity = 0.5;
            serverPanel.Visibility = Visibility.Visible;
        }

        private void Event_DeviceId_Selected(object parSender, RoutedEventArgs parE)
        {
            // Nothing happens when DeviceId is blank, not even the NixService toast. The guard is
            // checked only for a non-blank ID.
            if (!string.IsNullOrWhiteSpace(DeviceId))
            {
                if (NixService)
                {
                    Toast.ShowToast("Can not change settings while Nix Service is installed");
                    return;
                }

                DeviceIdSettings();
                SettingsPanelEnable = false;
                mainGrid.Opacity = 0.5;
                deviceIdPanel.Visibility = Visibility.Visible;
            }
        }

        private void DeviceIdSettings() { deviceIdEditor.currentDeviceId = MainWindow.mainWindow.Settings.DeviceID; }

        private void Event_SelHttps_Selected(object parSender, RoutedEventArgs parE)
        {
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                return;
            }

            // Toggling through the useHttps setter writes UseHttps to the settings and saves them
            // immediately. EnableUDID below does the same.
            useHttps = !useHttps;
        }

        private void Event_SelUDID_Selected(object parSender, RoutedEventArgs parE)
        {
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                return;
            }

            EnableUDID = !EnableUDID;
        }

        private void Event_ImportExport_Selected(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.importExportGrid.Visibility = Visibility.Visible;
        }

        private void Event_Refresh_Selected(object sender, RoutedEventArgs e)
        {
            // The settings are saved first. Then the refresh is sent over the pipe, and the
            // window's device info and service state are redrawn.
            SettingsHelper.Save(MainWindow.mainWindow.Settings);
            Pipe.RefreshSettings();
            MainWindow.mainWindow.RefreshDeviceInfo();
            MainWindow.mainWindow.ShowServiceState();
        }

        #endregion

        #region List Item Selected Settings Panels

        public void ShowChangePasswordPanel()
        {
            SettingsPanelEnable = false;
            changePasswordPanel.Visibility = Visibility.Visible;
        }

        public void HideChangePasswordPanel()
        {
            SettingsPanelEnable = true;
            changePasswordPanel.Visibility = Visibility.Hidden;
        }

        public void HideImportExportPanel() { MainWindow.mainWindow.importExportGrid.Visibility = Visibility.Hidden; }

        public void ShowAccountPanel()
        {
            SettingsPanelEnable = false;
            accountPanel.Visibility = Visibility.Visible;
        }

        public void CompleteAccountSetup()
        {
            SettingsPanelEnable = true;
            accountPanel.Visibility = Visibility.Hidden;
            // AccountId is reloaded from the saved settings, so the page shows whatever customer
            // ID the account editor stored.
            AccountId = MainWindow.mainWindow.Settings.CustomerID;
        }

        public void ClosePanels()
        {
            // The device ID check runs before the page is re-enabled.
            ClearDeviceIdIfCustomerChanged();
            SettingsPanelEnable = true;
            mainGrid.Opacity = 1;
            accountPanel.Visibility = Visibility.Hidden;
        }

        public void ClearDeviceIdIfCustomerChanged()
        {
            //Reset some data
            MainWindow window = MainWindow.mainWindow;
            // With no main window, nothing is reset. Because _currentAccountId is set only in
            // Event_Account_Selected, it is empty until that handler has run, so any non-empty
            // CustomerID then counts as changed. For example, if the editor opens with CustomerID
            // "A" and "B" is saved, DeviceID is cleared, the empty value is pushed to the bound
            // DeviceId, and the settings are saved.
            if(window != null)
            {
                NixSettings settings = window.Settings;
                if(!_currentAccountId.Equals(settings.CustomerID))
                {
                    settings.DeviceID = string.Empty;
                    DeviceId = settings.DeviceID;
                    SettingsHelper.Save(settings);
                }
            }
        }

        public void LoadServerPathEditor()
        {
            serverPathEditor.currentServerPath = MainWindow.mainWindow.Settings.ServerPath;
        }

        public void CloseServerPanel()
        {
            SettingsPanelEnable = true;
            mainGrid.Opacity = 1;
            serverPanel.Visibility = Visibility.Hidden;
            // ServerPath is copied back from the settings whether or not ServerPathEditor saved,
            // so a closed, unsaved edit leaves the old value showing.
            ServerPath = MainWindow.mainWindow.Settings.ServerPath;
        }

        public void CloseDeviceIdPanel()
        {
            SettingsPanelEnable = true;
            mainGrid.Opacity = 1;
            deviceIdPanel.Visibility = Visibility.Hidden;
            DeviceId = MainWindow.mainWindow.Settings.DeviceID;
            // Unlike CloseServerPanel, this method saves the settings itself, so whatever DeviceID
            // the editor left in the settings is written to disk.
            SettingsHelper.Save(MainWindow.mainWindow.Settings);
        }

        private void Event_Mailbox_Enable_Select(object sender, RoutedEventArgs e)
        {
            // EnableMailbox changes only the in-memory settings. It is written to disk by a later
            // SettingsHelper.Save call, such as the one in Event_Refresh_Selected.
            EnableMailbox = !EnableMailbox;
        }

        private void chk_Https_Click(object sender, RoutedEventArgs e)
        {
            // While the service is installed, useHttps is toggled once more after the toast, which
            // also saves it. Otherwise this handler does nothing. Btn_UDIDEnable_Disable_Select
            // does the same for EnableUDID.
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                useHttps = !useHttps;
            }
        }

        private void Btn_UDIDEnable_Disable_Select(object sender, RoutedEventArgs e)
        {
            if (NixService)
            {
                Toast.ShowToast("Can not change settings while Nix Service is installed");
                EnableUDID = !EnableUDID;
            }
        }

        private void Event_ConnectionsManager_Select(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.contentGrid.Visibility = Visibility.Visible;
        }

        private void Panel_List_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change in this list clears serviceList's selection.
            serviceList.UnselectAll();
        }

        #endregion

        #region List Item Settings

        private void ToggleNixService()
        {
            NixService = !NixService;
        }

        /// <summary>
        /// The lowercase property only stores the flag and raises the change notification under the
        /// name NixService. UpdateNixService reads it from the worker thread.
        /// </summary>
        public bool nixService
        {
            get => _nixService;

            set
            {
                _nixService = value;
                OnPropertyChanged(nameof(NixService));
            }
        }

        public bool NixService
        {
            get => nixService;

            set
            {
                // Every assignment, even of the current value, runs the full sequence: the page is
                // disabled and Loading shown, EnableNix is saved and pushed through the pipe, and
                // then a new thread starts or stops the service.
                SettingsPanelEnable = false;
                Loading = true;

                nixService = value;
                MainWindow.mainWindow.Settings.EnableNix = nixService;
                SettingsHelper.Save(MainWindow.mainWindow.Settings);
                Pipe.RefreshSettings();
                // The service call runs off the UI thread because SetServiceRunning blocks until
                // the service reaches Running or Stopped.
                new Thread(UpdateNixService).Start();
            }
        }

        public bool useHttps
        {
            get => _useHttps;

            set
            {
                _useHttps = value;
                MainWindow.mainWindow.Settings.UseHttps = value;
                SettingsHelper.Save(MainWindow.mainWindow.Settings);
                OnPropertyChanged(nameof(useHttps));
            }
        }

        public string AccountId
        {
            get => _accountId;

            set
            {
                _accountId = value;
                OnPropertyChanged(nameof(AccountId));
            }
        }

        public string ServerPath
        {
            get => _serverPath;

            set
            {
                _serverPath = value;
                OnPropertyChanged(nameof(ServerPath));
            }
        }

        public bool EnableMailbox
        {
            get => _enableMailbox;

            set
            {
                _enableMailbox = value;
                MainWindow.mainWindow.Settings.EnableMailbox = value;
                OnPropertyChanged(nameof(EnableMailbox));
            }
        }

        public bool EnableUDID
        {
            get => _enableUdid;

            set
            {
                _enableUdid = value;
                MainWindow.mainWindow.Settings.EnableUDID = value;
                SettingsHelper.Save(MainWindow.mainWindow.Settings);
                OnPropertyChanged(nameof(EnableUDID));
            }
        }

        #endregion

        #region --Properties

        /// <summary>
        /// False while an editor panel or a service change is in progress. The close methods and
        /// UpdateNixService set it back to true.
        /// </summary>
        public bool SettingsPanelEnable
        {
            get => _settingsPanelEnable;

            set
            {
                _settingsPanelEnable = value;
                OnPropertyChanged(nameof(SettingsPanelEnable));
            }
        }

        public bool Loading
        {
            get => _loading;

            set
            {
                _loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        public string MacAddress
        {
            get => _macAddress;

            set
            {
                _macAddress = value;
                OnPropertyChanged(nameof(MacAddress));
            }
        }

        public string DeviceId
        {
            get => _deviceId;

            set
            {
                _deviceId = value;
                OnPropertyChanged(nameof(DeviceId));
            }
        }

        /// <summary>
        /// Static, so the recorded ID is shared by every instance of this page and survives between
        /// openings.
        /// </summary>
        private static string _currentAccountId = string.Empty;

        public string AgentVersion => NixUtility.Settings.VersionClass.Version;

        #endregion

        #region --Start Threads--

        private void UpdateNixService()
        {
            // Runs on the worker thread. Failures are logged inside SetServiceRunning, so the page
            // is re-enabled and Loading cleared even when the service call fails.
            SystemHelper.SetServiceRunning(nixService);
            OnPropertyChanged(nameof(NixService));
            SettingsPanelEnable = true;
            Loading = false;
        }

        #endregion

        #region Fields
        private bool _nixService;
        private bool _useHttps;
        private bool _loading;
        private bool _settingsPanelEnable = true;
        private bool _enableMailbox;
        private bool _enableUdid;
        private string _serverPath = string.Empty;
        private string _accountId = string.Empty;
        private string _deviceId = string.Empty;
        private string _macAddress;
        #endregion
    }
}
