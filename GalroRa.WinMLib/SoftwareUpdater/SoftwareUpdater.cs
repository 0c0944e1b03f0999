/*
 * Checks a web server for a newer build of a program and downloads and launches its setup file.
 * BeginCheckForUpdate fetches a version file on a background task and parses it as XML or JSON
 * into a SoftwareInfo, which it hands to the caller's callback. BeginDownloading then reads the
 * setup URL from that SoftwareInfo, so it needs a check to have run first. It saves the file into
 * a folder under the user's application data folder while a modal progress dialog is shown.
 * BeginUpdateSetup starts the downloaded file. Status text goes out through the AddMessage event,
 * often from worker threads.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalroRa.WinMLib.SoftwareUpdater
{
    /// <summary>
    /// This class controls the check for updating / downloading a software setup from a
    /// web server and started it as another process.
    /// Give the software update folder and the URL of the version info file (XML or JSON)
    /// into the constructor.
    /// Note: Can use this class in a thread and use AddMessage event for tracking events happen from the class.
    /// </summary>
    public class SoftwareUpdater
    {
        /// <summary>
        /// The file on the web server that contains information about for checking for
        /// update.
        /// </summary>
        private readonly string _SoftwareVersionFileUrl;
        /// <summary>
        /// Replaced by each BeginCheckForUpdate call and read later by BeginDownloading for the
        /// setup URL, so the download uses the most recently checked version info.
        /// </summary>
        private SoftwareInfo _SoftwareInfo;
        /// <summary>
        /// One instance for the updater's lifetime; its flags are reset at the start of each
        /// download and then read by BeginUpdateSetup.
        /// </summary>
        private readonly UpdatePackageInfo _UpdatePackageInfo;
        private readonly string _UpdateFolderPath;
        /// <summary>
        /// Kept as a field so the progress dialog's close handler can cancel the download in
        /// progress.
        /// </summary>
        private WebClientTO wc;
        public delegate void AddMessageEventHandler(object sender, AddMessageEventArgs e);
        /// <summary>
        /// Raised synchronously on the thread that produced the message, which is often a
        /// thread-pool task. Handlers that update controls must marshal to the UI thread.
        /// </summary>
        public event AddMessageEventHandler AddMessage;
        /// <summary>
        /// Its FormClosed handler is attached here and again whenever the dialog is rebuilt, so
        /// cancelling always reaches the web client.
        /// </summary>
        private FormDownloadProgress progressDlg = new FormDownloadProgress();
        
        public SoftwareUpdater(string softwareUpdateFolder, string softwareUpdateInfoUrl)
        {
            if (String.IsNullOrEmpty(softwareUpdateFolder))
            {
                // An empty folder name puts the setup file directly in the application data folder
                // itself.
                _UpdateFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            else
            {
                // Leading backslashes are removed so the separator is not doubled, e.g. "\\MyApp"
                // becomes "<AppData>\\MyApp".
                _UpdateFolderPath = String.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), softwareUpdateFolder.TrimStart('\\'));
            }

            // Created here rather than per download, so flags from an earlier download stay in
            // place until the next BeginDownloading resets them.
            _UpdatePackageInfo = new UpdatePackageInfo();
            
            progressDlg.FormClosed+=new FormClosedEventHandler(ProgressDlg_OnClosed);            
            _SoftwareVersionFileUrl = softwareUpdateInfoUrl;

            OnAddMessage("Software Update File Info URL: " + _SoftwareVersionFileUrl);
            OnAddMessage("Software Update Folder Path: " + _UpdateFolderPath);
        }

        public void BeginCheckForUpdate(Action<SoftwareInfo, object> Callback, object CallerData)
        {
            OnAddMessage("Software Update Begin Check For Update ...");
            
            // Create new software info ...
            _SoftwareInfo = new SoftwareInfo();
            
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnAddMessage("Software Update Begin Check For Update [Inside Task] ...");
                    // Check for _SoftwareVersionFileUrl value
                    if (String.IsNullOrEmpty(_SoftwareVersionFileUrl))
                    {
                        throw new Exception("No Software Version File Url.");
                    }

                    // Web client downloads version info file from web server.
                    WebClientTO wc = new WebClientTO(10000);// 10 seconds timeout for downloading version file info ...
                    wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                    // Now add some random guid to prevent cached request ..
                    string SoftwareVersionFileUrl2 = _SoftwareVersionFileUrl + "?r=" + Guid.NewGuid().ToString();
                    OnAddMessage("Software Update Real URL: " + SoftwareVersionFileUrl2);

                    string DownloadedText = wc.DownloadString(SoftwareVersionFileUrl2);
                    OnAddMessage("Update File Info Downloaded.");

                    // The parser is chosen by the configured URL, not the one with the query
                    // added. Only a lowercase ".xml" ending selects XML, and anything else is read
                    // as JSON.
                    XElement rootElement;
                    // Check for file type ... if .xml use xml parser if not use JSON ...
                    if (_SoftwareVersionFileUrl.EndsWith(".xml"))
                    {
                        OnAddMessage("XML File Parser Used.");                    
                        // A missing element yields null, and reading .Value on it throws
                        // NullReferenceException. The general catch handles this and marks the
                        // result failed.
                        rootElement = XDocument.Parse(DownloadedText).Element("Software");
                        _SoftwareInfo.Id = rootElement.Element("Id").Value;
                        _SoftwareInfo.Version = rootElement.Element("Version").Value;
                        _SoftwareInfo.ReleaseDate = rootElement.Element("ReleaseDate").Value;
                        _SoftwareInfo.SetupFileUrl = rootElement.Element("SetupFileUrl").Value;
                
                        // Items that are empty or whitespace are dropped, but kept items are
                        // stored untrimmed.
                        foreach (var item in rootElement.Element("ChangesList").Elements("Item"))
                        {
                            if (item.Value.Trim() != "")
                            {
                                _SoftwareInfo.ChangesList.Add(item.Value);
                            }
                        }
                    }
                    else
                    {
                        OnAddMessage("JSON File Parser Used.");
                        // Parse the JSON data
                        dynamic jsonData = JObject.Parse(DownloadedText);

                        // Convert JSON data to SoftwareInfo structure.
                        _SoftwareInfo.Id = jsonData.Id;
                        // The JSON is expected to have Id, Version, ReleaseDate, SetupFileUrl and
                        // a ChangesList array whose entries have a Version and an Items string
                        // array.
                        _SoftwareInfo.Version = jsonData.Version;
                        _SoftwareInfo.ReleaseDate = jsonData.ReleaseDate.ToString();
                        _SoftwareInfo.SetupFileUrl = jsonData.SetupFileUrl.ToString();

                        foreach (var changeItem in jsonData.ChangesList)
                        {
                            // Each version block adds a header line before its items, e.g.
                            // "Version:1.2" followed by that version's non-blank items.
                            _SoftwareInfo.ChangesList.Add(string.Format("Version:{0}", changeItem.Version));
                            foreach (string Item in changeItem.Items)
                            {
                                if (!String.IsNullOrWhiteSpace(Item))
                                {
                                    _SoftwareInfo.ChangesList.Add(Item);
                                }
                            }
                        }
                    }
                    // Reached only when download and parsing both succeed. Any exception skips it
                    // and the catch blocks set IsFailed instead.
                    _SoftwareInfo.IsFailed = false;                    
                }
                catch (WebException webException)
                {
                    OnAddMessage("Web Exceptions. Message: " + webException.Message);
                    _SoftwareInfo.IsFailed = true;
                    _SoftwareInfo.Exception = webException;                    
                }
                catch (Exception generalException)
                {
                    OnAddMessage("General Exceptions. Message: " + generalException.Message);
                    _SoftwareInfo.IsFailed = true;
                    _SoftwareInfo.Exception = generalException;
                }
                finally
                {
                    // Running the callback in finally delivers the result on success and failure
                    // alike. It runs on the task thread, not the caller's.
                    OnAddMessage("Calling callback with extracted update information.");
                    // Return if there is anymore
                    Callback?.Invoke(_SoftwareInfo, CallerData);
                }
            });

            // Logged right after scheduling, so it can appear before or after the task's own
            // messages.
            OnAddMessage("Software Update Task Started.");
        }
        
        public void BeginDownloading(Action<UpdatePackageInfo, object> Callback, object CallerData)
        {
            // These fields are static, so all SoftwareUpdater instances share them and the last
            // BeginDownloading call decides which callback DownloadComplete invokes.
            _Callback = Callback;
            _CallerData = CallerData;

            // A disposed dialog cannot be shown again, so it is rebuilt and its close handler
            // reattached.
            if ((progressDlg == null) || progressDlg.IsDisposed)
            {
                progressDlg = null;
                progressDlg = new FormDownloadProgress();
                progressDlg.FormClosed += new FormClosedEventHandler(ProgressDlg_OnClosed);
            }

            Task.Factory.StartNew(() =>
            {
                // Download Setup.zip file ...
                string PathToSetupFile = SetupFileLocalPath;
                try
                {
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(UpdateFolderPath))
                    {
                        Directory.CreateDirectory(UpdateFolderPath);
                    }

                    // Delete older files if they existing!
                    if (File.Exists(PathToSetupFile))
                    {
                        File.Delete(PathToSetupFile);
                    }

                    string Url = "https://" + _SoftwareInfo.SetupFileUrl;
                    wc = new WebClientTO(10000)
                    {
                        CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore)
                    };

                    wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgress);
                    wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadComplete);
                    // Returns at once; the result arrives later through DownloadComplete.
                    wc.DownloadFileAsync(new Uri(Url), PathToSetupFile);

                    _UpdatePackageInfo.IsFailed = false;
                    _UpdatePackageInfo.IsCanceled = false;
                    _UpdatePackageInfo.PathToFile = PathToSetupFile;
                }
                catch (Exception ex)
                {
                    // The completion event will not fire after an exception here, so the dialog is
                    // closed and the callback is invoked directly.
                    _UpdatePackageInfo.IsFailed = true;
                    _UpdatePackageInfo.Excetion = ex;
                    progressDlg.ProgressClose();
                    _Callback?.Invoke(_UpdatePackageInfo, _CallerData);
                }
            });

            // Blocks the caller until the dialog closes, either through ProgressClose on
            // completion or failure, or through the user cancelling.
            progressDlg.ShowDialog();
            
        }

        public void BeginUpdateSetup()
        {
            // Only IsFailed is tested, which is set by a failed start or a completion error.
            if (_UpdatePackageInfo.IsFailed)
            {
                throw new InvalidOperationException("Cannot start installer because it was not downloaded from web.");
            }

            // Starts the file at the stored path, which is the fixed UpdateSetup.exe name under
            // the update folder.
            System.Diagnostics.Process.Start(_UpdatePackageInfo.PathToFile);
        }

        /// <summary>
        /// Subclasses can override these to observe or filter messages before the event is raised.
        /// </summary>
        protected virtual void OnAddMessage(AddMessageEventArgs e)
        {
            AddMessage?.Invoke(this, e);
        }

        protected virtual void OnAddMessage(string Message)
        {
            AddMessageEventArgs e = new AddMessageEventArgs(Message);
            AddMessage?.Invoke(this, e);
        }

        public string SetupFileLocalPath
        {
            get
            {
                // The name is fixed, so each download replaces the last. For example, folder
                // "<AppData>\\MyApp" gives "<AppData>\\MyApp\\UpdateSetup.exe".
                return String.Format("{0}\\UpdateSetup.exe", UpdateFolderPath);
            }
        }

        private String UpdateFolderPath
        {
            get { return _UpdateFolderPath; }
        }

        private void DownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100 and is passed straight to the dialog.
            progressDlg.PerformStep(e.ProgressPercentage);
        }

        private void DownloadComplete(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The dialog is closed first so the modal ShowDialog in BeginDownloading returns
            // before the callback reports the outcome.
            progressDlg.ProgressClose();

            if (e.Cancelled)
            {
                _UpdatePackageInfo.IsCanceled = true;
            }

            if (e.Error != null)
            {
                _UpdatePackageInfo.IsFailed = true;
                _UpdatePackageInfo.Excetion = e.Error;
            }

            // Return if there is anymore
            _Callback?.Invoke(_UpdatePackageInfo, _CallerData);
        }


        /// <summary>
        /// Handles cancel click in progress dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ProgressDlg_OnClosed(Object sender, FormClosedEventArgs e)
        {
            // Only a Cancel result stops the download. wc is null if the dialog closes before the
            // task has created the client.
            if (progressDlg.DialogResult == DialogResult.Cancel)
            {
                wc?.CancelAsync();
            }
        }

        /// <summary>
        /// Raise Event to Notify Loading Information/Exceptions
        /// </summary>
        public class AddMessageEventArgs : EventArgs
        {
            /// <summary>
            /// Carries one status line such as "XML File Parser Used.".
            /// </summary>
            public string Message { get; set; }
            public AddMessageEventArgs(string Message)
            {
                this.Message = Message;
            }
        }
        
        // Call back
        static Action<UpdatePackageInfo, object> _Callback;
        /// <summary>
        /// Passed back unchanged as the second argument of the download callback.
        /// </summary>
        static object _CallerData;
    }
}
