using System.Windows;
using System.Windows.Controls;

/// <summary>
/// A small window showing a message.
/// </summary>
public sealed class MessageWindow : Window
{
    /// <summary>
    /// Create a new instance of MessageWindow class.
    /// </summary>
    /// <param name="message">string type. The message to show.</param>
    public MessageWindow(string message)
    {
        SizeToContent = SizeToContent.WidthAndHeight;
        ResizeMode = ResizeMode.NoResize;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(20) };
    }
}
