using System.Windows;
using UIUtility.Controls;

namespace Client.Views
{
    public sealed partial class NavigationPanel : UserControlBase
    {
        public NavigationPanel()
        {
            InitializeComponent();
        }

        private void ShowPermission_Click(object sender, RoutedEventArgs e)
        {
            // Made here, not in the XAML: its constructor reads MainWindow.mainWindow.Settings,
            // which is not set while MainWindow itself is being built.
            showAdmin.Children.Clear();
            showAdmin.Children.Add(new PermissionSelectionControl());
            grdPermission.Opacity = 0.5;
            grdPermission.IsEnabled = false;
            showAdmin.Visibility = Visibility.Visible;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.contentGrid.Visibility = Visibility.Collapsed;
        }
    }
}
