/*
 * Handles the two buttons of a dialog shown over the import/export page, which both handlers reach
 * through the static main window: OK hides that page's overlay and starts its background load, and
 * Cancel only hides the overlay.
 */
using System.Windows;
using UIUtility.Controls;

namespace Client.Views
{
    public sealed partial class HomePage : UserControlBase
    {
        #region Constructors

        public HomePage() { InitializeComponent(); }

        #endregion

        #region --Events--

        private void Event_Ok_Click(object parSender, RoutedEventArgs parE)
        {
            // Reads the page through the static MainWindow.mainWindow field, so that window and
            // its page must already exist when OK is clicked.
            ImportExportPage page = MainWindow.mainWindow.importExportPage;
            page.HideOverlay();
            page.StartBackgroundLoad();
        }

        private void Event_Cancel_Click(object parSender, RoutedEventArgs parE) { CloseDialog(); }

        #endregion

        #region Methods

        private void CloseDialog()
        {
            MainWindow.mainWindow.importExportPage.HideOverlay();
        }

        #endregion
    }
}
