/*
 * Edits the account identifier in the settings shared through MainWindow.mainWindow. Save writes
 * the text box value into Settings.CustomerID and persists it, then hands off to the device panel;
 * Cancel only closes the device panel's panels and leaves the settings alone.
 */
using System.Windows;
using UIUtility.Controls;
using Utility.Settings;

namespace Client.Views
{
    public sealed partial class AccountSettingsEditor : UserControlBase
    {
        public AccountSettingsEditor()
        {
            InitializeComponent();
        }

        public string CurrentAccountID { get; set; }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Settings.CustomerID = accountIdTextBox.Text;
            SettingsHelper.Save(MainWindow.mainWindow.Settings);
            // Runs after CustomerID is assigned and saved, so whatever comparison the device panel
            // makes sees the newly entered account value.
            MainWindow.mainWindow.devicePanel.ClearDeviceIdIfCustomerChanged();
            MainWindow.mainWindow.devicePanel.CompleteAccountSetup();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.devicePanel.ClosePanels();
        }
    }
}
