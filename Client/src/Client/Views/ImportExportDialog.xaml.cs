/*
 * One control serves as either the import dialog or the export dialog, fixed by the
 * ImportExportEnum passed to the constructor. The type picks the heading and, on Browse, whether
 * an open-file or save-file picker fills the path box. Both pickers are limited to the REGDB
 * filter and start in My Documents. The action button hands the typed path and the type to the
 * shared ImportExportPage's RunImportExport, which does the work and removes this dialog from its
 * host. Cancel re-enables the page's option list and clears the host.
 */
using LoggerdotNET;
using Utility;
using Utility.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using UIUtility.Controls;
using Microsoft.Win32;

namespace Client.Views
{
    /// <summary>
    /// Interaction logic for ImportExportDialog.xaml
    /// </summary>
    public sealed partial class ImportExportDialog : UserControlBase
    {
        /// <summary>
        /// Set once in the constructor; BrowseClick and the action button both branch on it.
        /// </summary>
        private ImportExportEnum dialogType;
        private string heading;
        private string defaultPath;

        public ImportExportDialog(ImportExportEnum importExportType)
        {
            InitializeComponent();
            this.DialogType = importExportType;
            // Must run after DialogType is assigned, because the heading switch reads it.
            this.InitializeImportExportForm();
        }
        void InitializeImportExportForm()
        {
            switch (this.DialogType)
            {
                case ImportExportEnum.Import:
                    this.Heading = "Import History";
                    break;
                case ImportExportEnum.Export:
                    this.Heading = "Export History";
                    break;
                // Any other enum value leaves Heading unset (null), and the heading is then empty.
                default:
                    break;
            }
            // The same relative default applies to both import and export.
            this.DefaultPath = "Import_Export/Nix Registry Cleaner-Scan Results.REGDB";
        }

        public ImportExportEnum DialogType
        {
            get { return dialogType; }
            set { this.dialogType = value; }
        }

        public string Heading
        {
            get { return heading; }
            set
            {
                this.heading = value;
                // Raises change notification so a binding in the XAML picks up the new heading.
                OnPropertyChanged("Heading");
            }
        }

        public string DefaultPath
        {
            get { return this.defaultPath; }
            set { this.defaultPath = value; OnPropertyChanged("DefaultPath"); }
        }

        void ExportFilePath()
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.Filter = "Nix Database Files (*.REGDB)|*.REGDB";
            saveFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            bool? result = saveFileDlg.ShowDialog();
            // Nothing is changed when the picker is cancelled (result false or null), so the path
            // box keeps its previous text.
            if (result == true && !string.IsNullOrWhiteSpace(saveFileDlg.SafeFileName))
            {
                // FileName is the full path; the check above uses SafeFileName, which holds only
                // the name part.
                this.pathTextBox.Text = saveFileDlg.FileName;
            }
        }
        void ImportFilePath()
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = "Nix Database Files (*.REGDB)|*.REGDB";
            openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            bool? result = openFileDlg.ShowDialog();
            // The path box is updated only when a file was actually chosen.
            if (result == true && !string.IsNullOrWhiteSpace(openFileDlg.FileName))
            {
                this.pathTextBox.Text = openFileDlg.FileName;
            }
        }
        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            switch (DialogType)
            {
                case ImportExportEnum.Import:
                    this.ImportFilePath();
                    break;
                case ImportExportEnum.Export:
                    this.ExportFilePath();
                    break;
                default:
                    break;
            }
        }

        private void ButtonImportClick(object sender, RoutedEventArgs e)
        {
            // Passes the raw text, which may be blank or a hand-typed path; RunImportExport and
            // its Import/Export helpers do the validation.
            MainWindow.mainWindow.importExportPage.RunImportExport(pathTextBox.Text, DialogType);
        }

        private void ButtonCancelClick(object sender, RoutedEventArgs e)
        {
            ImportExportPage importExportPanel = MainWindow.mainWindow.importExportPage;
            // Restores the option list that was disabled when this dialog was opened, then
            // ClearItemHost removes this dialog itself.
            importExportPanel.ImportExportPanelEnable = true;
            importExportPanel.ClearItemHost();
        }

    }
}
