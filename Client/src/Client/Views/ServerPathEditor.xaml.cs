/*
 * Edits the server path in a text box. Save writes it to the shared settings and saves them, and
 * both buttons then close the panel through devicePanel.CloseServerPanel, which reloads the
 * displayed path from the settings.
 */
using System.Windows;
using UIUtility.Controls;
using Utility.Settings;

namespace Client.Views
{
    public sealed partial class ServerPathEditor : UserControlBase
    {
        public ServerPathEditor()
        {
            InitializeComponent();
        }

        public string currentServerPath
        {
            get { return serverPathTextBox.Text; }
            set { serverPathTextBox.Text = value; }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.Settings.ServerPath = serverPathTextBox.Text;
            SettingsHelper.Save(MainWindow.mainWindow.Settings);
            MainWindow.mainWindow.devicePanel.CloseServerPanel();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.devicePanel.CloseServerPanel();
        }
    }
}
