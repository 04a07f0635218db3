/*
 * Main window of the client, and the hub that the other views reach through the static mainWindow
 * property. At startup it loads the shared NixSettings, shows the device name, loads the inbox
 * from SQLite and starts a two-minute timer that re-queries the device connection status over
 * Pipe. It copies settings into devicePanel for the settings view, gating that view behind the
 * login panel when a password is set, and saves the settings on close. It also keeps the message
 * list for the single MailboxView window: selection, read state, counts and deletion, each
 * mirrored to MessageRepository.
 */
using LoggerdotNET;
using SQLiteUtility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UIUtility.Controls;
using Utility.Common;
using Utility.Enums;
using Utility.Interfaces;
using Utility.IPC;
using Utility.Settings;

namespace Client.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : WindowBase
    {
        /// <summary>
        /// Shared settings object that the other views read and replace; Startup loads it, and it
        /// is saved again whenever the window closes.
        /// </summary>
        public NixSettings Settings;
        /// <summary>
        /// Set in the constructor and returned by mainWindow; the other views reach this window
        /// only through it.
        /// </summary>
        private static MainWindow p_Window;
        /// <summary>
        /// Null whenever no mailbox window is open; OpenMailboxView creates one and MailboxClosing
        /// resets it to null.
        /// </summary>
        private static MailboxView p_MailboxView;
        /// <summary>
        /// Scratch flag for UpdateSelectionView, which resets it to false at the end of every call
        /// that found a selection.
        /// </summary>
        private static bool hasSelection;
        /// <summary>
        /// Static and created only while null, so a second MainWindow instance doesn't start a
        /// second timer.
        /// </summary>
        private static Timer StatusUpdateTimer = null;

        #region Private Variables

        /// <summary>
        /// Determines if the app is online or offline
        /// </summary>
        private bool isOnline = false;

        private Thickness p_MailViewMargin;
        private MessageItem selectedMessage = new MessageItem();
        private ObservableCollection<MessageItem> messages = new ObservableCollection<MessageItem>();
        private bool isMailboxEnabled = true;
        private string dateTime = string.Empty;
        private string subject = string.Empty;
        private string message = string.Empty;

        #endregion Private Variables

        public MainWindow()
        {
            InitializeComponent();
            // Assigned before Startup, so mainWindow already returns this instance while the
            // startup steps run.
            p_Window = this;
            Startup();
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the online status.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline
        {
            get { return isOnline; }
            set { this.isOnline = value; }
        }

        /// <summary>
        /// Gets a value indicating whether [nix service running].
        /// </summary>
        /// <value><c>true</c> if [nix service running]; otherwise, <c>false</c>.</value>
        public static bool NixServiceRunning
        {
            get
            {
                // Scans every installed service for a case-insensitive name match; if the service
                // isn't installed, the result is false rather than an exception.
                ServiceController serviceController = ServiceController.GetServices().Where((service) => { return service.ServiceName.Equals(AppConst.NixService, StringComparison.InvariantCultureIgnoreCase); }).FirstOrDefault();
                bool retVal = false;
                if (serviceController != null)
                    retVal = serviceController.Status == ServiceControllerStatus.Running;
                return retVal;
            }
        }

        /// <summary>
        /// Gets the main window.
        /// </summary>
        /// <value>The main window.</value>
        public static MainWindow mainWindow
        {
            get { return p_Window; }
        }

        /// <summary>
        /// Gets or sets the open mailbox view.
        /// </summary>
        public static MailboxView mailboxView
        {
            get { return p_MailboxView; }
            set { p_MailboxView = value; }
        }

        // Default margin in mailbox view is 0
        public Thickness MailViewMargin
        {
            get { return p_MailViewMargin; }
            set
            {
                p_MailViewMargin = value;
                OnPropertyChanged("MailViewMargin");
            }
        }

        public MessageItem SelectedMessage
        {
            get { return selectedMessage; }
            set
            {
                // A null assignment is ignored, so the current message stays selected.
                if (value != null)
                {
                    selectedMessage = value;
                    // Opening an unread message (Unread 1) marks it read in memory and in the
                    // repository; FontProp then becomes "Bold", the same value GetSQLiteData gives
                    // rows whose unread column is 0.
                    if (selectedMessage.Unread == 1)
                    {
                        selectedMessage.Unread = 0;
                        selectedMessage.FontProp = "Bold";
                        MessageRepository.UpdateMessageStatus(selectedMessage.Id, selectedMessage.Unread);
                    }
                    Message = selectedMessage.MessageProp;
                    Subject = selectedMessage.SubjectProp;
                    Date_Time = selectedMessage.Time;
                    // The setter calls into mailboxView, so it expects the mailbox window to be
                    // open; DeleteSelectedMessages also runs this setter.
                    mailboxView.ShowSelectedMessage();
                    OnPropertyChanged(nameof(SelectedMessage));
                }
            }
        }

        public ObservableCollection<MessageItem> Messages
        {
            get { return messages; }
            set
            {
                messages = value;
                OnPropertyChanged(nameof(Messages));
            }
        }

        public bool mailboxEnable
        {
            get { return isMailboxEnabled; }
            set
            {
                isMailboxEnabled = value;
                OnPropertyChanged(nameof(mailboxEnable));
            }
        }

        public string Date_Time
        {
            get { return dateTime; }
            set
            {
                dateTime = value;
                OnPropertyChanged(nameof(Date_Time));
            }
        }

        public string Subject
        {
            get { return subject; }
            set
            {
                subject = value;
                OnPropertyChanged(nameof(Subject));
            }
        }

        public string ProductVersion
        {
            get { return NixUtility.Settings.VersionClass.Version; }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Startup()
        {
            // Settings must be loaded first, because ShowDeviceName and LoadMailbox read Settings.
            Settings = SettingsHelper.Load();
            ShowDeviceName();
            LoadMailbox();
            DeleteDebugSettingFile();
            InitializeStatusUpdateTimer();
        }

        private void InitializeStatusUpdateTimer()
        {
            if (StatusUpdateTimer == null)
                StatusUpdateTimer = new Timer(new TimerCallback(RefreshDeviceStatus), null, 0, 120000);
        }

        private void DeleteDebugSettingFile()
        {
            string file = "vemanix.txt";
            string startupPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            string filePath = Path.Combine(startupPath, file);
            // Failures to delete the file are logged and do not stop startup.
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void LoadMailbox()
        {
            // Runs before LoadMessages, so the button's visibility follows Settings.EnableMailbox
            // even when the inbox is empty.
            UpdateMailboxButton();
            LoadMessages();
            MessageRepository.RefreshUnreadCount();
        }

        /// <summary>
        /// Updates the displayed selection.
        /// </summary>
        public void UpdateSelectionView()
        {
            foreach (MessageItem msg in Messages)
            {
                // Stops at the first checked message; NumSelected then does its own full count, so
                // 3 checked messages show "3 selected".
                if (msg.isSelected)
                {
                    mailboxView.MailboxNumSelected.Content = NumSelected() + " selected";
                    mailboxView.MailboxSelectLayout.Visibility = Visibility.Visible;
                    hasSelection = true;
                    break;
                }
            }
            if (!hasSelection)
            {
                mailboxView.MailboxSelectLayout.Visibility = Visibility.Collapsed;
                // No selection: the selection bar is collapsed and the list gets no bottom margin.
                MailViewMargin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                hasSelection = false;
                // The 50-unit bottom margin goes with the visible selection bar.
                MailViewMargin = new Thickness(0, 0, 0, 50);
            }
        }

        private int NumSelected()
        {
            int counter = 0;
            foreach (MessageItem mail in Messages)
            {
                if (mail.isSelected)
                    counter++;
            }
            return counter;
        }

        /// <summary>
        /// Refreshes the status image on the UI thread.
        /// </summary>
        /// <param name="online">if set to <c>true</c> [online].</param>
        /// <param name="offline">if set to <c>true</c> [offline].</param>
        public void SetConnectionStatus(bool online, bool offline)
        {
            // Posted to the dispatcher, so this can be called from the timer and the status
            // threads as well as the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsOnline = online;
                // online takes precedence; with both flags false the third branch shows the third
                // state, which is also what UpdateServiceStatus shows before its query returns.
                if (online)
                {
                    this.statusText.Text = "Online";

                    this.statusText.Foreground = System.Windows.Media.Brushes.Green;
                    BitmapImage bmp = new BitmapImage(new Uri("pack://application:,,,/images/onlineArrow.png"));
                    statusIcon.Source = bmp;
                }
                else if (offline)
                {
                    this.statusText.Text = "Offline";

                    this.statusText.Foreground = System.Windows.Media.Brushes.Red;
                    BitmapImage bmp = new BitmapImage(new Uri(@"pack://application:,,,/images/Red_arrow.png", UriKind.RelativeOrAbsolute));
                    statusIcon.Source = bmp;
                }
                else
                {
                    this.statusText.Text = "Badgateway";
                    this.statusText.Foreground = System.Windows.Media.Brushes.Red;
                    BitmapImage bmp = new BitmapImage(new Uri(@"pack://application:,,,/images/Red_arrow.png", UriKind.RelativeOrAbsolute));
                    statusIcon.Source = bmp;
                }
            }));
        }


        public void UpdateMailboxButton()
        {
            if (Settings.EnableMailbox
               )
            {
                mailboxButton.Visibility = Visibility.Visible;
                
            }
            else
            {
                mailboxButton.Visibility = Visibility.Collapsed;
                
            }
        }

        public void ShowDeviceName()
        {
            deviceNameText.Text = Settings.DeviceName;
            UpdateServiceStatus();
        }

        private void UpdateServiceStatus()
        {
            // Shows the neither-online-nor-offline state at once; the background thread then
            // replaces it when Pipe reports a status.
            SetConnectionStatus(false, false);
            new Thread(() =>
            {
                // The blocking status query runs on a new thread and each result is sent back
                // through SetConnectionStatus; a status not listed in the switch leaves the
                // initial state in place.
                ConnectionStatus status = Pipe.GetDeviceStatus();
                switch (status)
                {
                    case ConnectionStatus.ONLINE:
                        {
                            SetConnectionStatus(true, false);
                            break;
                        }
                    case ConnectionStatus.OFFLINE:
                        {
                            SetConnectionStatus(false, true);
                            break;
                        }
                    case ConnectionStatus.STOPPED:
                        {
                            SetConnectionStatus(false, false);
                            break;
                        }
                }
            }).Start();
        }

        /// <summary>
        /// Updates the device name for the view and the settings page
        /// </summary>
        public void RefreshDeviceInfo()
        {
            deviceNameText.Text = Settings.DeviceName;
            devicePanel.DeviceName = Settings.DeviceName;
        }

        /// <summary>
        /// Updates the displayed Server Path
        /// </summary>
        public void SetServerPath()
        {
            // Like the other Saved* helpers below, this only copies one Settings field into
            // devicePanel; nothing is saved.
            devicePanel.ServerPath = Settings.ServerPath;
        }

        /// <summary>
        /// Shows the saved device identifier.
        /// </summary>
        private void SavedDeviceID()
        {
            devicePanel.DeviceId = Settings.DeviceID;
        }

        /// <summary>
        /// Shows the saved account identifier.
        /// </summary>
        private void SavedAccountID()
        {
            devicePanel.AccountId = Settings.CustomerID;
        }

        /// <summary>
        /// Shows the saved settings, on the UI thread.
        /// </summary>
        public void ApplySettingsAsync()
        {
            // Dispatched so background threads such as ImportExportPage's force update can refresh
            // the panel.
            this.Dispatcher.BeginInvoke(new Action(() => { UpdateFromSettingsObj(); }));
        }

        private void SavedIsUsingUDID()
        {
            devicePanel.EnableUDID = Settings.EnableUDID;
        }

        private void SavedIsUsingMailbox()
        {
            devicePanel.EnableMailbox = Settings.EnableMailbox;
        }

        private void SavedUseHttps()
        {
            devicePanel.useHttps = Settings.UseHttps;
        }

        /// <summary>
        /// Shows the state of the service.
        /// </summary>
        public void ShowServiceState()
        {
            UpdateMailboxButton();
            // With the service flag off, the status is forced to the non-online state right away
            // instead of waiting for the timer.
            if (!devicePanel.NixService)
            {
                SetConnectionStatus(false, false);
            }
            settingsPanel.Visibility = Visibility.Collapsed;
        }

        private void DisplaySettings(object sender, RoutedEventArgs e)
        {
            if (Settings != null)
            {
                // A non-empty stored password sends the user through LoginControl, whose Verify
                // calls SaveAndApplySettings after a match.
                if (!string.IsNullOrEmpty(Settings.Password))
                {
                    ShowLoginPanel();
                    return;
                }
            }
            SaveAndApplySettings();
        }

        /// <summary>
        /// Shows the login panel.
        /// </summary>
        public void ShowLoginPanel()
        {
            loginGrid.Visibility = Visibility.Visible;
            // Focus is set at Render priority, after the now-visible grid has been laid out, so
            // the password box can take keyboard focus.
            this.Dispatcher.BeginInvoke(new Action(() => { Keyboard.Focus(passwordPanel.PasswordInput); }), System.Windows.Threading.DispatcherPriority.Render);
        }

        public void HideLoginPanel()
        {
            loginGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the settings panel filled from the settings.
        /// </summary>
        public void SaveAndApplySettings()
        {
            settingsPanel.Visibility = Visibility.Visible;
            devicePanel.DeviceName = Settings.DeviceName;
            devicePanel.DeviceId = Settings.DeviceID;
            devicePanel.ServerPath = Settings.ServerPath;
            devicePanel.AccountId = Settings.CustomerID;
            devicePanel.useHttps = Settings.UseHttps;
            devicePanel.EnableMailbox = Settings.EnableMailbox;
            devicePanel.EnableUDID = Settings.EnableUDID;
            // Read from the live service state, not from Settings.
            devicePanel.nixService = NixServiceRunning;
            // The settings are saved each time the panel is opened, even if nothing was changed.
            SettingsHelper.Save(Settings);
        }

        private void OpenMailboxView(object sender, RoutedEventArgs e)
        {
            // Only one mailbox window exists at a time; a second request brings the open one to
            // the front.
            if (mailboxView == null)
            {
                mailboxView = new MailboxView();
                mailboxView.Closing += new CancelEventHandler(MailboxClosing);
                mailboxView.Show();
            }
            else
            {
                Win32.SwitchToThisWindow(new WindowInteropHelper(mailboxView).Handle, true);
            }
        }

        private void MailboxClosing(object sender, CancelEventArgs e)
        {
            MessageRepository.RefreshUnreadCount();
            ClearSelection();
            // Clearing the static reference lets the next OpenMailboxView create a new window.
            mailboxView = null;
        }

        public void DeleteSelectedMessages()
        {
            // Checked messages go first; with none checked, the open message is used, but only if
            // it is still in the list.
            List<MessageItem> deleteMessages = Messages.Where((t) => { return t.isSelected; }).ToList();
            if (deleteMessages.Count == 0 && SelectedMessage != null && Messages.Contains(SelectedMessage))
                deleteMessages.Add(SelectedMessage);
            // When every message is to be deleted, null is passed, and both the repository and
            // RemoveMessageList treat null as the whole inbox. For example, 5 of 5 checked goes to
            // the null path and 2 of 5 passes the two items.
            if (deleteMessages.Count == Messages.Count)
                DeleteMessageSession(null);
            else
                DeleteMessageSession(deleteMessages);
            // Assigning a blank item runs the setter, which clears the displayed message, subject
            // and date through mailboxView.
            SelectedMessage = new MessageItem();
        }

        private void DeleteMessageSession(List<MessageItem> msgs)
        {
            // The repository is updated before the in-memory list, with the same argument, null
            // meaning all.
            MessageRepository.DeleteMessages(msgs);
            RemoveMessageList(msgs);
        }

        private void RemoveMessageList(List<MessageItem> msgs)
        {
            if (msgs == null)
            {
                Messages.Clear();
            }
            else
            {
                foreach (MessageItem msg in msgs)
                    Messages.Remove(msg);
            }
        }

        /// <summary>
        /// Resets the selected.
        /// </summary>
        public void ClearSelection()
        {
            foreach (MessageItem msg in Messages)
            {
                if (msg.isSelected)
                    msg.isSelected = false;
            }
        }

        /// <summary>
        /// Handles the Closing event of the MainWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                SettingsHelper.Save(Settings);
                // Shutdown follows the save, and a failure in either is only logged.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Gets the messages.
        /// </summary>
        public void LoadMessages()
        {
            // GetSQLiteData runs as the row callback and appends to Messages without clearing it
            // first.
            DBUtility.ExecuteQuery("SELECT * FROM [INBOX];", null, null, GetSQLiteData);
        }

        /// <summary>
        /// Gets the SQL lite data.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private object GetSQLiteData(SQLiteDataReader reader)
        {
            if (reader != null)
            {
                while (reader.Read())
                {
                    // Columns are read by position: 0 id, 1 date, 2 subject, 3 body, 4 unread
                    // flag, so the INBOX column order has to match.
                    long id = Convert.ToInt32(reader.GetValue(0).ToString());
                    String date = reader.GetValue(1).ToString();
                    String Subject = reader.GetValue(2).ToString();
                    String Message = reader.GetValue(3).ToString();
                    int unread = Convert.ToInt32(reader.GetValue(4).ToString());
                    MessageItem item = new MessageItem(id, Subject, Message, date, unread);
                    // Rows with unread 0 get "Bold" and every other value gets "Light".
                    if (unread == 0)
                        item.FontProp = "Bold";
                    else
                        item.FontProp = "Light";
                    Messages.Add(item);
                }
                reader.Close();
            }
            // The callback's return value is always null; its only result is what it adds to
            // Messages.
            return null;
        }

        private void RefreshDeviceStatus(object state)
        {
            // Timer callback; the state argument is not used.
            UpdateServiceStatus();
        }

        private void UpdateFromSettingsObj()
        {
            // Copies every displayed settings field into devicePanel; only the settings panel
            // itself stays as it is.
            RefreshDeviceInfo();
            SavedDeviceID();
            SavedAccountID();
            SetServerPath();
            SavedIsUsingMailbox();
            SavedUseHttps();
            SavedIsUsingUDID();
        }

        #endregion Public Methods
    }
}
