/*
 * Shows text in a borderless window centred on the screen for three seconds. The window and its
 * timer are built inside BeginInvoke on the application dispatcher, so they belong to the UI
 * thread whatever thread calls ShowToast, and the caller does not wait.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace UIUtility.Controls
{
    /// <summary>
    /// A small topmost message window that closes itself after a few seconds; callable from any thread.
    /// </summary>
    public static class Toast
    {
        public static void ShowToast(string message)
        {
            var app = Application.Current;
            // Without a WPF Application object, such as in a console or service process, the call
            // does nothing.
            if (app == null)
                return;

            app.Dispatcher.BeginInvoke(new Action(() =>
            {
                var window = new Window
                {
                    Content = new TextBlock { Text = message, Margin = new Thickness(12) },
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    Topmost = true
                };
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (s, e) =>
                {
                    // Stopping first keeps the timer from ticking again on a window that is
                    // already closed.
                    timer.Stop();
                    window.Close();
                };
                window.Show();
                timer.Start();
            }));
        }
    }
}
