using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UIUtility.Controls;

namespace Client.Views
{
    /// <summary>
    /// Interaction logic for CredentialsPanel.xaml
    /// </summary>
    public sealed partial class CredentialsPanel : UserControl
    {
        private string serverPath;
        private string accountId;

        public CredentialsPanel()
        {
            InitializeComponent();
            this.IsVisibleChanged += (sender, e) =>
            {
                bool value = false;
                try
                {
                    if (bool.TryParse(e.NewValue.ToString(), out value))
                    {
                        string path = serverPathBox.Text;
                        if (!string.IsNullOrWhiteSpace(path))
                        {
                            if (!path.StartsWith("https://"))
                            {
                                path = string.Format("{0}{1}", "https://", path);
                            }
                            serverPathBox.Text = path;
                        }
                    }
                }
                catch (Exception)
                {
                }
            };
        }

        public event ExitEventHandler OnExit;

        /// <summary>
        /// Fills the boxes from the settings: the server path and the customer ID.
        /// </summary>
        public void LoadSettings()
        {
            serverPathBox.Text = MainWindow.mainWindow.Settings.ServerPath;
            accountIdBox.Text = MainWindow.mainWindow.Settings.CustomerID;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void ClearFields()
        {
            serverPathBox.Clear();
            accountIdBox.Clear();
        }

        /// <summary>
        /// Handles the Click event of the AddDevice control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void AddDevice_Click(object sender, RoutedEventArgs e)
        {
            serverPath = serverPathBox.Text;
            accountId = accountIdBox.Text;
            if (string.IsNullOrWhiteSpace(serverPath) || string.IsNullOrWhiteSpace(accountId))
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show((string.IsNullOrWhiteSpace(serverPath)) ? "AddDevice_MessageBoxURL" : "AddDevice_MessageBoxAccountID", "MessageBoxCaption", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    MessageRepository.QueueSendMessageJob(serverPath, accountId);
                    Toast.ShowToast((MainWindow.mainWindow.IsOnline) ? "SuccessfulSave" : "NoConnection");
                    Exit();
                }
                else if (result == System.Windows.Forms.DialogResult.No)
                {
                    result = System.Windows.Forms.DialogResult.Cancel;
                }
            }
            else
            {
                MessageRepository.QueueSendMessageJob(serverPath, accountId);
                Toast.ShowToast((MainWindow.mainWindow.IsOnline) ? "SuccessfulSave" : "NoConnection");
                Exit();
            }
        }

        /// <summary>
        /// Exits this instance.
        /// </summary>
        private void Exit()
        {
            if (OnExit != null)
            {
                OnExit(this, null);
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the Exit_Btn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Exit_Btn_MouseDown(object sender, RoutedEventArgs e)
        {
            Exit();
        }
    }
}
