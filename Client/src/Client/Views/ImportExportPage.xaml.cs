/*
 * Hosts the import, export and force-update choices and carries out the work behind them. Picking
 * Import or Export disables the option list and places an ImportExportDialog in itemHost; that
 * dialog calls back into RunImportExport, which validates the path and either saves the current
 * settings to a file or loads settings from a file. An import first probes the server named in the
 * loaded settings on a thread-pool callback and, if that probe fails, asks the user whether to
 * import anyway. Accepted settings replace MainWindow.mainWindow.Settings, are saved, and the grid
 * is hidden on the UI thread. BeginLoading and EndLoading toggle the shared
 * ImportExportPanelEnable and Loading flags that the view binds to.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using LoggerdotNET;
using Utility;
using Utility.Common;
using Utility.Enums;
using Utility.Settings;
using UIUtility.Controls;

namespace Client.Views
{
    public sealed partial class ImportExportPage : UserControlBase
    {
        #region Constructors

        public ImportExportPage() { InitializeComponent(); }

        #endregion

        #region Properties

        /// <summary>
        /// Bound enable state for the option list; false while a dialog, overlay or load is in
        /// progress.
        /// </summary>
        public bool ImportExportPanelEnable
        {
            get => importExportPanelEnable;

            set
            {
                importExportPanelEnable = value;
                OnPropertyChanged(nameof(ImportExportPanelEnable));
            }
        }

        /// <summary>
        /// Bound busy flag; it is set only by BeginLoading and cleared only by EndLoading.
        /// </summary>
        public bool Loading
        {
            get => _loading;

            set
            {
                _loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        #endregion

        #region --Events--

        #region --ListView_Selected--

        private void Event_ImportExport_Selected(object parSender, RoutedEventArgs parE)
        {
            // Returns to the previous view; no settings are touched.
            MainWindow.mainWindow.devicePanel.HideImportExportPanel();
        }

        private void Event_Import_Selected(object parSender, RoutedEventArgs parE)
        {
            ImportExportPanelEnable = false;
            // Each selection adds a fresh dialog, and ClearItemHost removes it again later.
            itemHost.Children.Add(new ImportExportDialog(ImportExportEnum.Import));
            itemHost.Visibility = Visibility.Visible;
        }

        private void Event_Export_Selected(object parSender, RoutedEventArgs parE)
        {
            ImportExportPanelEnable = false;
            itemHost.Children.Add(new ImportExportDialog(ImportExportEnum.Export));
            itemHost.Visibility = Visibility.Visible;
        }

        private void Event_ForceUpdate_Selected(object parSender, RoutedEventArgs parE)
        {
            ImportExportPanelEnable = false;
            // Only shows the overlay; the update itself runs when StartBackgroundLoad is called,
            // and HideOverlay undoes this step.
            busyOverlay.Visibility = Visibility.Visible;
        }

        private void Panel_List_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same entry be chosen again and raise its Selected
            // event once more.
            settingsList.UnselectAll();
        }
        #endregion

        #region Methods

        public void ClearItemHost()
        {
            itemHost.Children.Clear();
            // Hidden rather than Collapsed, so the host keeps its layout space.
            itemHost.Visibility = Visibility.Hidden;
        }

        public void HideOverlay()
        {
            busyOverlay.Visibility = Visibility.Hidden;
            ImportExportPanelEnable = true;
        }

        public void RunImportExport(string parPath, ImportExportEnum importExportType)
        {
            switch (importExportType)
            {
                case ImportExportEnum.Import:
                    Import(parPath);
                    break;

                case ImportExportEnum.Export:
                    Export(parPath);
                    break;
            }

            // Runs right after dispatch, so the dialog is removed even while an import's server
            // probe is still running in the background.
            ClearItemHost();
        }

        public void StartBackgroundLoad()
        {
            // NixForceUpdate sleeps and does file and service work, so it runs on its own thread
            // rather than the UI thread.
            new Thread(NixForceUpdate).Start();
        }

        #endregion

        #endregion

        #region Import/Export

        private void Export(string parPath)
        {
            // The path must be non-blank and its parent folder must already exist; for example, a
            // path under a folder that doesn't exist falls to the toast below. No folder is ever
            // created here.
            if(!string.IsNullOrWhiteSpace(parPath) && Directory.Exists(Path.GetDirectoryName(parPath)))
            {
                bool save = true;

                if(File.Exists(parPath))
                {
                    // Asks only when the target file already exists; answering No skips the save
                    // but still reaches EndLoading.
                    save = MessageBox.Show("Export will override current configuration. Do you want to continue?", "Export Configuration", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                           MessageBoxResult.Yes;
                }

                if(save)
                    SettingsHelper.Save(MainWindow.mainWindow.Settings, parPath);
            }
            else
                Toast.ShowToast("Invalid file path");

            // Re-enables the option list and clears Loading on every path, whether or not a file
            // was written.
            EndLoading();
        }

        private void Import(string path)
        {
            // A null result means the file could not be read as settings and leads to the else
            // branch.
            NixSettings newSettings = SettingsHelper.Load(path);

            if(newSettings != null)
            {
                // Probes the server address built from the imported settings, not the current
                // ones.
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(UtilityClass.GetServerPath(newSettings, true));
                request.Timeout = 20000;
                request.KeepAlive = true;
                // Disables the option list and sets Loading until the callback's finally block
                // calls EndLoading.
                BeginLoading();

                // Written by the response callback and read in its finally block; it stays false
                // on timeout, error or any status other than 200.
                bool goodConnection = false;

                IAsyncResult pending = request.BeginGetResponse(result =>
                    {
                        try
                        {
                            if(result != null)
                            {
                                // EndGetResponse throws for failed or aborted requests, so those
                                // cases land in the catch and leave goodConnection false.
                                using (HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(result))
                                    goodConnection = response.StatusCode == HttpStatusCode.OK;
                            }
                        }
                        catch(Exception ex) { Logger.LogException(ex); }
                        finally
                        {
                            if(!goodConnection)
                            {
                                // A failed probe becomes a user choice: Yes still imports the
                                // file, No discards it.
                                goodConnection = AskImportAnyway() == MessageBoxResult.Yes;
                            }

                            if(goodConnection)
                                ImportProcess(newSettings);

                            // Sits in finally so the loading state is cleared whatever the outcome
                            // of the probe.
                            EndLoading();
                        }
                    },
                    null);
                // HttpWebRequest.Timeout is not applied to BeginGetResponse, so this one-shot wait
                // aborts the request after the same 20000 ms; the abort then makes EndGetResponse
                // throw inside the callback.
                ThreadPool.RegisterWaitForSingleObject(pending.AsyncWaitHandle, (state, timedOut) => { if (timedOut) request.Abort(); }, null, request.Timeout, true);
            }
            else
            {
                Toast.ShowToast("Invalid file path, settings not loaded");
                // Only the enable flag is reset here, since BeginLoading was never called on this
                // path.
                ImportExportPanelEnable = true;
            }
        }

        private MessageBoxResult AskImportAnyway() { return MessageBox.Show("Connection failed, import anyway?", "Nix Connection Failed", MessageBoxButton.YesNo, MessageBoxImage.Asterisk); }

        private void ImportProcess(NixSettings settings)
        {
            try
            {
                // The service is stopped before the new settings take effect.
                SystemHelper.SetServiceRunning(false);
                // The imported file's device identifier is dropped, so the saved settings carry an
                // empty DeviceID.
                settings.DeviceID = string.Empty;
                MainWindow.mainWindow.Settings = settings;
                SettingsHelper.Save(MainWindow.mainWindow.Settings);
                MainWindow.mainWindow.devicePanel.NixService = settings.EnableNix;
                // ImportProcess runs from the web request callback, so the UI change is posted to
                // the dispatcher.
                base.Dispatcher.BeginInvoke(new Action(() => { HideImportExportGrid(); }));
            }
            catch(Exception ex) { Logger.LogException(ex); }
        }

        private void HideImportExportGrid()
        {
            MainWindow.mainWindow.importExportGrid.Visibility = Visibility.Hidden;
            // Refreshes the mailbox button and status display from the newly imported settings.
            MainWindow.mainWindow.ShowServiceState();
        }

        private void NixForceUpdate()
        {
            BeginLoading();
            // A fixed three-second pause before the settings are rebuilt.
            Thread.Sleep(3000);
            NixSettings newSettings = new NixSettings();
            // The settings come from a fresh NixSettings after CheckSettings, not from the
            // previous in-memory object.
            newSettings.CheckSettings();
            MainWindow.mainWindow.devicePanel.NixService = newSettings.EnableNix;
            MainWindow.mainWindow.Settings = newSettings;
            SettingsHelper.Save(MainWindow.mainWindow.Settings);
            // Posts the settings-to-panel copy to the UI thread, since this method runs on a
            // background thread.
            MainWindow.mainWindow.ApplySettingsAsync();
            SystemHelper.RunMaintenanceQueries();
            EndLoading();
        }

        #endregion

        public void BeginLoading()
        {
            ImportExportPanelEnable = false;
            Loading = true;
        }

        public void EndLoading()
        {
            ImportExportPanelEnable = true;
            Loading = false;
        }

        #region Fields

        private bool _loading ;
        /// <summary>
        /// Starts true so the option list is usable when the page first loads.
        /// </summary>
        private bool importExportPanelEnable = true;

        #endregion
    }
}
