/*
 * Implements IAgent with desktop-side responses: opening web links, adding mailbox messages,
 * showing toasts, taking new settings, reporting connection state, stopping the Nix service and
 * bringing the agent window forward. Calls that touch the window go through the static
 * MainWindow.mainWindow and skip their work when it is null. Message and settings updates are
 * queued on its dispatcher.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;
using Client.Views;
using UIUtility.Controls;
using Utility.Enums;
using Utility.Model;
using Utility.Settings;
using Utility.Common;
using SQLiteUtility;
using Utility.Interfaces;
using LoggerdotNET;

internal sealed class ClientAgent : IAgent
{
    public void OpenBrowser(string url)
    {
        try
        {
            // Only absolute http or https URLs are opened. Anything else is ignored without a log
            // entry, and launch errors are logged.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public void AddTextMessage(long id,string subject, string msg, string time, bool isRead)
    {
        var mainWindow = MainWindow.mainWindow;
        var mailboxView = MainWindow.mailboxView;
        try
        {
            if (mainWindow != null)
            {
                // The try covers only queuing the work. An exception inside the delegate surfaces
                // on the UI thread instead of reaching the catch below.
                mainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var message = new MessageItem();

                    message.Subject = subject;
                    message.Message = msg;
                    // Unread is 1 for an unread message and 0 for a read one. The new message is
                    // inserted at index 0, the top of the list.
                    message.Unread = isRead?0:1;
                    message.FontProp = isRead ? StringTable.Lookup(485014619) : StringTable.Lookup(485014950);
                    message.Time = time;
                    message.Id = id;

                    mainWindow.Messages.Insert(0, message);

                    if (mailboxView != null)
                    {
                        mailboxView.CheckRefreshButtonState();
                    }

                    MessageRepository.RefreshUnreadCount();

                    
                }));
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    public void NotifyUser(NotificationType notification, string message = "")
    {
        switch(notification)
        {
            case NotificationType.KeyboardLockTried:
                {
                    Toast.ShowToast(StringTable.Lookup(485014606));
                    break;
                }
            case NotificationType.SHOW_TOAST:
                {
                    Toast.ShowToast(message);
                    break;
                }
        }
    }

    public void Ping()
    {
        
    }

    public void RefreshSettings(NixSettings nixSettings)
    {
        var mainwindow = MainWindow.mainWindow;
        if (mainwindow != null)
        {
            // Settings are replaced at once on the calling thread. Only applying them is queued on
            // the UI thread, and the returned task is not awaited.
            mainwindow.Settings = nixSettings;

            mainwindow.Dispatcher.BeginInvoke(new Action(() =>
            {

                mainwindow.ApplySettingsAsync();
            }));
        }
    }

    public void SetDeviceStatus(bool online, bool longpollStarted)
    {
        var mw = MainWindow.mainWindow;
        if (mw != null)
        {
            mw.SetConnectionStatus(online, longpollStarted);
        }


    }

    public void StopService()
    {
        var mw = MainWindow.mainWindow;
        if (mw != null && mw.devicePanel != null)
        {
            // Goes through the page's NixService setter, which saves EnableNix as false and stops
            // the service on a worker thread.
            mw.devicePanel.NixService = false;
        }
    }

    public void ShowNixAgent()
    {
        // Looks the window up by its exact title, and nothing happens when no such window exists.
        IntPtr handle = Win32.FindWindow(null, "Nix Agent");
        if (handle != IntPtr.Zero)
        {
            Win32.SwitchToThisWindow(handle, true);
        }
    }
}
