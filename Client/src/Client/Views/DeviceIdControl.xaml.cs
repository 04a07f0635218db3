/*
 * Holds a device ID for display and lets the user clear the ID kept in the shared MainWindow
 * settings. Setting currentDeviceId raises a change notification so bound elements refresh. The
 * reset and close buttons both close the panel through devicePanel.
 */
using System.Windows;
using UIUtility.Controls;

namespace Client.Views
{
    public sealed partial class DeviceIdControl : UserControlBase
    {
        private string deviceId = string.Empty;

        public DeviceIdControl()
        {
            InitializeComponent();
        }

        public string currentDeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
                OnPropertyChanged(StringTable.Lookup(485014282));
            }
        }

        private void ResetDeviceId_Click(object sender, RoutedEventArgs e)
        {
            // Only the in-memory settings object changes here; this handler does not save the
            // settings.
            MainWindow.mainWindow.Settings.DeviceID = string.Empty;
            MainWindow.mainWindow.devicePanel.CloseDeviceIdPanel();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.devicePanel.CloseDeviceIdPanel();
        }
    }
}
