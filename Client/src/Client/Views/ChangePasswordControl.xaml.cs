/*
 * Lets the user change the password kept in the shared MainWindow settings. Save checks the typed
 * current password against the stored value with MD5.VerifyString and requires the new and confirm
 * entries to match. It then stores either an empty string or MD5.HashString of the new password,
 * saves the settings and hides the panel through devicePanel. Any failed check shows an error and
 * leaves the panel open. All three boxes are cleared after every Save attempt.
 */
using System;
using System.Windows;
using UIUtility.Controls;
using Utility.Common;
using Utility.Settings;

namespace Client.Views
{
    public sealed partial class ChangePasswordControl : UserControlBase
    {
        public ChangePasswordControl()
        {
            InitializeComponent();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (MD5.VerifyString(CurrentPasswordBox.Password, MainWindow.mainWindow.Settings.Password))
            {
                if (NewPasswordBox.Password.Equals(ConfirmPasswordBox.Password))
                {
                    // A blank new password is stored as an empty string rather than a hash, so
                    // leaving both new boxes empty removes the password.
                    if (string.IsNullOrEmpty(NewPasswordBox.Password))
                    {
                        MainWindow.mainWindow.Settings.Password = string.Empty;
                    }
                    else
                    {
                        MainWindow.mainWindow.Settings.Password = MD5.HashString(NewPasswordBox.Password);
                    }

                    // The settings are saved before the panel is hidden, so the new value is
                    // stored before the success message appears.
                    SettingsHelper.Save(MainWindow.mainWindow.Settings);
                    MessageBox.Show(StringTable.Lookup(485013714), StringTable.Lookup(485013736), MessageBoxButton.OK, MessageBoxImage.Information);
                    MainWindow.mainWindow.devicePanel.HideChangePasswordPanel();
                }
                else
                {
                    MessageBox.Show(StringTable.Lookup(485013654), AppConst.MsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show(StringTable.Lookup(485013691), AppConst.MsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Runs on both the success and the error paths, so no typed password stays in the
            // boxes after any attempt.
            ClearFields();
        }

        public void ClearFields()
        {
            CurrentPasswordBox.Password = string.Empty;
            NewPasswordBox.Password = string.Empty;
            ConfirmPasswordBox.Password = string.Empty;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.devicePanel.HideChangePasswordPanel();
        }
    }
}
