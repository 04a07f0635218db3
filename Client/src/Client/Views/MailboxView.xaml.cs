/*
 * Backs the mailbox window. MessageItem refreshes MainWindow's selection view whenever its
 * selection flag is set. MessageRepository updates and deletes message rows, queues replies as
 * jobs and recomputes the unread count on the mailbox button. MailboxView binds to MainWindow and
 * forwards delete and reply clicks to it. A reply is handed to Pipe.AddJob, and when that returns
 * false the job is written to the local job table instead.
 */
using LoggerdotNET;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLiteUtility;
using UIUtility.Models;
using System.Windows.Threading;
using System.Windows;
using Utility.Common;
using Utility.Enums;
using Utility.IPC;
using Utility.Model;
using Client.Views;

public sealed class MessageItem : MessageFormatModel
{
    private bool isSelectedBool;

    public MessageItem(long id,string subject, string message, string time, int unread) : base(id, subject, message, time, unread)
    {
    }
    public MessageItem()
    {
    }

    public override bool isSelected
    {

        get
        {
            return isSelectedBool;
        }
        set
        {
            // The field is stored first so UpdateSelectionView sees the new value; this runs on
            // every set, even when the value has not changed.
            isSelectedBool = value;

            MainWindow.mainWindow.UpdateSelectionView();
            OnPropertyChanged("isSelected");
        }
    }

    
}

public sealed class MessageRepository
{
    /// <summary>
    /// Unread and id are passed as strings, paired by position with the "Unread" and "Id"
    /// parameters; any database error is logged, not thrown.
    /// </summary>
    public static void UpdateMessageStatus(long id,int unread)
    {
        try
        {
            DBUtility.ExecuteQueryForUpdate(SQLStatement.UpdateMessageReadState, new string[]
                {
                    "Unread",
                    "Id"
                }, new string[]
                {
                    unread.ToString(),
                    id.ToString()
                });
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public static void DeleteMessages(List<MessageItem> items)
    {
        try
        {
            // A null list means every message is deleted, not none.
            if (items == null)
            {
                DBUtility.ExecuteQueryForUpdate(SQLStatement.DeleteAllMessages);
            }
            else
            {
                // Ids are joined with commas, for example items with ids 3 and 7 give "3,7", which
                // is formatted into the DeleteMessagesById statement.
                IEnumerable<string> ids = items.Select(x => string.Format("{0}", x.Id));
                string strIds = string.Join(",", ids.ToArray());

                DBUtility.ExecuteQueryForUpdate(string.Format(SQLStatement.DeleteMessagesById, strIds));
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Nothing is queued if the settings are missing, the device ID or name is blank, or the built
    /// payload is blank.
    /// </summary>
    public static void QueueSendMessageJob(string subject, string reply)
    {
        var nixSettings = MainWindow.mainWindow.Settings;
        if (nixSettings != null)
        {
            var deviceId = nixSettings.DeviceID;
            var deviceName = nixSettings.DeviceName;
            if (!string.IsNullOrWhiteSpace(deviceId) && !string.IsNullOrWhiteSpace(deviceName))
            {

                var payload = Utility.Payload.PayloadHelper.GetSendMessageXml(reply, subject,deviceId,deviceName);

                if (!string.IsNullOrWhiteSpace(payload))
                {
                    //log job 
                    var job = new JobInfo();
                    job.jobXml = payload;
                    job.jobType = JobType.Sending;
                    job.jobStatus = JobStatus.SCHEDULED;
                    job.jobName = JobName.NIXMESSAGE;

                    //send job to service
                    var isOk = Pipe.AddJob(job);
                    // When the pipe does not accept the job, it is stored through InsertJob with
                    // the same fields, so the request is still recorded locally.
                    if (!isOk)
                    {
                        // Column names pair by position with the values on the next line, so both
                        // arrays must keep the same order and length.
                        var cols = new[] { "jobName", "jobType", "jobXml", "jobStatus", "jobId", StringTable.Lookup(485015317) };

                        var vals = new[] { job.jobName.ToString(), job.jobType.ToString(), job.jobXml, job.jobStatus.ToString(), job.jobId, StringTable.Lookup(485015307) };
                        DBUtility.ExecuteQueryForUpdate(SQLStatement.InsertJob, cols, vals);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// 检查未读消息数
    /// </summary>
    public static void RefreshUnreadCount()
    {
        try
        {
            int unReadMsgCount = 0;
            // Dispatcher.Invoke runs the count and the button update on the UI thread and blocks
            // the caller until they finish, so Messages and the button are only touched on that
            // thread.
            MainWindow.mainWindow.Dispatcher.Invoke(new Action(() =>
            {
                foreach (MessageItem item in MainWindow.mainWindow.Messages)
                {
                    // Only an Unread value of exactly 1 counts as unread.
                    if (item.Unread == 1)
                    {
                        unReadMsgCount++;
                    }
                }

                if (unReadMsgCount > 0)
                {
                    // For example, two unread items give "You have 2 unread message[s]"; zero
                    // falls back to the reload text.
                    MainWindow.mainWindow.mailboxButton.Content = $"You have {unReadMsgCount} unread message[s]";
                }
                else
                {
                    MainWindow.mainWindow.mailboxButton.Content = "Reload Messages";
                }
            }));
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
}

namespace Client.Views
{
    /// <summary>
    /// The mailbox window; it shows MainWindow's Messages and SelectedMessage.
    /// </summary>
    public sealed partial class MailboxView : Window
    {
        public MailboxView()
        {
            InitializeComponent();
            // All bindings in this window resolve against MainWindow rather than against the view
            // itself.
            DataContext = MainWindow.mainWindow;
        }

        public void ShowSelectedMessage()
        {
            messagePanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Brings the selection count and the delete bar in step with the list when it changes.
        /// </summary>
        public void CheckRefreshButtonState()
        {
            MainWindow.mainWindow.UpdateSelectionView();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.DeleteSelectedMessages();
            // Runs after the delete so the selection view reflects the items that were removed.
            CheckRefreshButtonState();
        }

        private void Reply_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only reply is ignored and the text stays in the box; a sent
            // reply uses MainWindow's current Subject, and the box is then cleared.
            if (!string.IsNullOrWhiteSpace(replyTextBox.Text))
            {
                MessageRepository.QueueSendMessageJob(MainWindow.mainWindow.Subject, replyTextBox.Text);
                replyTextBox.Clear();
            }
        }
    }
}
