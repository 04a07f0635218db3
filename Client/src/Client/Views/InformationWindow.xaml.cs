/*
 * A window that turns the system Information icon into a WPF image and shows it in IconImage.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Client.Views
{
    public sealed partial class InformationWindow : Window
    {
        public InformationWindow()
        {
            InitializeComponent();
            // Int32Rect.Empty takes the whole icon rather than a cropped part of it.
            BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            IconImage.Source = icon;
        }
    }
}
