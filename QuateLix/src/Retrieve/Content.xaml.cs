/*
 * Drives the retrieve page: it binds the page to a RetrieveLogic, steps that object through its
 * volume-selection flow on a background polling task, and copies backed-up files back to disk on a
 * BackgroundWorker. Setting Information wires the bindings and starts the SetState loop. When
 * IsSelected changes, the page copies the source partition and destination device from App and
 * wakes that loop through SetVolumesEvent. Start runs OnRetrieve, which first retrieves the
 * explicitly included files and then walks each included folder breadth-first through a COM backup
 * store, calling Retrieve for each file it keeps. OnRetrieveCompleted then posts the final notice
 * and leaves any error list in Tag for OnRequestNavigate.
 */
namespace QuateLix.Retrieve
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Navigation;
    using System.Windows.Threading;
    using QuateLix.Controls;
    using WDDM;
    using QuateLix.Converters;
    using WDLocale;
    using QuateLix.Properties;
    using WDIO;
    using QuateLix.Utilities;
    using DialogResult = System.Windows.Forms.DialogResult;

    public partial class Content : ScrollableArea, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Category id given to the "retrieved" segment of the source gauge in OnSourceLoaded.
        /// </summary>
        protected const string RETRIEVED_CONTENT_ID = "CAA2FEC7-E563-4437-B62A-EB18D33CC6CC";
        #endregion // Fields

        #region HRESULT stuff from winerror.h
        /// <summary>
        /// Facility value that Retrieve compares against bits 16 to 28 of a failed copy's HRESULT
        /// to detect a wrapped Win32 error code.
        /// </summary>
        protected const int FACILITY_WIN32 = 0x0007;
        /// <summary>
        /// Win32 codes that Retrieve matches against the low 16 bits of that HRESULT; not-found,
        /// bad-netpath, device and netname codes stop the whole retrieve, while a full disk only
        /// sets a message.
        /// </summary>
        protected const int ERROR_FILE_NOT_FOUND = 2;
        protected const int ERROR_PATH_NOT_FOUND = 3;
        protected const int ERROR_BAD_NETPATH = 53;
        protected const int ERROR_DEV_NOT_EXIST = 55;
        protected const int ERROR_NETNAME_DELETED = 64;
        protected const int ERROR_DISK_FULL = 112;
        #endregion // End of HRESULT stuff

        #region Properties
        /// <summary>
        /// Runs OnRetrieve off the UI thread; OnStop cancels it and Retrieve also cancels it when
        /// the user answers Cancel to an overwrite prompt.
        /// </summary>
        protected BackgroundWorker _worker;

        /// <summary>
        /// Backing field for Information; read through the property so the setter can detach
        /// handlers from the previous instance.
        /// </summary>
        private RetrieveLogic _information;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for this page; used for the static IsRetrieving flag, which has
        /// no notifier of its own.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            // Copied to a local so a handler removed on another thread between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Signalled after the page is selected so the SetState loop runs at once instead of
        /// waiting out its one-second poll.
        /// </summary>
        private AutoResetEvent SetVolumesEvent = new AutoResetEvent(false);

        /// <summary>
        /// Created empty in the constructor and given Source and Path in the Information setter;
        /// OnSourceLoaded attaches them to the "retrieved" gauge segment.
        /// </summary>
        public Binding TotalFilesBinding { get; private set; }
        public Binding TotalBytesBinding { get; private set; }
        public Binding TotalBytesRetrievedBinding { get; private set; }
        public Binding IsActiveBinding { get; private set; }

        /// <summary>
        /// The page's model; all progress, flow and visibility state that the worker and the XAML
        /// share lives here.
        /// </summary>
        public RetrieveLogic Information
        {
            get { return _information; }

            set
            {
                // Detaches from the old model first so a replaced RetrieveLogic no longer drives
                // this page.
                if (null != Information)
                {
                    Information.PropertyChanged -= this.OnPropertyChanged;
                }

                _information = value;
                // Becomes the DataContext, so XAML bindings without an explicit source resolve
                // against the new model.
                this.DataContext = Information;
                Information.PropertyChanged += this.OnPropertyChanged;

                // Both file gauge properties later bind through this one binding, so they both
                // show FilesRetrieved.
                TotalFilesBinding.Source = Information;
                TotalFilesBinding.Path = new PropertyPath("FilesRetrieved");

                TotalBytesBinding.Source = Information;
                TotalBytesBinding.Path = new PropertyPath("BytesSelectedForRetrieve");

                TotalBytesRetrievedBinding.Source = Information;
                TotalBytesRetrievedBinding.Path = new PropertyPath("BytesRetrieved");

                IsActiveBinding.Source = Information;
                IsActiveBinding.Path = new PropertyPath("IsRetrievingFiles");

                // Each assignment starts another SetState task; its loop has no exit, so it keeps
                // polling for as long as the process runs.
                Task.Factory.StartNew(() =>
                    {
                        SetState(Information, Dispatcher, SetVolumesEvent);
                    },
                    TaskCreationOptions.PreferFairness);
            }
        }

        /// <summary>
        /// Polling state machine for the model x: it acts only while the page is selected, uses
        /// dispatcher y to touch UI-bound collections, and sleeps on event z between passes. NotSet
        /// clears the volume list and data set, then moves to SelectVolume. SelectVolume waits
        /// until Source and Destination are known and no volumes are loaded, loads them, and
        /// advances to SelectDestination once one matches the source root. Other flows are left
        /// alone.
        /// </summary>
        private Action<RetrieveLogic, Dispatcher, AutoResetEvent> SetState = (x, y, z) =>
        {
            while (true)
            {
                // Any exception is printed and swallowed, so one failed pass does not end the
                // loop; the next pass retries.
                try
                {
                    if (x.IsSelected)
                    {
                        switch (x.CurrentFlow)
                        {
                            case RetrieveLogic.Flow.Flow_NotSet:
                                {
                                    // BackupVolumes is cleared through the dispatcher because the
                                    // collection is shown by the UI and must change on its thread.
                                    y.Invoke(new Action<ObservableCollection<BackupVolume>>((a) =>
                                    {
                                        a.Clear();
                                    }),
                                            x.BackupVolumes);
                                    x.DataSet = null;
                                    x.CurrentFlow = RetrieveLogic.Flow.Flow_SelectVolume;
                                }
                                break;

                            case RetrieveLogic.Flow.Flow_SelectVolume:
                                // The Count check means volumes are loaded only once per NotSet
                                // reset; after that this case does nothing until the flow is reset
                                // again.
                                if (!String.IsNullOrEmpty(x.Source) && !String.IsNullOrEmpty(x.Destination) && 0 == x.BackupVolumes.Count)
                                {
                                    x.InitializeBackupVolumes();

                                    if (null != x.BackupVolumes && !String.IsNullOrEmpty(x.Source))
                                    {
                                        // Only a volume whose name equals the source's root
                                        // (ignoring case) is accepted; if none matches, the flow
                                        // stays at SelectVolume.
                                        String sourceRoot = VolumeInfo.RootFromPath(x.Source);

                                        foreach (BackupVolume i in x.BackupVolumes)
                                        {
                                            // If they're equal, then the source volume is still valid
                                            if (0 == String.Compare(sourceRoot, i.Volume, true))
                                            {
                                                // Records the local machine as the one being
                                                // restored; OnRetrieve builds the machine folder of
                                                // an alternate restore location from this name.
                                                x.CurrentMachine = Environment.MachineName;
                                                x.BackupSet = i;

                                                x.CurrentFlow = RetrieveLogic.Flow.Flow_SelectDestination;
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // Waits up to one second, or less if SetVolumesEvent is set; being an
                // AutoResetEvent, one Set wakes one pass only.
                z.WaitOne(1000);
            }

        };
        #endregion // End of Properties

        /// <summary>
        /// Builds the worker and the four empty bindings; Information must be assigned after this,
        /// because its setter fills in these bindings.
        /// </summary>
        public Content()
        {
            this.InitializeComponent();
            // IsRetrieving is static, so this resets the flag for every Content instance, not just
            // this one.
            IsRetrieving = false;
            OnPropertyChanged("IsRetrieving");

            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += this.OnRetrieve;
            _worker.RunWorkerCompleted += this.OnRetrieveCompleted;
            _worker.WorkerReportsProgress = false;

            // Held as a delegate so PromptOverwriteResult can pass it to Dispatcher.Invoke from
            // the worker thread.
            _PromptOverwriteResult = this.OnPromptOverwriteResult;

            TotalFilesBinding = new Binding();
            TotalBytesBinding = new Binding();
            TotalBytesRetrievedBinding = new Binding();
            IsActiveBinding = new Binding();
        }

        #region Prompt Overwrite Result
        /// <summary>
        /// Signature of the UI-thread callback that asks whether to overwrite FileName and returns
        /// the chosen DialogResult.
        /// </summary>
        public delegate DialogResult DelegatePromptOverwriteResult(string FileName);
        protected DelegatePromptOverwriteResult _PromptOverwriteResult;

        /// <summary>
        /// Sticky answer that Retrieve reads for every existing destination: OK overwrites all
        /// later files, Ignore skips them, Cancel stops the loops, and anything else prompts again.
        /// OnStartChecked resets it to No.
        /// </summary>
        public DialogResult PromptResult { get; private set; }

        /// <summary>
        /// Runs on the UI thread; shows the modal overwrite dialog over the main window and returns
        /// its Result.
        /// </summary>
        protected DialogResult OnPromptOverwriteResult(string FileName)
        {
            PromptOverwriteDlg dlg = new PromptOverwriteDlg();
            dlg.Owner = Application.Current.MainWindow;
            dlg.Blurb = String.Format(LocaleMgr.Instance.LookupString("RETRIEVE_LABEL_FILEALREADYEXISTS"), FileName);
            dlg.ApplyTemplate();
            dlg.ShowDialog();

            return dlg.Result;
        }

        /// <summary>
        /// Called from the worker thread; Dispatcher.Invoke blocks it until the user answers on the
        /// UI thread, so no file is copied before the choice is known.
        /// </summary>
        protected void PromptOverwriteResult(string FileName)
        {
            PromptResult = (System.Windows.Forms.DialogResult)this.Dispatcher.Invoke(DispatcherPriority.Normal, _PromptOverwriteResult, FileName);
        }
        #endregion // Prompt Overwrite Result

        #region Retrieve

        /// <summary>
        /// Static flag, set true when OnRetrieve starts and false when OnRetrieveCompleted
        /// finishes.
        /// </summary>
        public static Boolean IsRetrieving { get; private set; }

        protected Dictionary<String, String> _uuid2ip = new Dictionary<String, String>();

        /// <summary>
        /// Copies one backed-up file from source to destination. It returns true when the caller's
        /// loops must stop (the user cancelled at the prompt, or the destination device became
        /// unavailable) and false to go on, whether the file was copied, skipped or failed in a way
        /// that is not fatal. isDeviceUnavailable reports the device case apart.
        /// </summary>
        protected Boolean Retrieve(BackgroundWorker worker, RetrieveLogic information, String volume, String volumeNormalized, String restoreLocation, String source, String destination, String fileName, UInt32 Attributes, UInt64 Created, UInt64 Modified, Int64 Bytes, ref ObservableCollection<ErrorsDlg.Error> errors, out bool isDeviceUnavailable)
        {
            isDeviceUnavailable = false;

            // Show how many files retrieved/Total
            information.Notification = String.Format(LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_RETRIEVINGFILES"), information.FilesRetrieved.ToString("#,0"), information.FilesSelectedForRetrieve.ToString("#,0"));
            // Progress is refreshed before the copy, so the bar shows the bytes done so far, not
            // counting this file.
            information.ProgressBarValue = information.BytesRetrieved;
            Information.ProgressBarMaximum = Information.BytesSelectedForRetrieve;

            // With an alternate location, the destination is rebuilt under it. For example,
            // restoreLocation "E:\PC-01\", volumeNormalized "C\" and destination "C:\Users\a.txt"
            // (if its root is "C:\") give "E:\PC-01\C\Users\a.txt".
            if (!String.IsNullOrEmpty(restoreLocation))
            {
                String sourceRoot = VolumeInfo.RootFromPath(destination);
                destination = String.Format(@"{0}{1}{2}", restoreLocation, volumeNormalized, @destination.Replace(sourceRoot, String.Empty));
            }

            if (WDIO.File.Exists(destination))
            {    

                switch (this.PromptResult)
                {
                    // User has asked to always overwite. Do it
                    case DialogResult.OK:
                        break;

                    // The user has requested to always ignore duplicate files. Skip it and move on
                    case DialogResult.Ignore:
                        return false;

                    // We always need to prompt the user to overwrite the file
                    default:
                        {
                            // First conflict, or the earlier answer was neither OK nor Ignore: ask
                            // now. The new answer is kept in PromptResult and applies to later
                            // files.
                            PromptOverwriteResult(fileName);

                            switch (this.PromptResult)
                            {
                                case DialogResult.Cancel:
                                    // Cancel asks the worker to stop and still marks the retrieve
                                    // as completed in settings before telling the caller to end
                                    // its loops.
                                    worker.CancelAsync();
                                    Settings.Default.RetrieveCompleted = true;
                                    Settings.Default.Save();

                                    // Return true to overwrite our iteration loops
                                    return true;

                                case DialogResult.Ignore:
                                case DialogResult.No:
                                    // Answers not handled above (such as OK or Yes) fall out of
                                    // this switch to the copy below.
                                    return false;
                            }
                        }
                        break;
                }
            }

            // Creates the COM retrieve object from its CLSID for each file; it performs the actual
            // copy.
            WDBackupService.IRetrieve retrieve = (WDBackupService.Retrieve)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("279EC379-63FD-4F19-9069-882068B1B074")));
            UInt32 hresult = 0;

            try
            {
                retrieve.Copy(source, destination);
            }
            catch (Exception e)
            {
                // A failed copy surfaces as a COM exception; its HRESULT is kept so the error can
                // be classified below.
                hresult = (UInt32)Marshal.GetHRForException(e);
            }

            if (0 != hresult)
            {
                const int ERROR_FILE_TOO_LARGE = 223;
                bool cancel = false;

                string volumeRoot = VolumeInfo.RootFromPath(destination);
                // Falls back to now when the stored FILETIME cannot be converted, so one bad
                // timestamp does not stop the error from being recorded.
                DateTime modified = DateTime.Now;

                try
                {
                    modified = DateTime.FromFileTime((long)Modified);
                }
                catch { }

                // The error shows the destination with its real root swapped for the normalised
                // volume name.
                errors.Add(new ErrorsDlg.Error(fileName, destination.Replace(volumeRoot, volumeNormalized), Bytes, modified, (int)hresult));

                information.FilesNotRetrieved++;
                information.BytesNotRetrieved += Bytes;

                // Splits the HRESULT. For example, 0x80070070 gives facility (0x8007 & 0x1FFF) =
                // 7, which is Win32, and code 0x70 = 112, which is ERROR_DISK_FULL.
                uint hfacility = (hresult >> 16) & 0x1FFF;
                uint hcode = hresult & 0xFFFF;

                // We have a Win32 error
                if (FACILITY_WIN32 == hfacility)
                {
                    switch (hcode)
                    {
                        // Recorded above as an error, but retrieval goes on with the next file.
                        case ERROR_FILE_TOO_LARGE:          // This has been observed when retrieving a file to a FAT32 formatted drive and the source file size is greater than (2^32 - 1) bytes
                            break;

#region "Device Unavailable"
                        case ERROR_FILE_NOT_FOUND:          // that destination folder no longer exists
                        case ERROR_PATH_NOT_FOUND:          // that destination folder no longer exists
                        case ERROR_BAD_NETPATH:             // Remote server appears to have gone offline
                        case ERROR_DEV_NOT_EXIST:           // destination device no longer exists
                        case ERROR_NETNAME_DELETED:         // Remote server appears to have gone offline
                            isDeviceUnavailable = cancel = true;
                            break;
#endregion // End of Device Unavailable

                        case ERROR_DISK_FULL:
                            // A full disk sets a message and help page but returns false, so the
                            // loops go on and later files may fail the same way.
                            information.Message = LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_DESTINATIONFULL");
                            information.HelpSource = "RETRIEVE_INFO_URL_FP_RTRV6A";
                            break;

                        default:
                            break;
                    }
                }

                if (isDeviceUnavailable)
                {
                    return true;
                }

                if (cancel)
                {
                    return true;
                }
            }
            else
            {
                // Counts only successful copies. The selection totals are raised to at least the
                // retrieved totals, so the progress never passes its maximum; for example, 10
                // selected and an 11th copied makes the selection 11.
                information.FilesRetrieved++;
                information.BytesRetrieved += Bytes;
                information.FilesSelectedForRetrieve = Math.Max(information.FilesSelectedForRetrieve, information.FilesRetrieved);
                information.BytesSelectedForRetrieve = Math.Max(information.BytesSelectedForRetrieve, information.BytesRetrieved);
            }

            return false;
        }

        // This version of retrieve animates the source tile bits as retrieved
        protected void OnRetrieve(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            ObservableCollection<ErrorsDlg.Error> errors = new ObservableCollection<ErrorsDlg.Error>();
            e.Result = errors;
            List<string> includedfolders = new List<string>();
            List<string> excludedfolders = new List<string>();
            List<string> includedfiles = new List<string>();
            List<string> excludedfiles = new List<string>();

            RetrieveLogic information = e.Argument as RetrieveLogic;
            information.Message = String.Empty;
            bool cancelEvent = false;

            // True when the retrieve source differs (ignoring case) from the current backup
            // volume; it lifts the per-user folder filter applied during the folder walk.
            bool isEmbedded = String.Compare(information.Source, information.CurrentBackupVolume, true) != 0;
            // Documents-and-settings, current-user and public roots, all in volume form;
            // subfolders under the first are walked only when they lie under one of the other two.
            string docs = VolumeInfo.PathAsVolume(SpecialFolderPath.DocumentsAndSettings());
            string currentUser = VolumeInfo.PathAsVolume(SpecialFolderPath.CurrentUser());
            string publicUser = VolumeInfo.PathAsVolume(SpecialFolderPath.PublicFolder());

            // For a partial retrieve the explicit file and folder lists come from BackupSet and
            // are sorted, so the walk can look them up with BinarySearch. Otherwise the only root
            // to walk is the first folder item of the data set.
            if (information.IsPartialRetrieveChecked)
            {
                includedfiles.AddRange(BackupSet.GetIncludedFiles());
                excludedfiles.AddRange(BackupSet.GetExcludedFiles());
                includedfolders.AddRange(BackupSet.GetIncludedFolders());
                excludedfolders.AddRange(BackupSet.GetExcludedFolders());

                includedfolders.Sort();
                excludedfolders.Sort();
                includedfiles.Sort();
                excludedfiles.Sort();
            }
            else if (null != information.DataSet && 0 < information.DataSet.FolderItems.Count)
            {
                BackupDirectory bd = information.DataSet.FolderItems[0] as BackupDirectory;

                if (null != bd)
                {
                    includedfolders.Add(bd.SourcePath);
                }
            }

            // Set before the try so that OnRetrieveCompleted, which clears it, always runs after
            // it.
            IsRetrieving = true;
            OnPropertyChanged("IsRetrieving");

            Boolean isDeviceUnavailable = false;
            // Marked incomplete and saved before any copy; it is set back to true only on a normal
            // finish or a cancel at the prompt.
            Settings.Default.RetrieveCompleted = false;
            Settings.Default.Save();
            try
            {
                information.FilesRetrieved = 0;
                information.BytesRetrieved = 0;
                information.FilesNotRetrieved = 0;
                information.BytesNotRetrieved = 0;

                String sourceRoot = information.DataSet.OriginalSourceVolume;
                // Turns the original drive letter into a folder name by removing the volume
                // separator and ending it with a backslash, for example "C:" becomes "C\";
                // Retrieve uses it as the middle part of alternate paths.
                String sourceRootTrimmed = information.DataSet.OriginalSourceDriveLetter.Replace(System.IO.Path.VolumeSeparatorChar.ToString(), String.Empty);
                if (!sourceRootTrimmed.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    sourceRootTrimmed += System.IO.Path.DirectorySeparatorChar;

                // The drive letter to the internal Backup folder
                String backup = (null != information.BackupSet) ? information.BackupSet.StorePath : string.Empty;

                App app = Application.Current as App;

                // Override target location
                String restoreLocation = information.RestoreToOriginalLocation ? String.Empty : VolumeInfo.PathAsVolume(app.RetrieveLocation);   // "E:\"

                // "E:\"
                if (!String.IsNullOrEmpty(restoreLocation))
                {
                    if (!restoreLocation.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        restoreLocation = String.Format(@"{0}{1}", restoreLocation, System.IO.Path.DirectorySeparatorChar);
                    }

                    // Splits the machine name on characters not allowed in file names and joins
                    // the pieces with '-'. For example "PC:01" gives "PC-01", and "E:\" becomes
                    // "E:\PC-01\".
                    String[] invalidnamefragments = information.CurrentMachine.Split(new Char[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }, StringSplitOptions.RemoveEmptyEntries);
                    StringBuilder machinename = new StringBuilder();

                    foreach (String invalidnamefragment in invalidnamefragments)
                    {
                        if (machinename.Length > 0)
                        {
                            machinename.Append('-');
                        }

                        machinename.Append(invalidnamefragment);
                    }

                    // "E:\Machine\"
                    restoreLocation = String.Format(@"{0}{1}{2}", restoreLocation, machinename.ToString(), System.IO.Path.DirectorySeparatorChar);
                }

                // First pass: explicitly included files, each copied from its current instance.
                // The folder walk later skips these paths so they are not copied twice.
                foreach (String included in includedfiles)
                {
                    // Blocks here while the application is suspended, and this check is repeated
                    // between items throughout the walk.
                    WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    // A Cancel answer at an overwrite prompt ends this pass and marks the retrieve
                    // completed.
                    if (DialogResult.Cancel == PromptResult)
                    {
                        Settings.Default.RetrieveCompleted = true;
                        Settings.Default.Save();
                        break;
                    }

                    BackupFile bf = BackupSet.GetFile(included);
                    BackupFileInstance bfi = bf.Instances[bf.CurrentInstance];

                    String path = String.Format(@"{0}{1}", bf.StorePath, bfi.Name);

                    // Retrieve's stop-or-continue result goes into isDeviceUnavailable, which ends
                    // every loop below, and its out flag goes into cancelEvent, which decides the
                    // final event and settings.
                    isDeviceUnavailable = Retrieve(worker, information, sourceRoot, sourceRootTrimmed, restoreLocation, path, included, bf.Name, (UInt32)bfi.Attributes, bfi.Created, bfi.Modified, bfi.Bytes, ref errors, out cancelEvent);

                    if (isDeviceUnavailable)
                    {
                        break;
                    }
                }

                {
                    // COM backup store, created from its CLSID and aimed at the original source
                    // volume and the store path; it lists folders and files and maps them between
                    // original and stored locations.
                    WDBackupService.IBackupStore bs = (WDBackupService.BackupStore)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("C0F8E3C8-664A-44A1-8820-C9CDBBBC40DE")));
                    bs.Volume = sourceRoot;
                    bs.StorePath = backup;

                    foreach (String include in includedfolders)
                    {
                        if (isDeviceUnavailable)
                        {
                            break;
                        }

                        WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        // Breadth-first walk of one included root: each dequeued folder queues its
                        // accepted subfolders, then retrieves its own files.
                        Queue<String> queue = new Queue<String>();
                        queue.Enqueue(include);

                        while (queue.Count > 0)
                        {
                            WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                            if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                // This break only leaves the walk of the current root; the
                                // enclosing loop sees CancellationPending on its next pass and
                                // stops too.
                                break;
                            }

                            if (isDeviceUnavailable)
                            {
                                break;
                            }

                            String dir = queue.Dequeue();

                            // Push all subdirectories on to the queue
                            String[] dirs = bs.GetDirectories(dir);
                            if (null != dirs)
                            {
                                foreach (String i in dirs)
                                {
                                    WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                                    if (worker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        break;
                                    }

                                    // Subfolder names are appended directly to dir, so they must
                                    // carry their own separators as returned by GetDirectories.
                                    String current = String.Format(@"{0}{1}", dir, i);

                                    // Check for folder exclusion exceptions
                                    int index = excludedfolders.BinarySearch(current, StringComparer.InvariantCultureIgnoreCase);
                                    if (index < 0)
                                    {
                                        // Check for folder inclusion exceptions
                                        index = includedfolders.BinarySearch(current, StringComparer.InvariantCultureIgnoreCase);
                                        if (index < 0)
                                        {
                                            // Outside documents-and-settings any folder is kept;
                                            // inside it, only the current user's and public
                                            // folders are kept, unless the source is embedded.
                                            if (!dir.StartsWith(docs, StringComparison.InvariantCultureIgnoreCase) || current.StartsWith(currentUser, StringComparison.InvariantCultureIgnoreCase) || current.StartsWith(publicUser, StringComparison.InvariantCultureIgnoreCase) || isEmbedded)
                                            {
                                                queue.Enqueue(current);
                                            }
                                        }
                                    }
                                }
                            }

                            // Retrieve all the files in this directory
                            WDBackupService.IBackupFiles files = bs.GetFiles(dir);
                            if (null != files)
                            {
                                // The store reports a 16-bit count, so the loop index is UInt16
                                // too.
                                UInt16 count = files.Count;
                                for (UInt16 i = 0; i < count; i++)
                                {
                                    WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                                    if (worker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        break;
                                    }

                                    WDBackupService.IBackupFile f = files[i];
                                    String original = bs.GetFileOriginalLocation(dir, f as WDBackupService.BackupFile);
                                    
                                    // Check for file exclusion exceptions
                                    int index = excludedfiles.BinarySearch(original, StringComparer.InvariantCultureIgnoreCase);
                                    if (index < 0)
                                    {
                                        // Check for file inclusion exceptions
                                        index = includedfiles.BinarySearch(original, StringComparer.InvariantCultureIgnoreCase);
                                        if (index < 0)
                                        {
                                            // A partial retrieve uses the instance chosen in
                                            // BackupSet for this file; otherwise, or if the file
                                            // is not found there, instance 0 is used.
                                            BackupFile bf = information.IsPartialRetrieveChecked ? BackupSet.GetFile(original) : null;
                                            UInt16 instance = null != bf ? bf.CurrentInstance : (UInt16)0;
                                            WDBackupService.IBackupFileInstance fi = f[instance];
                                            String source = bs.GetFileStoreLocation(dir, fi as WDBackupService.BackupFileInstance);

                                            isDeviceUnavailable = Retrieve(worker, information, sourceRoot, sourceRootTrimmed, restoreLocation, source, original, f.Name, fi.Attributes, fi.Created, fi.Modified, (Int64)fi.bytes, ref errors, out cancelEvent);

                                            if (isDeviceUnavailable)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the run as cancelled and shows its message as a warning.
                e.Cancel = true;
                information.WarningVisiblity = System.Windows.Visibility.Visible;
                information.Message = ex.Message;
            }

            // cancelEvent holds Retrieve's device-unavailable flag; when it is set,
            // App.hRetrieveIncompleteEvent is signalled and RetrieveCompleted stays false.
            if (cancelEvent)
            {
                // Let GUI read that we're reporting we've cancelled the retrieval
                WinApi.SetEvent(App.hRetrieveIncompleteEvent);

            }
            else
            {
                Settings.Default.RetrieveCompleted = true;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Runs after OnRetrieve ends, on the thread that started the worker. It re-enables
        /// selection and navigation, hides progress, and chooses the final notice.
        /// </summary>
        protected void OnRetrieveCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Information.IsRetrievingFiles = false;
            Information.IsFileSelectionEnabled = true;
            Information.IsFlowBackEnabled = true;
            Information.ProgressBarVisiblity = System.Windows.Visibility.Hidden;
            Information.BarberPoleVisiblity = System.Windows.Visibility.Hidden;

            // The default help page applies only when no error or warning message was set during
            // the run.
            if (String.IsNullOrEmpty(Information.Message))
            {
                Information.HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4A";
            }

            // When cancelled, e.Result is not read, because RunWorkerCompletedEventArgs.Result
            // throws in that case; the page returns to its selection prompt.
            if (e.Cancelled)
            {
                Information.Notification = String.Format(LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTCONTENTTORETRIEVE"), Information.DestinationLabel);
            }
            else
            {
                ObservableCollection<ErrorsDlg.Error> errors = e.Result as ObservableCollection<ErrorsDlg.Error>;

                // Any recorded error makes this a partial success; the list is kept in Tag so the
                // link handler can show it.
                if (0 < errors.Count)
                {
                    Information.Notification = LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_PARTIALRETRIEVEACCOMPLISHED");
                    Information.WarningVisiblity = System.Windows.Visibility.Visible;

                    // See NavigateText.OnClick
                    Tag = errors;
                }
                else
                {
                    Information.Notification = LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_RETRIEVEACCOMPLISHED");
                    Information.SuccessVisiblity = System.Windows.Visibility.Visible;
                }
            }

            IsRetrieving = false;
            OnPropertyChanged("IsRetrieving");
        }
        #endregion // End of Retrieve

        #region Event handlers
        /// <summary>
        /// Handles changes on the model. Calls from other threads are re-posted to the UI thread,
        /// since they update controls.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new PropertyChangedEventHandler(this.OnPropertyChanged), sender, e);
                return;
            }

            switch (e.PropertyName)
            {
                // When the page becomes selected it copies the source partition and destination
                // device from App. Either change clears the data set and resets the flow to
                // NotSet, then SetState is woken to rebuild the volume list.
                case "IsSelected":
                    if (Information.IsSelected)
                    {
                        App app = Application.Current as App;

                        if (0 != String.Compare(Information.Source, app.SelectedSourcePartition))
                        {
                            Information.Source = app.SelectedSourcePartition;
                            PART_Source.DrivePartitions.Clear();

                            // The source tile shows the original partition when restoring in
                            // place, otherwise the root of the alternate retrieve location.
                            if (Information.RestoreToOriginalLocation)
                            {
                                String label = VolumeInfo.VolumeLabel(app.SelectedSourcePartition);
                                String driveLetter = VolumeInfo.VolumeDriveLetter(app.SelectedSourcePartition);
                                PART_Source.AddPartition(String.Format("{0} ({1})", label, driveLetter.Trim(System.IO.Path.DirectorySeparatorChar)), Information.Source);
                            }
                            else
                            {
                                String root = VolumeInfo.RootFromPath(app.RetrieveLocation);
                                String label = VolumeInfo.VolumeLabel(root);
                                String driveLetter = VolumeInfo.VolumeDriveLetter(root);
                                PART_Source.AddPartition(String.Format("{0} ({1})", label, driveLetter.Trim(System.IO.Path.DirectorySeparatorChar)), root);
                            }

                            Information.DataSet = null;
                            Information.CurrentFlow = RetrieveLogic.Flow.Flow_NotSet;
                        }

                        if (0 != String.Compare(Information.Destination, app.SelectedDevice.MountPointWin32))
                        {
                            DriveTypeConverter converter = new DriveTypeConverter();
                            // Converts the selected device to a drive icon type; a NAS device
                            // shows its share and friendly name, other devices show their mount
                            // label.
                            PART_Destination.RadioButton.DriveType = (DriveRadioButtonTypes)converter.Convert(app.SelectedDevice, typeof(DriveRadioButtonTypes), null, null);
                            PART_Destination.RadioButton.Text = app.SelectedDevice.ToString();
                            Information.DestinationLabel = app.SelectedDevice.MountPointLabel;
                            PART_Destination.DrivePartitions.Clear();

                            if (!String.IsNullOrEmpty(app.SelectedDevice.MountPointWin32))
                            {
                                PART_Destination.AddPartition(app.SelectedDevice.IsNAS ? app.SelectedDevice.Share : app.SelectedDevice.MountPointLabel, app.SelectedDevice.MountPointWin32);
                                PART_Destination.FriendlyName = app.SelectedDevice.IsNAS ? app.SelectedDevice.FriendlyName : String.Empty;
                            }

                            Information.DataSet = null;
                            Information.Destination = app.SelectedDevice.MountPointWin32;
                            Information.CurrentFlow = RetrieveLogic.Flow.Flow_NotSet;
                        }

                        SetVolumesEvent.Set();
                    }
                    break;

                // Either change decides which partition the source tile shows, using the same rule
                // as on selection but without resetting the flow.
                case "RetrieveLocation":
                case "RestoreToOriginalLocation":
                    if (Information.RestoreToOriginalLocation)
                    {
                        if (!String.IsNullOrEmpty(Information.Source))
                        {
                            String label = VolumeInfo.VolumeLabel(Information.Source);
                            String driveLetter = VolumeInfo.VolumeDriveLetter(Information.Source);
                            PART_Source.DrivePartitions.Clear();
                            PART_Source.AddPartition(String.Format("{0} ({1})", label, driveLetter.Trim(System.IO.Path.DirectorySeparatorChar)), Information.Source);
                        }
                    }
                    else
                    {
                        App app = Application.Current as App;
                        String root = VolumeInfo.RootFromPath(app.RetrieveLocation);
                        String label = VolumeInfo.VolumeLabel(root);
                        String driveLetter = VolumeInfo.VolumeDriveLetter(root);
                        PART_Source.DrivePartitions.Clear();
                        PART_Source.AddPartition(String.Format("{0} ({1})", label, driveLetter.Trim(System.IO.Path.DirectorySeparatorChar)), root);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the errors left in Tag by OnRetrieveCompleted; Tag holds nothing else, so the cast
        /// yields null until a partial retrieve has finished.
        /// </summary>
        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ErrorsDlg dlg = new ErrorsDlg();
            dlg.Owner = Application.Current.MainWindow;
            dlg.Errors = Tag as ObservableCollection<ErrorsDlg.Error>;
            dlg.ApplyTemplate();
            dlg.ShowDialog();
        }

        // Opportunity to update system tile 
        private void OnSystemPartitionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped in the designer, where volume queries have no meaning.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                ComboBox cb = sender as ComboBox;
                PartitionInfo selected = cb.SelectedItem as PartitionInfo;

                if (null != selected)
                {
                    PART_Source.Gauge.TotalCapacity = VolumeInfo.TotalCapacity(selected.Volume);
                    PART_Source.Gauge.FreeCapacity = VolumeInfo.FreeCapacity(selected.Volume);
                    // Used bytes on the selected partition, for example 500 GB total and 200 GB
                    // free give 300 GB; this feeds the "other" gauge segment.
                    Information.SystemBytes = PART_Source.Gauge.TotalCapacity - PART_Source.Gauge.FreeCapacity;
                }
            }
        }

        /// <summary>
        /// One-time setup of the source tile: a fixed, checked radio button naming this computer,
        /// and a gauge made of a "retrieved" segment bound to the progress bindings and an "other"
        /// segment bound to SystemBytes.
        /// </summary>
        private void OnSourceLoaded(object sender, RoutedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Takes the control from sender, so the template must raise Loaded from the source
                // DiskGaugeStack.
                PART_Source = sender as DiskGaugeStack;
                PART_Source.ApplyTemplate();

                // Radio Button stuff
                PART_Source.RadioButton.IsEnabled = false;
                PART_Source.RadioButton.IsChecked = true;
                PART_Source.RadioButton.GroupName = "RetrieveSystem";
                PART_Source.RadioButton.DriveType = ComputerMgr.IsLaptop() ? WDDM.DriveRadioButtonTypes.IsLaptopComputer : WDDM.DriveRadioButtonTypes.IsComputer;
                PART_Source.RadioButton.Text = ComputerMgr.ComputerName;

                // Gauge Stuff
                PART_Source.Gauge.MaxWidth = 80d;

                Binding selectedSource = new Binding();
                selectedSource.Source = Information;
                selectedSource.Path = new PropertyPath("SelectionVisiblity");

                // The gauge is shown only while the model's SelectionVisiblity allows it.
                PART_Source.Gauge.SetBinding(UIElement.VisibilityProperty, selectedSource);
                PART_Source.Partitions.SelectionChanged += this.OnSystemPartitionSelectionChanged;

                DiskGaugeContent systemStats_Files = new DiskGaugeContent();
                systemStats_Files.CategoryID = RETRIEVED_CONTENT_ID;
                systemStats_Files.Category = "BACKUP_CATEGORY_RETRIEVED";
                systemStats_Files.Margin = new Thickness(0.0);
                systemStats_Files.Style = (Style)FindResource("DestinationContent");
                systemStats_Files.IsActive = true;

                systemStats_Files.SetBinding(DiskGaugeContent.FilesProperty, TotalFilesBinding);
                systemStats_Files.SetBinding(DiskGaugeContent.FilesBackedUpProperty, TotalFilesBinding);
                systemStats_Files.SetBinding(DiskGaugeContent.UsedCapacityProperty, TotalBytesBinding);
                systemStats_Files.SetBinding(DiskGaugeContent.BytesBackedUpProperty, TotalBytesRetrievedBinding);

                DiskGaugeContent systemStats_Other = new DiskGaugeContent();
                systemStats_Other.CategoryID = "0CDC103E-20E6-4708-A44C-240DF68A0C71";
                systemStats_Other.Category = "BACKUP_CATEGORY_OTHER";
                systemStats_Other.Margin = new Thickness(0.0, 2.0, 0.0, 0.0);
                systemStats_Other.BorderThickness = new Thickness(1.0);

                Binding systemstats_Other_bb = new Binding();
                systemstats_Other_bb.Source = Information;
                systemstats_Other_bb.Path = new PropertyPath("SystemBytes");

                systemStats_Other.SetBinding(DiskGaugeContent.UsedCapacityProperty, systemstats_Other_bb);

                // The retrieved segment is added with the extra true argument, the other segment
                // without it.
                PART_Source.Gauge.AddContent(systemStats_Files, true);
                PART_Source.Gauge.AddContent(systemStats_Other);

                // Detaches itself so a later Loaded event does not add the segments a second time.
                PART_Source.Loaded -= this.OnSourceLoaded;
            }
        }

        /// <summary>
        /// One-time setup of the destination tile: the gauge is hidden and the radio button is
        /// fixed and checked; the handler then detaches itself.
        /// </summary>
        private void OnDestinationLoaded(object sender, RoutedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                PART_Destination.ApplyTemplate();

                // Gauge Stuff
                PART_Destination.Gauge.Visibility = System.Windows.Visibility.Hidden;

                // Radio Button stuff
                PART_Destination.RadioButton.GroupName = "RetrieveEcoSystem";
                PART_Destination.RadioButton.IsEnabled = false;
                PART_Destination.RadioButton.IsChecked = true;

                PART_Destination.Loaded -= this.OnDestinationLoaded;
            }
        }

        /// <summary>
        /// Passes the shared model to the destination picker when it loads.
        /// </summary>
        private void OnSelectDestinationLoaded(object sender, RoutedEventArgs e)
        {
            SelectDestination dd = sender as SelectDestination;
            dd.Information = this.Information;
            
        }

        private void OnSelectionLoaded(object sender, RoutedEventArgs e)
        {
            Selection selection = sender as Selection;
            selection.Information = this.Information;
        }

        /// <summary>
        /// Asks for confirmation unless the user turned the dialog off; a true or null result keeps
        /// the retrieve running, and only false goes on to cancel.
        /// </summary>
        private void OnStop(object sender, RoutedEventArgs e)
        {
            if (false == Properties.Settings.Default.DontShowStopRetrieveDialog)
            {
                StopRetrieveDlg dlg = new StopRetrieveDlg();
                dlg.Owner = Application.Current.MainWindow;
                dlg.ApplyTemplate();
                bool? cancel = dlg.ShowDialog();

                if (true == cancel || null == cancel)
                    return;
            }

            // Only requests cancellation; the worker stops at its next CancellationPending check,
            // which may come after the file being copied.
            _worker.CancelAsync();
        }

        /// <summary>
        /// Starts a retrieve. Resetting PromptResult to No makes the first existing file prompt,
        /// and selection and back navigation stay disabled until OnRetrieveCompleted.
        /// </summary>
        private void OnStartChecked(object sender, RoutedEventArgs e)
        {
            PromptResult = System.Windows.Forms.DialogResult.No;
            Information.IsFileSelectionEnabled = false;
            Information.IsFlowBackEnabled = false;
            // Passes the model as e.Argument, which OnRetrieve requires; RunWorkerAsync throws if
            // the worker is already busy.
            _worker.RunWorkerAsync(Information);

            Information.HelpSource = "RETRIEVE_INFO_URL_FP_RTRV5A";
            // The counter starts at zero of the selected total; Retrieve refreshes this text
            // before each file.
            Information.Notification = String.Format(LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_RETRIEVINGFILES"), 0, Information.FilesSelectedForRetrieve.ToString("#,0"));
            Information.WarningVisiblity = System.Windows.Visibility.Hidden;
            Information.SuccessVisiblity = System.Windows.Visibility.Hidden;

            Information.ProgressBarMaximum = Information.BytesSelectedForRetrieve;
            Information.ProgressBarValue = 0;
            Information.ProgressBarVisiblity = System.Windows.Visibility.Visible;
            Information.BarberPoleVisiblity = System.Windows.Visibility.Visible;
        }
        #endregion // End of Event handlers
    }
}
