/*
 * Gates the settings panel behind the administrator password stored in Settings.Password. Verify
 * compares the entered password against that stored value with MD5.VerifyString; on a match it
 * hides the login panel and opens the settings panel through SaveAndApplySettings, otherwise it
 * hides the panel and reports an error. Cancel just hides the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UIUtility.Controls;
using Utility.Common;
using Utility.Settings;


namespace Client.Views
{
    /// <summary>
    /// LoginControl.xaml 的交互逻辑
    /// </summary>
    public sealed partial class LoginControl : UserControlBase
    {
        public LoginControl()
        {
            InitializeComponent();
        }

        private void Verify_Click(object sender, RoutedEventArgs e)
        {
            var mw = MainWindow.mainWindow;

            // An empty password does nothing, and the login panel stays open.
            if(!string.IsNullOrEmpty(PasswordInput.Password))
            {
                //check admin password
                if (MD5.VerifyString(PasswordInput.Password, mw.Settings.Password))
                {
                    mw.HideLoginPanel();

                    mw.SaveAndApplySettings();

                    // The typed password is cleared on every outcome so it isn't still there the
                    // next time the panel is shown.
                    ClearPwd();
                }
                else
                {
                    mw.HideLoginPanel();
                    ClearPwd();
                    // The login panel is already hidden, so retrying means opening settings again,
                    // which calls ShowLoginPanel.
                    MessageBox.Show(Utility.AgentUIMsg.PasswordIncorrect,AppConst.MsgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            var mw = MainWindow.mainWindow;

            mw.HideLoginPanel();

            ClearPwd();
        }

        private void ClearPwd()
        {
            PasswordInput.Password = string.Empty;
        }
    }
}
