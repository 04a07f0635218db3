/*
 * Works through a list of file-sharing items one at a time inside a WPF panel, uploading local
 * files or downloading remote ones, and shows each item's progress. When the panel becomes visible
 * it merges the shown and supplied items into one bound list. If the network answers, it starts
 * with the first item: PolicyHttpClient returns a URL, and the callback either posts the file
 * bytes with a WebClient or streams a ranged GET into local storage. On completion the item is
 * removed, marked completed and cleared as current, and UploadFiles starts the next item. That
 * chain shares the current item, its URL and the live request or client, which network-change,
 * Retry and Clear handlers also use to pause, resume or cancel the transfer.
 */
#pragma warning disable 1591

namespace App.Progress {
    using System;
    using System.Linq;
    using System.Threading;

    public sealed partial class FileSharingPanel : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Acts as the queue and the bound list at once: UploadFiles takes its first element as the
        /// next item, and UpdateFileSize reports progress to that same first element.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel> __PolicyItems;

        /// <summary>
        /// Null while no transfer runs. OnNetworkAvailabilityChanged uses this to choose between
        /// restarting the queue and resuming the item already in flight.
        /// </summary>
        private FileStore.Model.FileSharingPolicyModel __CurrentItem;

        /// <summary>
        /// URL that PolicyHttpClient returned for the current item. It is kept so Retry or a
        /// network change can restart the transfer without asking for a new URL.
        /// </summary>
        private string __FileUrl;

        /// <summary>
        /// Stored so that CancelDownload, called from other handlers, can abort the download while
        /// it is running.
        /// </summary>
        private System.Net.HttpWebRequest __FileDownloadRequest;

        /// <summary>
        /// Stored so that CancelUpload can cancel the upload that is in flight.
        /// </summary>
        private System.Net.WebClient __FileUploadWebClient;

        /// <summary>
        /// Backing delegate for the add and remove methods below, which change it only through
        /// compare-and-swap loops.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by ClearButton_Click with the cleared item as sender, but only when that item is
        /// an upload.
        /// </summary>
        private System.EventHandler __RetryUpload_Event;

        public FileSharingPanel() {
            this.InitializeComponent();
            // Visibility changes start the processing, and network changes pause and resume it.
            this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.UserControl_IsVisibleChanged);
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(this.OnNetworkAvailabilityChanged);
        }

        internal System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel> GetPolicyItems() {
            return this.__PolicyItems;
        }

        /// <summary>
        /// Callers supply items here before the panel is shown. The visibility handler then
        /// replaces this list with a merged copy.
        /// </summary>
        internal void SetPolicyItems(System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel> value) {
            this.__PolicyItems = value;
        }

        private FileStore.Model.FileSharingPolicyModel GetCurrentItem() {
            return this.__CurrentItem;
        }

        private void SetCurrentItem(FileStore.Model.FileSharingPolicyModel value) {
            this.__CurrentItem = value;
        }

        private string GetFileUrl() {
            return this.__FileUrl;
        }

        private void SetFileUrl(string value) {
            this.__FileUrl = value;
        }

        private System.Net.HttpWebRequest GetDownloadRequest() {
            return this.__FileDownloadRequest;
        }

        private void SetDownloadRequest(System.Net.HttpWebRequest value) {
            this.__FileDownloadRequest = value;
        }

        private System.Net.WebClient GetUploadClient() {
            return this.__FileUploadWebClient;
        }

        private void SetUploadClient(System.Net.WebClient value) {
            this.__FileUploadWebClient = value;
        }

        public void AddPropertyChangedHandler(System.ComponentModel.PropertyChangedEventHandler value) {
            System.ComponentModel.PropertyChangedEventHandler current = this.PropertyChanged;
            System.ComponentModel.PropertyChangedEventHandler expected;
            // Lock-free add: the combined delegate is stored only if the field still holds the
            // value that was read. Otherwise CompareExchange returns the newer value and the loop
            // combines again on top of it, so a handler added at the same time by another thread
            // is not lost.
            do {
                expected = current;
                System.ComponentModel.PropertyChangedEventHandler updated = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(expected, value);
                current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.PropertyChanged, updated, expected);
            } while ((object)current != (object)expected);
        }

        public void RemovePropertyChangedHandler(System.ComponentModel.PropertyChangedEventHandler value) {
            System.ComponentModel.PropertyChangedEventHandler current = this.PropertyChanged;
            System.ComponentModel.PropertyChangedEventHandler expected;
            do {
                expected = current;
                // Delegate.Remove returns the list unchanged when value is not present, so the
                // swap then stores the same delegate and the loop ends.
                System.ComponentModel.PropertyChangedEventHandler updated = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(expected, value);
                current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.PropertyChanged, updated, expected);
            } while ((object)current != (object)expected);
        }

        public void AddRetryUploadHandler(System.EventHandler value) {
            System.EventHandler current = this.__RetryUpload_Event;
            System.EventHandler expected;
            do {
                expected = current;
                // Same compare-and-swap pattern as the PropertyChanged handlers, applied to the
                // retry event.
                System.EventHandler updated = (System.EventHandler)System.Delegate.Combine(expected, value);
                current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.__RetryUpload_Event, updated, expected);
            } while ((object)current != (object)expected);
        }

        public void RemoveRetryUploadHandler(System.EventHandler value) {
            System.EventHandler current = this.__RetryUpload_Event;
            System.EventHandler expected;
            do {
                expected = current;
                System.EventHandler updated = (System.EventHandler)System.Delegate.Remove(expected, value);
                current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.__RetryUpload_Event, updated, expected);
            } while ((object)current != (object)expected);
        }

        /// <summary>
        /// Raises the PropertyChanged handlers.
        /// </summary>
        protected void OnPropertyChanged(string name) {
            // Copying the field to a local first means a concurrent remove between the null check
            // and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((null != handler)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Runs only when the panel turns visible, and rebuilds the bound list from what is already
        /// shown plus the stored items.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            if (this.IsVisible) {
                System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel> shownItems;
                // A new collection is built instead of editing the bound one, so the final
                // ItemsSource assignment swaps the whole list at once.
                System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel> items = new System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel>();
                shownItems = (this.FileList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<FileStore.Model.FileSharingPolicyModel>);

                // Items that are already shown come first in their existing order, so an item
                // still in flight stays at the head.
                if ((null != shownItems) && (shownItems.Count > 0)) {
                    foreach (FileStore.Model.FileSharingPolicyModel shownItem in shownItems) {
                        items.Add(shownItem);
                    }
                }
                if (this.GetPolicyItems() != null && this.GetPolicyItems().Count > 0) {
                    foreach (FileStore.Model.FileSharingPolicyModel policyItem in this.GetPolicyItems()) {
                        // Only files are queued and folders are dropped. The == match skips an
                        // item that is already in the merged list, so a repeated show does not add
                        // it twice.
                        if (policyItem.isFile && items.Where(item => item == policyItem).FirstOrDefault() == null)
                            items.Add(policyItem);
                    }
                }
                SetPolicyItems(items);
                // The merged list is both the stored queue and the ItemsSource, so removals in the
                // completion handlers show up in the UI directly.
                FileList.ItemsSource = this.GetPolicyItems();
                // Processing starts only when nothing was shown before. For example, a first show
                // with three items starts the chain, but hiding and showing again while two remain
                // listed does not start a second chain.
                if ((null == shownItems) || (shownItems.Count == 0)) {
                    if (IsNetworkReachable()) {
                        UploadFiles();
                    } else {
                        // While offline, each item switches to the resume message in StatusMsg,
                        // and nothing is started.
                        if (this.GetPolicyItems() != null) {
                            for (int i = 0; i < this.GetPolicyItems().Count; i++) {
                                this.GetPolicyItems()[i].SetNetworkAvailability(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With an empty list this does nothing, and the current item keeps its value. ToUpload
        /// picks the update request, which carries the file size, and the upload callback;
        /// otherwise it picks the registration request and the download callback.
        /// </summary>
        private void UploadFiles() {
            if (GetPolicyItems().Any()) {
                SetCurrentItem(GetPolicyItems().FirstOrDefault());
                if (GetCurrentItem().ToUpload) {
                    PolicyHttpClient.Upload(XmlRequestBuilder.BuildUpdateXml(GetCurrentItem().s3BaseUrl, GetCurrentItem().fileSize.ToString()),
                    new Action<string>(this.OnUploadUrlReceived));
                } else {
                    PolicyHttpClient.Upload(XmlRequestBuilder.BuildRegistrationXml(GetCurrentItem().s3BaseUrl),
                    new Action<string>(this.OnDownloadUrlReceived));
                }
            }
        }

        private void Upload(string url, FileStore.Model.FileSharingPolicyModel fileSharingPolicyModel) {
            // A blank URL or the literal text null in either case is ignored, with no status
            // change.
            if (!string.IsNullOrWhiteSpace(url) && !url.Equals("null")
                    && !url.Equals("NULL")) {
                try {
                    SetUploadClient(new System.Net.WebClient());
                    Uri uri = new Uri(url);
                    // The bytes are read from the current item's fileSource, while status updates
                    // go to the model passed in. Every caller passes the current item. The whole
                    // file is read into memory at once.
                    byte[] data = System.IO.File.ReadAllBytes(GetCurrentItem().fileSource);
                    // Both handlers are attached before UploadDataAsync starts, so no progress or
                    // completion event can fire before a handler is listening.
                    GetUploadClient().UploadDataCompleted +=
                    UploadClient_UploadDataCompleted;
                    GetUploadClient().UploadProgressChanged +=
                    UploadClient_UploadProgressChanged;
                    GetUploadClient().UploadDataAsync(uri, "POST", data);
                    // Marks the item as uploading with Retry hidden. If the read or the start
                    // fails instead, the catch shows Retry.
                    fileSharingPolicyModel.UpdateUploadStatus(false, true);
                } catch (System.Exception exception) {
                    // A source file that cannot be read shows Retry, as a failed upload does.
                    fileSharingPolicyModel.UpdateUploadStatus(true, true);
                    SharingPolicyHelper.LogError(exception);
                }
            }
        }

        private void Download(string url, FileStore.Model.FileSharingPolicyModel fileSharingPolicyModel) {
            SharingPolicyHelper.LogInfo("Start Downloading.");
            // GUID and extension must each be a single path segment, so neither can add a folder
            // level or climb out of the storage folder.
            if (!IsPathSegment(fileSharingPolicyModel.GUID) || !IsPathSegment(fileSharingPolicyModel.fileExtension)) {
                SharingPolicyHelper.LogInfo("Download skipped: invalid file name.");
                return;
            }
            // The layout is the data directory, then StorageFolder, then a GUID folder, then a
            // file named by fileExtension. The upload completion builds the same path, so the two
            // must change together.
            string outputPath = AppDataPaths.DataDirectory + StorageService.StorageFolder
                + fileSharingPolicyModel.GUID + System.IO.Path.DirectorySeparatorChar +
                              fileSharingPolicyModel.fileExtension;
            System.IO.FileStream outputStream = null;
            System.IO.Stream responseStream = null;

            try {
                // OpenWrite does not truncate an existing file, so a partial file's length becomes
                // the resume offset. For example, 4096 bytes on disk send a Range header from byte
                // 4096, writing starts at the end of the file, and size starts counting at 4096.
                using (outputStream = System.IO.File.OpenWrite(outputPath)) {
                    long size = outputStream.Length;
                    SetDownloadRequest((System.Net.HttpWebRequest)System.Net.WebRequest.Create(url));
                    GetDownloadRequest().Method = "GET";
                    GetDownloadRequest().AddRange(size);
                    outputStream.Seek(outputStream.Length, System.IO.SeekOrigin.Begin);

                    using (var response = (System.Net.HttpWebResponse)GetDownloadRequest().GetResponse()) {
                        // Reads in 1 KB chunks. After each write, the running total is reported
                        // against the item's fileSize.
                        var buffer = new byte[1024];
                        using (responseStream = response.GetResponseStream()) {
                            int byteSize = responseStream.Read(buffer, 0, buffer.Length);

                            // The item switches to Downloading only after the first read has
                            // returned.
                            fileSharingPolicyModel.UpdateDownloadStatus(true);

                            while (byteSize > 0) {
                                outputStream.Write(buffer, 0, byteSize);
                                size += byteSize;
                                byteSize = responseStream.Read(buffer, 0, buffer.Length);

                                // UpdateFileSize reports to the head of the list, which is the
                                // current item as long as that item has not been removed.
                                UpdateFileSize(size, fileSharingPolicyModel.fileSize);
                            }
                        }

                        // Reached only after the stream ends. The list change is then posted to
                        // the dispatcher.
                        UpdateFileUploadStatus();
                    }
                }
            } catch (System.Exception exception) {
                // Aborting the request throws into this catch. Clear calls CancelDownload(true),
                // so the partial file is deleted; a network drop calls CancelDownload(false),
                // which keeps the file for the next ranged resume.
                if (GetCurrentItem().IsDownloadCancled) {
                    System.IO.File.Delete(outputPath);
                }
                SharingPolicyHelper.LogError(exception);
            } finally {
                // The using blocks have already disposed these streams on the normal path. Calling
                // Close and Dispose again on a Stream does not throw.
                if (responseStream != null) {
                    responseStream.Close();
                    responseStream.Dispose();
                }

                if (outputStream != null) {
                    outputStream.Close();
                    outputStream.Dispose();
                }
            }
            SharingPolicyHelper.LogInfo("Download File Ended.");
        }

        private void UploadClient_UploadProgressChanged(object sender, System.Net.UploadProgressChangedEventArgs e) {
            try {
                // Converted to double so that the ratio in DownloadProgress is a floating-point
                // division.
                double bytesSent = e.BytesSent;
                double totalBytesToSend = e.TotalBytesToSend;
                UpdateFileSize(bytesSent, totalBytesToSend);
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            }
        }

        private void UploadClient_UploadDataCompleted(object sender, System.Net.UploadDataCompletedEventArgs e) {
            try {
                // On success: remove the item, copy its source into local storage, mark it
                // completed, clear it as current and start the next. On error: show Retry and keep
                // the item and URL for a re-post. A cancelled upload changes no state here,
                // because ClearButton_Click handles the list.
                if (!e.Cancelled && e.Error == null) {
                    if (GetCurrentItem() != null) {
                        GetPolicyItems().Remove(GetCurrentItem());
                        // The path checks match the ones in Download, and the path is built the
                        // same way, so an uploaded file lands where a download of it would.
                        if (IsPathSegment(GetCurrentItem().GUID) && IsPathSegment(GetCurrentItem().fileExtension)) {
                            string outputPath =
                            AppDataPaths.DataDirectory + StorageService.StorageFolder
                            + GetCurrentItem().GUID + System.IO.Path.DirectorySeparatorChar +
                                GetCurrentItem().fileExtension;
                            // Overwrite is set, so uploading the same item again replaces the
                            // earlier local copy.
                            System.IO.File.Copy(GetCurrentItem().fileSource, outputPath, true);
                        } else {
                            SharingPolicyHelper.LogInfo("Copy skipped: invalid file name.");
                        }
                        GetCurrentItem().Update(UploadState.Completed);
                        SetCurrentItem(null);
                        UploadFiles();
                    }
                } else if (e.Error != null && !e.Cancelled) {
                    // The current item and file URL are kept, so Retry or a later network change
                    // can post to the same URL again.
                    GetCurrentItem().UpdateUploadStatus(true, true);
                }
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            } finally {
                ((System.Net.WebClient)sender).Dispose();
            }
        }

        private static bool IsPathSegment(string name) {
            if (string.IsNullOrEmpty(name)) {
                return true;
            }
            // A name passes only if it has no invalid file-name characters and is not made solely
            // of dots and spaces. For example, "abc" passes, while ".." and "a/b" fail.
            return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && name.Trim('.', ' ').Length > 0;
        }

        private void UpdateFileSize(double bytesDownloaded, double totalBytes) {
            try {
                // Progress always goes to the head of the list, not to the current-item field.
                FileStore.Model.FileSharingPolicyModel fileSharingPolicyModel = GetPolicyItems().FirstOrDefault();
                if (fileSharingPolicyModel != null) {
                    fileSharingPolicyModel.UpdateFileSize(bytesDownloaded, totalBytes);
                }
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            }
        }

        private void UpdateFileUploadStatus() {
            try {
                // Download can run off the UI thread, so the bound list is changed only inside
                // this posted action. It repeats the completion steps of the upload handler, minus
                // the file copy.
                Dispatcher.BeginInvoke(new Action(() => {
                    if (this.GetCurrentItem() != null) {
                        this.GetPolicyItems().Remove(GetCurrentItem());
                        GetCurrentItem().Update(UploadState.Completed);
                        SetCurrentItem(null);
                        UploadFiles();
                    }
                }));
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            }
        }

        private void CancelUpload() {
            if (this.GetUploadClient() != null) {
                // CancelAsync still raises UploadDataCompleted, with Cancelled set, and that
                // handler then only disposes the client.
                this.GetUploadClient().CancelAsync();
            }
        }

        /// <summary>
        /// On every network change each item's flag is refreshed. With no current item the queue
        /// restarts. Otherwise the current item is resumed from the stored file URL, with Upload
        /// (on the dispatcher, as its completion changes the bound list) or Download.
        /// </summary>
        public void OnNetworkAvailabilityChanged(object sender, System.EventArgs e) {
            try {
                SharingPolicyHelper.LogInfo("NetworkChanged Event Start");

                if (this.GetPolicyItems() != null) {
                    // One ping per event, and its result is applied to every item.
                    bool isAvailable = IsNetworkReachable();

                    for (int i = 0; i < this.GetPolicyItems().Count; i++) {
                        this.GetPolicyItems()[i].SetNetworkAvailability(isAvailable);
                    }

                    if (isAvailable) {
                        SharingPolicyHelper.LogInfo("Network is available");
                        if (GetCurrentItem() == null) {
                            UploadFiles();
                        } else {
                            // Resumes only when a URL has already been received. Otherwise the
                            // current item stays set and waits.
                            if (!string.IsNullOrWhiteSpace(GetFileUrl())) {
                                if (GetCurrentItem().ToUpload) {
                                    Dispatcher.BeginInvoke(new Action(() => Upload(GetFileUrl(), GetCurrentItem())));
                                } else {
                                    // Runs synchronously on the thread that raised the network
                                    // event, until the stream ends or is aborted.
                                    Download(GetFileUrl(), GetCurrentItem());
                                }
                            }
                        }
                    } else {
                        // Going offline aborts a running download without the cancel flag, so the
                        // partial file stays for a ranged resume. A running upload is not
                        // cancelled here.
                        CancelDownload(false);
                        SharingPolicyHelper.LogInfo("Network is not available");
                    }
                }
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            }
            SharingPolicyHelper.LogInfo("NetworkChanged Not Available");
        }

        /// <summary>
        /// Sends a single ICMP echo with a 32-byte zeroed buffer and a 1000 ms timeout. Any status
        /// other than Success, and any exception, gives false.
        /// </summary>
        public bool IsNetworkReachable() {
            SharingPolicyHelper.LogInfo("CheckNetwork Start");
            bool isAvailable = false;
            try {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping()) {
                    var host = "master.sharehost.example";
                    byte[] buffer = new byte[32];
                    System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
                    var reply = ping.Send(host, 1000, buffer, options);

                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) {
                        isAvailable = true;
                    }
                }
            } catch (Exception ex) {
                SharingPolicyHelper.LogError(ex);
            }
            SharingPolicyHelper.LogInfo("CheckNetwork Not Available");
            return isAvailable;
        }

        private void RetryButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Posts again to the stored URL without asking PolicyHttpClient for a new one. Upload
            // itself skips a blank URL.
            if (GetCurrentItem() != null && IsNetworkReachable()) {
                Upload(GetFileUrl(), GetCurrentItem());
            }
        }

        private void CancelDownload(bool isCancelled) {
            if (this.GetDownloadRequest() != null && GetCurrentItem() != null) {
                // The flag is stored before Abort so that Download's catch, running after the
                // abort, can decide whether to delete the partial file.
                GetCurrentItem().IsDownloadCancled = isCancelled;
                GetDownloadRequest().Abort();
            }
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Only hides the panel. The next show merges items again but does not restart
            // processing while items remain listed.
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void ClearButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            // DataContext is resolved at run time through dynamic, so an OriginalSource without
            // that property throws a binder exception here.
            System.Object dataItem = e.OriginalSource;
            FileStore.Model.FileSharingPolicyModel fileSharingPolicyModel =
            ((dynamic)dataItem).DataContext as
            FileStore.Model.FileSharingPolicyModel;

            if (fileSharingPolicyModel != null && this.GetPolicyItems() != null && this.GetPolicyItems().Count > 0) {

                if (fileSharingPolicyModel.ToUpload) {
                    if (__RetryUpload_Event != null)
                        __RetryUpload_Event(fileSharingPolicyModel, null);
                }

                // For the item in flight: cancel the transfer, reset progress to -1/-1 so
                // FileSizeStr shows only the size, remove the item, then start the next one. Any
                // other item is just removed.
                if (this.GetCurrentItem() == fileSharingPolicyModel) {
                    if (fileSharingPolicyModel.ToUpload) {
                        CancelUpload();
                    } else {
                        CancelDownload(true);
                    }

                    fileSharingPolicyModel.UpdateFileSize(-1, -1);
                    this.GetPolicyItems().Remove(fileSharingPolicyModel);
                    Thread.Sleep(500);
                    UploadFiles();
                } else {
                    this.GetPolicyItems().Remove(fileSharingPolicyModel);
                }
            }

        }

        /// <summary>
        /// Callback from PolicyHttpClient. The URL is stored before uploading, so Retry and network
        /// resumes can reuse it.
        /// </summary>
        private void OnUploadUrlReceived(string url) {
            if (!string.IsNullOrWhiteSpace(url)) {
                SetFileUrl(url);
                Upload(url, GetCurrentItem());
            }
        }

        /// <summary>
        /// Same flow as the upload callback, but it downloads from the stored URL.
        /// </summary>
        private void OnDownloadUrlReceived(string url) {
            if (!string.IsNullOrWhiteSpace(url)) {
                SetFileUrl(url);
                Download(GetFileUrl(), GetCurrentItem());
            }
        }
    }
}

namespace FileStore.Model {
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Newtonsoft.Json;

    /// <summary>
    /// Serializable model for one file or folder. Members marked JsonIgnore hold only UI state:
    /// progress, status and visibility.
    /// </summary>
    [type: Serializable]
    public class FileSharingPolicyModel : NotifyPropertyChangedBase {

        [JsonIgnore]
        private Visibility statusMsgVisibility;

        [JsonIgnore]
        private Visibility retryButtonVisibility = System.Windows.Visibility.Hidden;

        /// <summary>
        /// -1 marks "no progress known". DownloadProgress and FileSizeStr both test for it, and the
        /// network flag starts as true.
        /// </summary>
        public FileSharingPolicyModel() {
            TotalBytes = -1;
            BytesDownloaded = -1;
            IsNetworkAvailable = true;
        }

        public string id {
            get; set;
        }

        public string fileName {
            get; set;
        }

        public int fileSize {
            get; set;
        }

        public string GUID {
            get; set;
        }

        public string fileExtension {
            get; set;
        }

        /// <summary>
        /// Nested items. The panel queues only entries whose isFile is true.
        /// </summary>
        public ObservableCollection<FileSharingPolicyModel> subItemsJsonArray {
            get; set;
        }

        public string s3BaseUrl {
            get; set;
        }

        public bool isRecursive {
            get; set;
        }

        public bool isFile {
            get;
            set;
        }

        [JsonIgnore]
        public ImageSource Icon {
            // A new BitmapImage is created on each read, picked by isFile.
            get {
                if (isFile) {
                    return new BitmapImage(new System.Uri("/Images/new_document.png", UriKind.Relative));
                } else {
                    return new BitmapImage(new System.Uri("/Images/folder.png", UriKind.Relative));
                }
            }
        }

        [JsonIgnore]
        public bool isFileDownloaded {
            get {
                return SharingPolicyHelper.IsFileDownloaded(this);
            }
        }

        [JsonIgnore]
        public Visibility DownloadIconVisibility {
            get {
                // Hidden until the helper reports the file as downloaded. It is re-evaluated when
                // UpdateFileSize or Update(Completed) raises its name.
                if (!isFileDownloaded)
                {
                    return Visibility.Collapsed;
                }
                return System.Windows.Visibility.Visible;
            }
        }

        [JsonIgnore]
        public int DownloadProgress {
            get {
                int progress = 0;
                if (BytesDownloaded != -1 && TotalBytes != -1) {
                    // Truncated rather than rounded. For example, 512 of 2048 bytes gives 25, and
                    // 2047 of 2048 gives 99. The empty setter accepts bound values and discards
                    // them.
                    progress = int.Parse(Math.Truncate(BytesDownloaded / TotalBytes * 100).ToString());
                }
                return progress;
            }
            set { }
        }

        [JsonIgnore]
        public string StatusMsg {
            get {
                string msg = "File Synced: 100%";

                // The offline message wins over both flags. Online, Downloading is checked before
                // Uploading, and with neither flag set the synced text stays.
                if (IsNetworkAvailable) {
                    if (Downloading) {
                        msg = "Downloading";
                    } else if (Uploading) {
                        msg = "Uploading";
                    }
                } else {
                    msg = "Downloading should automatically resume when your system is online";
                }


                return msg;
            }
        }

        [JsonIgnore]
        public string FileSizeStr {
            get {
                string fileSizeStr = string.Empty;
                // Both values at -1 show only the stored fileSize. Otherwise the text shows
                // progress, total and percent, for example 512, 2048 and 25.
                if (TotalBytes == -1 && BytesDownloaded == -1) {
                    fileSizeStr = string.Format(
                        "File Size ( {0} )", SharingPolicyHelper.FormatFileSize(this.fileSize));
                } else {
                    fileSizeStr = String.Format(
                        "File Size ( {0} / {1} = {2} %)", SharingPolicyHelper.FormatFileSize(this.BytesDownloaded),
                        SharingPolicyHelper.FormatFileSize(this.TotalBytes), this.DownloadProgress);
                }
                return fileSizeStr;
            }
        }

        [JsonIgnore]
        public double BytesDownloaded {
            get; set;
        }

        [JsonIgnore]
        public double TotalBytes {
            get; set;
        }

        [JsonIgnore]
        public bool Downloading {
            get; set;
        }

        [JsonIgnore]
        public bool Uploading {
            get; set;
        }

        [JsonIgnore]
        public bool ToUpload {
            get; set;
        }

        [JsonIgnore]
        public string fileSource {
            get; set;
        }

        /// <summary>
        /// Raises change notices for icon visibility and progress, but not for FileSizeStr, which
        /// Update(Completed) refreshes.
        /// </summary>
        public void UpdateFileSize(double bytesDownloaded, double totalBytes) {
            BytesDownloaded = bytesDownloaded;
            TotalBytes = totalBytes;
            OnPropertyChanged("DownloadIconVisibility");
            OnPropertyChanged("DownloadProgress");
        }

        /// <summary>
        /// Starting a download always shows the status line and hides Retry.
        /// </summary>
        public void UpdateDownloadStatus(bool downloading) {
            Downloading = downloading;
            StatusMsgVisibility = System.Windows.Visibility.Visible;
            RetryButtonVisibility = Visibility.Hidden;
            OnPropertyChanged("StatusMsg");
        }

        /// <summary>
        /// Status line and Retry are always opposites: a failure passes true and shows Retry, while
        /// a running upload passes false and shows the status.
        /// </summary>
        public void UpdateUploadStatus(bool showRetryOption, bool isUploading = false) {
            Uploading = isUploading;
            RetryButtonVisibility = showRetryOption ? Visibility.Visible : System.Windows.Visibility.Hidden;
            StatusMsgVisibility =
                showRetryOption ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            OnPropertyChanged("StatusMsg");
        }

        /// <summary>
        /// Only Completed raises change notices; any other state does nothing.
        /// </summary>
        public void Update(UploadState state) {
            if (state == UploadState.Completed) {
                OnPropertyChanged("DownloadIconVisibility");
                OnPropertyChanged("FileSizeStr");
            }
        }

        [JsonIgnore]
        private bool IsNetworkAvailable { get; set; }

        public void SetNetworkAvailability(bool isAvailable) {
            IsNetworkAvailable = isAvailable;
            OnPropertyChanged("StatusMsg");
        }

        [JsonIgnore]
        public Visibility RetryButtonVisibility {
            get {
                return retryButtonVisibility;
            }

            set {
                retryButtonVisibility = value;
                OnPropertyChanged("RetryButtonVisibility");
            }
        }

        [JsonIgnore]
        public Visibility StatusMsgVisibility {
            get {
                return statusMsgVisibility;
            }

            set {
                statusMsgVisibility = value;
                OnPropertyChanged("StatusMsgVisibility");
            }
        }

        [JsonIgnore]
        public bool IsDownloadCancled { get; set; }
    }

    public class NixSettings {
        public string ServerPath { get; set; }

        public string DeviceEntityStatus { get; set; }

        public string DeviceID { get; set; }

        public string DeviceUserID { get; set; }

        public string CustomerID { get; set; }

        public string DeviceName { get; set; }

        public bool UseHttps { get; set; }
    }
}

namespace FileStore.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance in a thread-safe settings wrapper, and Default always
        /// returns this one shared instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
