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
        private RSPermissionModel selItem;
        private RelayCommand cmdCancel;

        private readonly List<RSPermissionModel> permissions = new List<RSPermissionModel>
        {
            new RSPermissionModel("Full access", RSPermission.FULL),
            new RSPermissionModel("View only", RSPermission.VIEW),
            new RSPermissionModel("Tracking only", RSPermission.DATA)
        };

        public PermissionSelectionControl()
        {
            InitializeComponent();
            SetPermissonTypes();
        }
        
        public RSPermissionModel SelectedItem
        {
            get => selItem;
            set
            {
                selItem = value;
                OnPropertyChanged("SelectedItem");

                SaveSel();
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

        private void SetPermissonTypes()
        {
            var nixSettings = MainWindow.mainWindow.Settings;

            if (nixSettings != null)
            {
                var nixSettingsP = Permissions.Where(x => x.RSPermission == nixSettings.RSPermission).FirstOrDefault();
                if (nixSettingsP != null)
                {
                    nixSettingsP.IsSelected = true;
                }
            }
        }

        private void SaveSel()
        {
            var mw = MainWindow.mainWindow;

            var ns = mw.Settings;

            if (SelectedItem != null && ns != null)
            {
                ns.RSPermission = SelectedItem.RSPermission;
                SettingsHelper.Save(ns);
                //refresh service permission
                Pipe.RefreshSettings();
            }

            ClosePermission();
        }

        private void ClosePermission()
        {
            var np = MainWindow.mainWindow.serverPanel;

            var grd = np.grdPermission;
            grd.Opacity = 1;
            grd.IsEnabled = true;

            np.showAdmin.Visibility = Visibility.Collapsed;
        }

        private void CancelPermission()
        {
            ClosePermission();
        }
    }
}
