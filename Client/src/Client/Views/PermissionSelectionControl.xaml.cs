/*
 * Offers three permission choices and writes the chosen one to the shared settings. The
 * constructor marks the entry that matches the saved RSPermission as selected. Assigning
 * SelectedItem saves the new permission, sends a pipe refresh and closes the control, while Cancel
 * only closes it. Closing restores the navigation panel's permission grid and collapses its
 * showAdmin host.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using UIUtility;
using UIUtility.Controls;
using Utility.Common;
using Utility.Enums;
using Utility.IPC;
using Utility.Model;
using Utility.Settings;


namespace Client.Views
{
    /// <summary>
    /// PermissionSelectionControl.xaml 的交互逻辑
    /// </summary>
    public sealed partial class PermissionSelectionControl : UserControlBase
    {
        private RSPermissionModel selectedItem;
        private RelayCommand cmdCancel;

        /// <summary>
        /// The list order is the display order. A saved RSPermission that is not in this list
        /// leaves every entry unselected.
        /// </summary>
        private readonly List<RSPermissionModel> permissions = new List<RSPermissionModel>
        {
            new RSPermissionModel("Full access", RSPermission.FULL),
            new RSPermissionModel("View only", RSPermission.VIEW),
            new RSPermissionModel("Tracking only", RSPermission.DATA)
        };

        public PermissionSelectionControl()
        {
            InitializeComponent();
            SetPermissionTypes();
        }
        
        public RSPermissionModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");

                // Every assignment, including null, ends in ClosePermission. A null selection or
                // missing settings skips the save but still dismisses the control.
                SaveSelection();
            }
        }

        public List<RSPermissionModel> Permissions => permissions;

        public ICommand Cancel
        {
            get
            {
                if (cmdCancel == null)
                    cmdCancel = new RelayCommand(x => CancelPermission());

                return cmdCancel;
            }
        }

        private void SetPermissionTypes()
        {
            var nixSettings = MainWindow.mainWindow.Settings;

            if (nixSettings != null)
            {
                // Only the first entry with a matching RSPermission is marked, and nothing changes
                // when no settings are loaded.
                var currentPermission = Permissions.Where(x => x.RSPermission == nixSettings.RSPermission).FirstOrDefault();
                if (currentPermission != null)
                {
                    currentPermission.IsSelected = true;
                }
            }
        }

        private void SaveSelection()
        {
            var mw = MainWindow.mainWindow;

            var settings = mw.Settings;

            if (SelectedItem != null && settings != null)
            {
                settings.RSPermission = SelectedItem.RSPermission;
                SettingsHelper.Save(settings);
                //refresh service permission
                Pipe.RefreshSettings();
            }

            ClosePermission();
        }

        private void ClosePermission()
        {
            // Undoes what NavigationPanel.ShowPermission_Click set: full opacity, an enabled grid
            // and a hidden host.
            var navigationPanel = MainWindow.mainWindow.navigationPanel;

            var permissionGrid = navigationPanel.grdPermission;
            permissionGrid.Opacity = 1;
            permissionGrid.IsEnabled = true;

            navigationPanel.showAdmin.Visibility = Visibility.Collapsed;
        }

        private void CancelPermission()
        {
            ClosePermission();
        }
    }
}
