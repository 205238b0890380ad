/*
 * Builds a browsable view of a backup store and lets the user search it by name. The constructor
 * resets the shared selection dictionaries, seeds FolderItems with a root directory row and starts
 * OnLoad on a background worker; OnLoad walks the store breadth-first, building the directory tree
 * and its file and byte totals. Expanding or collapsing a row raises IsExpanded, which
 * OnPropertyChanged turns into Expand or Collapse calls that insert or remove child rows in the
 * flat FolderItems list. ApplyFilter runs OnFilter on a second worker that posts matches to the UI
 * dispatcher into the sorted SearchItems list. Every posted result is checked against
 * _activeFilter, so results from a superseded search are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Threading;
using WDBackupService;
using WDIO;
using QuateLix.Utilities;
using WDUtilities;
namespace QuateLix.Retrieve
{
    [ExcludeFromCodeCoverage]
    public class BackupSet : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Lock object for the static dictionaries and for changes to SearchItems. It is static, so
        /// every BackupSet instance shares it.
        /// </summary>
        public static object SyncRoot = new object();
        /// <summary>
        /// The selection dictionaries are static, so all instances share them, and each new
        /// BackupSet clears them in its constructor. Keys are paths; GetSelectedTotals looks
        /// folders up by SourcePath.
        /// </summary>
        public static Dictionary<string, BackupDirectory> IncludedFolders = new Dictionary<string, BackupDirectory>();
        public static Dictionary<string, BackupDirectory> ExcludedFolders = new Dictionary<string, BackupDirectory>();
        public static Dictionary<string, BackupFile> IncludedFiles = new Dictionary<string, BackupFile>();
        public static Dictionary<string, BackupFile> ExcludedFiles = new Dictionary<string, BackupFile>();
        /// <summary>
        /// Holds a file only after one of its non-first versions has raised IsChecked. A change to
        /// the first version removes the entry again, so GetFile then falls back to IncludedFiles.
        /// </summary>
        public static Dictionary<string, BackupFile> FileToInstanceMap = new Dictionary<string, BackupFile>();

        /// <summary>
        /// Looks up FileToInstanceMap first and IncludedFiles second, so a file with a recorded
        /// version choice wins over its plain included entry. Returns null when the path is in
        /// neither dictionary.
        /// </summary>
        public static BackupFile GetFile(string path)
        {
            if (false == FileToInstanceMap.ContainsKey(path))
            {
                if(false == IncludedFiles.ContainsKey(path))
                    return null;

                return IncludedFiles[path];
            }
            
            return FileToInstanceMap[path];
        }

        /// <summary>
        /// Copies the keys into a new array while holding SyncRoot, so the caller can enumerate the
        /// snapshot without holding the lock. Later dictionary changes do not alter the returned
        /// array.
        /// </summary>
        public static string[] GetIncludedFolders()
        {
            string[] folders;

            lock (SyncRoot)
            {
                // Sizing the array and copying the keys both happen inside the lock, so the count
                // cannot change between the two steps.
                folders = new string[IncludedFolders.Count];
                IncludedFolders.Keys.CopyTo(folders, 0);
            }

            return folders;
        }

        /// <summary>
        /// Works the same way as GetIncludedFolders, but snapshots the excluded folder paths.
        /// </summary>
        public static string[] GetExcludedFolders()
        {
            string[] folders;

            lock (SyncRoot)
            {
                folders = new string[ExcludedFolders.Count];
                ExcludedFolders.Keys.CopyTo(folders, 0);
            }

            return folders;
        }

        /// <summary>
        /// Works the same way as GetIncludedFolders, but snapshots the included file paths.
        /// </summary>
        public static string[] GetIncludedFiles()
        {
            string[] files;

            lock (SyncRoot)
            {
                files = new string[IncludedFiles.Count];
                IncludedFiles.Keys.CopyTo(files, 0);
            }       

            return files;
        }

        /// <summary>
        /// Works the same way as GetIncludedFolders, but snapshots the excluded file paths.
        /// </summary>
        public static string[] GetExcludedFiles()
        {
            string[] files;

            lock (SyncRoot)
            {
                files = new string[ExcludedFiles.Count];
                ExcludedFiles.Keys.CopyTo(files, 0);
            }

            return files;
        }

        public string StoreLocation { get; private set; }
        public string OriginalSourceVolume { get; private set; }
        public string OriginalSourceDriveLetter { get; private set; }
        /// <summary>
        /// TotalFiles and TotalBytes grow on the OnLoad worker thread as each directory is scanned.
        /// They are complete only when that walk ends.
        /// </summary>
        public long TotalFiles { get; private set; }
        public long TotalBytes { get; private set; }
        public bool IsGuestRetrieve { get; private set; }

        protected bool _showVersions;
        /// <summary>
        /// Every assignment, even of the current value, runs RefreshVersionsCollection. That adds
        /// or removes version rows in both SearchItems and FolderItems.
        /// </summary>
        public bool ShowVersions
        {
            get
            {
                return _showVersions;
            }
            set
            {
                _showVersions = value;
                RefreshVersionsCollection();
            }
        }

        protected bool _showDeleted;
        /// <summary>
        /// Every assignment runs RefreshDeletedCollection. That adds or removes deleted-file rows
        /// in both lists.
        /// </summary>
        public bool ShowDeleted
        {
            get
            {
                return _showDeleted;
            }
            set
            {
                _showDeleted = value;
                RefreshDeletedCollection();
            }
        }

        public SortableObservableCollection<RetrieveItem> SearchItems { get; private set; }
        /// <summary>
        /// Orders search results: directories by Path, files by Name. Any other item, such as a
        /// version row, counts as an empty string, so it sorts before any non-empty key. The result
        /// comes from string.CompareTo, which compares by culture rules.
        /// </summary>
        public class RetrieveItemComparer : IComparer<RetrieveItem>
        {
            public int Compare(RetrieveItem x, RetrieveItem y)
            {
                string _x = string.Empty;
                string _y = string.Empty;

                BackupDirectory d = x as BackupDirectory;
                if (null != d)
                {
                    _x = d.Path;
                }
                else
                {
                    BackupFile f = x as BackupFile;
                    if (null != f)
                    {
                        _x = f.Name;
                    }
                }

                d = y as BackupDirectory;
                if (null != d)
                {
                    _y = d.Path;
                }
                else
                {
                    BackupFile f = y as BackupFile;
                    if (null != f)
                    {
                        _y = f.Name;
                    }
                }

                return _x.CompareTo(_y);
            }

        };

        /// <summary>
        /// Token for one search run. PostIfActive compares it by reference with _activeFilter, and
        /// CancelFilter waits on Done until OnFilter has finished.
        /// </summary>
        internal class SearchFilter
        {
            public Dispatcher Dispatcher { get; set; }
            public string Filter { get; set; }
            public ManualResetEvent Done { get; set; }
        }

        private RetrieveItemComparer comparer = new RetrieveItemComparer();

        #region EVENTS
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The constructor writes the backing fields _showVersions and _showDeleted directly
        /// instead of using the properties. The property setters would run the refresh methods
        /// before SearchExpand, SearchDeleted and the item collections exist.
        /// </summary>
        public BackupSet(string store, string volume, string driveletter, bool isGuestRetrieve, bool showVersions, bool showDeleted)
        {
            _showVersions = showVersions;
            _showDeleted = showDeleted;

            _SearchResult = new DelegateSearchResult(OnSearchResult);
            _SearchExpand = new DelegateSearchExpand(OnSearchExpand);

            // Clears the shared selection state, so any selection from a previous BackupSet is
            // lost.
            IncludedFolders.Clear();
            ExcludedFolders.Clear();
            IncludedFiles.Clear();
            ExcludedFiles.Clear();
            FileToInstanceMap.Clear();

            StoreLocation = store;
            OriginalSourceVolume = volume;
            OriginalSourceDriveLetter = driveletter;
            TotalFiles = 0;
            TotalBytes = 0;
            IsGuestRetrieve = isGuestRetrieve;
            FolderItems = new ObservableCollection<RetrieveItem>();
            SearchItems = new SortableObservableCollection<RetrieveItem>();
            // Both collections route added and removed items through OnItemsCollectionChanged.
            // That handler subscribes to each item's PropertyChanged, which is how expand and
            // check changes reach this class.
            FolderItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);
            SearchItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);
            SearchExpand = new List<RetrieveItem>();
            SearchDeleted = new List<RetrieveItem>();
            // The root row stands for the whole source volume. Its Path is the volume, and both
            // OnLoad and OnFilter start their breadth-first walks from FolderItems[0].
            BackupDirectory root = new BackupDirectory(null);
            root.StorePath = StoreLocation;
            root.Path = OriginalSourceVolume;
            root.Name = OriginalSourceDriveLetter;
            FolderItems.Add(root);

            // The scan runs asynchronously, so the constructor returns at once while the tree and
            // totals are still being filled. Dispose does not cancel this worker.
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true; 
            _worker.DoWork += new DoWorkEventHandler(OnLoad);
            _worker.RunWorkerAsync();

            return;
        }
        
        #endregion

        #region FILTER
        /// <summary>
        /// Counts every name match found by OnFilter, including deleted files that are not shown.
        /// CancelFilter resets it to 0.
        /// </summary>
        public long SearchResult { get; private set; }
        /// <summary>
        /// Inserts a file's version rows straight after its row in SearchItems. For a file at index
        /// 3 with versions A and B, A goes to 4 and B to 5. It does nothing while a search is
        /// running, while versions are hidden, or when the file is not in the list.
        /// </summary>
        protected void OnSearchExpand(RetrieveItem item)
        {
            if (!Searching && ShowVersions)
            {
                BackupFile file = item as BackupFile;
                if (null != file)
                {
                    lock (SyncRoot)
                    {
                        int index = SearchItems.IndexOf(item);
                        if (-1 != index)
                        {
                            foreach (RetrieveItem instance in file.Instances)
                            {
                                SearchItems.Insert(index + 1, instance);
                                index++;
                            }
                        }
                    }
                }
            }

            return;
        }
        /// <summary>
        /// Runs on the dispatcher thread through PostIfActive. Errors are logged, not rethrown, so
        /// one failed insert does not stop later results.
        /// </summary>
        protected void OnSearchResult(RetrieveItem item)
        {
            try
            {
                int index;
                lock (SyncRoot)
                {
                    // Keeps SearchItems sorted by the comparer. The code treats a negative result
                    // as the bitwise complement of the insertion point. For keys "a","c",
                    // inserting "b" yields ~1, and ~(~1)=1 puts it between them. An equal key is
                    // inserted before the existing match.
                    index = SearchItems.BinarySearch(item, comparer);
                    if (index < 0)
                        SearchItems.Insert(~index, item);
                    else
                        SearchItems.Insert(index, item);
                }
            }
            catch (Exception ex)
            {
                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
            }

            return;
        }

        /// <summary>
        /// Cancels and waits for any previous search and clears its results before starting. The
        /// new token becomes _activeFilter before the worker starts, so its first posts are
        /// accepted.
        /// </summary>
        public void ApplyFilter(string filter, Dispatcher dispatcher)
        {
            CancelFilter();

            SearchFilter info = new SearchFilter();
            info.Dispatcher = dispatcher;
            info.Filter = filter;
            info.Done = new ManualResetEvent(false);
            _activeFilter = info;
            
            _workerFilter = new BackgroundWorker();
            _workerFilter.WorkerSupportsCancellation = true;
            _workerFilter.DoWork += new DoWorkEventHandler(OnFilter);
            _workerFilter.RunWorkerAsync(info);

            return;
        }
        
        /// <summary>
        /// Walks the directory tree breadth-first from the root on a worker thread, matching folder
        /// and file names against the filter, ignoring case. Matches are marshalled to the UI
        /// thread. Multi-version files are kept in SearchExpand and deleted files in SearchDeleted
        /// for later expansion and toggling. Searching stays true for the whole walk, so
        /// OnSearchExpand does nothing until it ends.
        /// </summary>
        protected void OnFilter(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            SearchFilter info = e.Argument as SearchFilter;

            Searching = true;

            string prefix = VolumeInfo.PathAsVolume(SpecialFolderPath.DocumentsAndSettings()); //"C:\\Documents and Settings";
            string leftover = VolumeInfo.PathAsVolume(SpecialFolderPath.CurrentUser()); //"C:\\Users";
            string publicuser = VolumeInfo.PathAsVolume(SpecialFolderPath.PublicFolder()); //"C:\\Users\\Public"
            // A missing token, dispatcher or filter, or an empty FolderItems, skips the search.
            // Searching is still cleared and Done is still set, so CancelFilter never waits
            // forever on such a run.
            if (null != info && null != info.Dispatcher && !String.IsNullOrEmpty(info.Filter) && FolderItems.Count > 0)
            {
                try
                {
                    Queue<BackupDirectory> directories = new Queue<BackupDirectory>();
                    directories.Enqueue(FolderItems[0] as BackupDirectory);
                    IBackupStore store = new BackupStore();
                    store.Volume = OriginalSourceVolume;
                    store.StorePath = StoreLocation;

                    while (0 < directories.Count)
                    {
                        if (worker.CancellationPending)
                            break;

                        // Blocks until App.hNotSuspendedEvent is signalled, so the walk pauses
                        // between directories while that event is reset.
                        WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                        BackupDirectory directory = directories.Dequeue();

                        foreach (BackupDirectory folder in directory.Folders)
                        {
                            if (worker.CancellationPending)
                                break;
                            //check each folder and file

                            if (-1 != folder.Name.IndexOf(info.Filter, StringComparison.InvariantCultureIgnoreCase))
                            {
                                SearchResult += 1;
                                // A matching folder is posted as a result, and it is still
                                // searched further below.
                                PostIfActive(info, _SearchResult.Invoke, folder);
                            }

                            // Files are read from the store for each folder, not taken from the
                            // tree OnLoad built. This is what gives the search version details.
                            IBackupFiles fileslocal = store.GetFiles(folder.SourcePath);

                            if (null != fileslocal)
                            {
                                ushort filecount = fileslocal.Count;
                                for (ushort i = 0; i < filecount; i++)
                                {
                                    if (worker.CancellationPending)
                                        break;

                                    IBackupFile backupfile = fileslocal[i];
                                    if (-1 != backupfile.Name.IndexOf(info.Filter, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        SearchResult += 1;

                                        BackupFile local = new BackupFile(folder);
                                        local.Name = backupfile.Name;
                                        local.IsDeleted = backupfile.IsDeleted;
                                        // Builds the file's store location. The store path is
                                        // joined to the folder's SourcePath with every occurrence
                                        // of OriginalSourceVolume removed, so a source of volume
                                        // plus "\docs" maps to StorePath plus "\docs".
                                        local.StorePath = string.Format("{0}{1}", store.StorePath, folder.SourcePath.Replace(OriginalSourceVolume, string.Empty));

                                        // A deleted match is always recorded here, even when it is
                                        // not posted. RefreshDeletedCollection can then show it
                                        // later without searching again.
                                        if (local.IsDeleted)
                                            SearchDeleted.Add(local);

                                        folder.InsertFile(local);

                                        ushort instancecount = backupfile.Count;
                                        for (ushort instance = 0; instance < instancecount; instance++)
                                        {
                                            IBackupFileInstance fileinstance = backupfile[instance];
                                            BackupFileInstance localinstance = new BackupFileInstance(local, (short)instance);
                                            localinstance.Name = fileinstance.Name;
                                            localinstance.Bytes = fileinstance.bytes;
                                            localinstance.Attributes = fileinstance.Attributes;
                                            // The first version, index 0, starts out checked.
                                            if (0 == instance)
                                                localinstance.IsChecked = true;
                                            localinstance.Created = fileinstance.Created;
                                            localinstance.Modified = fileinstance.Modified;

                                            local.InsertInstance(localinstance);
                                        }

                                        // Only files with two or more versions need version rows,
                                        // so only they are queued for expansion after the search.
                                        if (1 < (short)instancecount)
                                            SearchExpand.Add(local);

                                        // Deleted files are posted only when ShowDeleted is on.
                                        if (!local.IsDeleted || ShowDeleted)
                                            PostIfActive(info, _SearchResult.Invoke, local);
                                    }
                                }
                            }

                            // The folder is enqueued before its subfolders are read from the
                            // store. The InsertFolder calls below therefore finish before the
                            // folder is dequeued and its Folders are walked.
                            directories.Enqueue(folder);

                            string[] directoriesinstore = store.GetDirectories(folder.SourcePath);
                            if (null != directoriesinstore)
                            {
                                foreach (string folderpath in directoriesinstore)
                                {
                                    string _source = folder.SourcePath;
                                    // Under the Documents and Settings path, a child is kept only
                                    // when the joined path starts with the current-user or public
                                    // folder path. For a guest retrieve every child is kept.
                                    if (_source.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        string _test = string.Format("{0}{1}", _source, folderpath);
                                        if (false == 
                                                    (_test.StartsWith(leftover, StringComparison.InvariantCultureIgnoreCase)
                                                  || _test.StartsWith(publicuser, StringComparison.InvariantCultureIgnoreCase)
                                                  || IsGuestRetrieve))
                                            continue;
                                    }

                                    // Only flatten the hierarchy for directories not users own
                                    BackupDirectory local = new BackupDirectory(folder);
                                    local.Path = folderpath;
                                    local.Name = folderpath;
                                    folder.InsertFolder(local);
                                }
                            }


                        }
                    }
                }
                catch (Exception ex)
                {
                    QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            // Searching is cleared before the expand posts are queued. By the time OnSearchExpand
            // runs on the dispatcher, its !Searching check passes.
            Searching = false;
            foreach (RetrieveItem item in SearchExpand)
            {
                if (worker.CancellationPending)
                    break;
                PostIfActive(info, _SearchExpand.Invoke, item);
            }
            // Signalling Done releases a CancelFilter call that may be blocked waiting for this
            // run.
            if (null != info && null != info.Done)
                info.Done.Set();

            return;
        }

        protected bool _searching;
        /// <summary>
        /// Raises a Searching property change on every assignment, from whichever thread assigns
        /// it.
        /// </summary>
        public bool Searching
        {
            get
            {
                return _searching;
            }
            private set
            {
                _searching = value;
                OnPropertyChanged("Searching");
            }
        }
        public void CancelFilter()
        {
            // CancelAsync only sets a flag; this waits until OnFilter signals it has finished, so
            // clearing the collections below does not race the search thread.
            if (null != _workerFilter)
            {// Stop and wait for thread to cancel
                _workerFilter.CancelAsync();
                if (null != _activeFilter && null != _activeFilter.Done)
                    _activeFilter.Done.WaitOne();
                // Dropping the reference means the next ApplyFilter starts a fresh worker.
                _workerFilter = null;
            }
            // Clearing the token makes every result still queued on the dispatcher fail the check
            // in PostIfActive, so stale results are discarded.
            _activeFilter = null;

            lock (SyncRoot)
            {
                // Items are removed one at a time so that each removal reports the old item.
                // OnItemsCollectionChanged then unsubscribes from it. Clear raises a reset with no
                // old items, so no handlers would be removed.
                while (0 < SearchItems.Count)
                    SearchItems.RemoveAt(0);
                
                SearchItems.Clear();
                SearchExpand.Clear();
                SearchDeleted.Clear();
                SearchResult = 0;
            }

            return;
        }
        #endregion
        /// <summary>
        /// Cancels any search, disposes the root directory, and empties the lists item by item so
        /// their PropertyChanged handlers are detached, as in CancelFilter. It then forces a full
        /// garbage collection.
        /// </summary>
        public void Dispose()
        {
            CancelFilter();

            if (0 < FolderItems.Count)
            {
                FolderItems[0].Dispose();
            }
            while (0 < FolderItems.Count)
            {
                FolderItems.RemoveAt(0);
            }
            FolderItems.Clear();
            while (0 < SearchItems.Count)
            {
                SearchItems.RemoveAt(0);
            }
            SearchItems.Clear();
            SearchExpand.Clear();
            SearchDeleted.Clear();

            GC.Collect(2, GCCollectionMode.Forced);

            return;
        }

        #region TOTALS
        /// <summary>
        /// Totals the current selection. Each included folder adds its own totals and those of its
        /// descendants. Included files replace or add their counts, and excluded files inside
        /// included folders are taken back out. Everything runs under SyncRoot.
        /// </summary>
        public void GetSelectedTotals(out long Files, out long Bytes)
        {
            Files = Bytes = 0;

            lock (SyncRoot)
            {
                #region Include Folders
                // Add in the total files and bytes for each included folder
                // Note: No need to check if its a link or not, that was taken care of when in init the dictionary
                foreach(var pair in IncludedFolders)
                {
                    Queue<BackupDirectory> queue = new Queue<BackupDirectory>();
                    queue.Enqueue(pair.Value);

                    while (0 < queue.Count)
                    {
                        BackupDirectory directory = queue.Dequeue();

                        Files += directory.TotalFiles;
                        Bytes += directory.TotalBytes;

                        // Check each folder for an excluded path, if its not excluded add for adding to total
                        foreach (BackupDirectory folder in directory.Folders)
                        {
                            // A subfolder with its own included entry is skipped because that
                            // entry counts it separately. An excluded subfolder is skipped with
                            // all its descendants. For example, with A included and A\B excluded,
                            // A's totals count but nothing under B does.
                            if(!IncludedFolders.ContainsKey(folder.SourcePath) && !ExcludedFolders.ContainsKey(folder.SourcePath))
                                queue.Enqueue(folder);
                        }
                    }
                }
                #endregion

                #region Include Files
                // We dont care about added files if their directory is included since it'll be covered in its totals
                // However we need to count each file within an excluded directory
                foreach (var pair in IncludedFiles)
                {
                    // When the parent folder is included, the first version's bytes are already in
                    // the folder totals. They are taken out and replaced with the file's Bytes, so
                    // the file counts once with its chosen size.
                    if (pair.Value.Parent.IsIncluded)
                    {
                        Files -= 1;
                        Bytes -= pair.Value.Instances[0].Bytes;
                    }

                    Files += 1;
                    Bytes += pair.Value.Bytes;
                }
                #endregion

                #region Exclude Files
                foreach (var pair in ExcludedFiles)
                {
                    // An excluded file inside an included folder was counted in the folder totals
                    // by its first version, so one file and those bytes come off.
                    if (pair.Value.Parent.IsIncluded)
                    {
                        Files -= 1;
                        Bytes -= pair.Value.Instances[0].Bytes;
                    }
                }
                #endregion
            }

            return;
        }
        #endregion
        #region PROPERTIES

        public ObservableCollection<RetrieveItem> FolderItems { get; private set; }
        
        /// <summary>
        /// Applies ShowVersions to both lists. Search results use the files in SearchExpand, and
        /// the folder view uses every file row with more than one version.
        /// </summary>
        public void RefreshVersionsCollection()
        {
            foreach (RetrieveItem item in SearchExpand)
            {
                BackupFile file = item as BackupFile;
                if (null != file)
                {
                    if (false == ShowVersions)
                    {// Always update search results
                        foreach (RetrieveItem instance in file.Instances)
                        {
                            SearchItems.Remove(instance);
                        }
                    }
                    else
                    {
                        OnSearchExpand(item);
                    }
                }
            }

            // Update folders
            {
                // Candidates are first copied into a separate list, because inserting into or
                // removing from FolderItems while enumerating it would invalidate the enumerator.
                List<BackupFile> updated = new List<BackupFile>();
                foreach (RetrieveItem item in FolderItems)
                {
                    BackupFile file = item as BackupFile;
                    if (null != file && 1 < file.Instances.Count)
                        updated.Add(file);
                }

                if (false == ShowVersions)
                {
                    foreach (BackupFile file in updated)
                    {
                        foreach (RetrieveItem instance in file.Instances)
                        {
                            FolderItems.Remove(instance);
                        }
                    }
                }
                else
                {
                    foreach (BackupFile file in updated)
                    {
                        int index = FolderItems.IndexOf(file);
                        foreach (RetrieveItem instance in file.Instances)
                        {
                            // Inserting at index + 1 and then incrementing keeps the versions in
                            // order below the file row.
                            FolderItems.Insert(index + 1, instance);
                            index++;
                        }
                    }
                }
            }

            return;
        }



        /// <summary>
        /// Files from the last search that have more than one version. OnFilter fills it, and
        /// CancelFilter and Dispose clear it.
        /// </summary>
        protected List<RetrieveItem> SearchExpand { get; private set; }
        public delegate void DelegateSearchResult(RetrieveItem item);
        public delegate void DelegateSearchExpand(RetrieveItem item);
        protected DelegateSearchResult _SearchResult;
        protected DelegateSearchExpand _SearchExpand;


        /// <summary>
        /// Deleted files found by the last search, whether or not they were posted.
        /// </summary>
        protected List<RetrieveItem> SearchDeleted { get; private set; }

        /// <summary>
        /// Applies ShowDeleted to both lists. In search results, deleted files are removed, or
        /// re-inserted in sorted order with their versions. In each expanded folder of the tree
        /// view, deleted file rows are removed or placed back at their position among the folder's
        /// files.
        /// </summary>
        public void RefreshDeletedCollection()
        {
            foreach (RetrieveItem item in SearchDeleted)
            {
                BackupFile file = item as BackupFile;
                if (null != file)
                {
                    if (false == ShowDeleted)
                    {// Always update search results
                        foreach (RetrieveItem instance in file.Instances)
                        {
                            SearchItems.Remove(instance);
                        }

                        lock (SyncRoot)
                        {
                            SearchItems.Remove(file);
                        }
                    }
                    else
                    {
                        // Re-insertion goes through OnSearchResult, so the file lands at its
                        // sorted position. OnSearchExpand then places its versions beneath it.
                        OnSearchResult(item);

                        if (ShowVersions)
                            if (1 < file.Instances.Count)
                                OnSearchExpand(item);
                    }
                }
            }

            // Update folders
            {
                List<BackupDirectory> updated = new List<BackupDirectory>();
                foreach (RetrieveItem item in FolderItems)
                {
                    BackupDirectory folder = item as BackupDirectory;
                    if (null != folder && folder.IsExpanded)
                        updated.Add(folder);
                }

                if (false == ShowDeleted)
                {
                    foreach (BackupDirectory folder in updated)
                    {
                        foreach (RetrieveItem item in folder.Files)
                        {
                            if (item.IsDeleted)
                            {
                                BackupFile file = item as BackupFile;
                                if (null != file && ShowVersions)
                                    if (1 < file.Instances.Count)
                                        Collapse(file);
                                // Version rows are collapsed before the file row is removed, so no
                                // orphaned version rows stay in the list.
                                FolderItems.Remove(item);
                            }
                        }
                    }
                }
                else
                {
                    foreach (BackupDirectory folder in updated)
                    {
                        // lastItem follows every file of the folder, deleted or not, so each
                        // deleted file is placed relative to the file just before it in folder
                        // order.
                        RetrieveItem lastItem = null;
                        foreach (RetrieveItem item in folder.Files)
                        {
                            if (item.IsDeleted)
                            {// Insert after last item
                                int index = -1;
                                // The first file row goes after the last row of the folder's
                                // subfolders; later ones go after the row of the file before them.
                                if (null == lastItem)
                                {
                                    // Example: with the folder at row 2 and its subfolders' last
                                    // visible row at 7, the first deleted file is inserted at row
                                    // 8.
                                    index = FolderItems.IndexOf(folder);
                                    foreach (RetrieveItem sub in folder.Folders)
                                        index = Math.Max(index, LastRow(sub));
                                }
                                else
                                {
                                    index = FolderItems.IndexOf(lastItem);
                                }
                                FolderItems.Insert(index + 1, item);

                                BackupFile file = item as BackupFile;
                                if (null != file && ShowVersions)
                                {
                                    if (1 < file.Instances.Count)
                                    {
                                        // Moves index onto the file row just inserted. The
                                        // versions then follow it: a file placed at 9 gets
                                        // versions at 10 and 11.
                                        index++;
                                        foreach (RetrieveItem instance in file.Instances)
                                        {
                                            FolderItems.Insert(index + 1, instance);
                                            index++;
                                        }
                                    }
                                }
                            }
                            lastItem = item;
                        }
                    }
                }
            }

            return;
        }
        #endregion

        #region PRIVATE
        private BackgroundWorker _worker;
        private BackgroundWorker _workerFilter;
        private SearchFilter _activeFilter;

        /// <summary>
        /// Queues the call on the UI dispatcher and checks the token when the call runs, not when
        /// it is posted. A search cancelled or replaced in between has its results dropped.
        /// </summary>
        private void PostIfActive(SearchFilter info, Action<RetrieveItem> method, RetrieveItem item)
        {
            info.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (info == _activeFilter)
                    method(item);
            }));
        }

        /// <summary>
        /// Returns the highest FolderItems index taken by an item and its visible rows: version
        /// rows of a file, plus the subtree of an expanded directory, found recursively. It is -1
        /// when nothing is present. A folder at 4 whose expanded child has rows 5 to 7 gives 7.
        /// </summary>
        private int LastRow(RetrieveItem item)
        {
            int index = FolderItems.IndexOf(item);
            BackupFile file = item as BackupFile;
            if (null != file)
                foreach (RetrieveItem instance in file.Instances)
                    index = Math.Max(index, FolderItems.IndexOf(instance));
            BackupDirectory directory = item as BackupDirectory;
            if (null != directory && directory.IsExpanded)
            {
                foreach (RetrieveItem folder in directory.Folders)
                    index = Math.Max(index, LastRow(folder));
                foreach (RetrieveItem _file in directory.Files)
                    index = Math.Max(index, LastRow(_file));
            }
            return index;
        }
        /// <summary>
        /// Breadth-first scan run by the constructor's worker. For each directory it reads
        /// subdirectories and files from the store and stores per-directory file and byte totals.
        /// It adds permitted subdirectories to the tree and queues them, and it raises UpdateTotals
        /// after each directory. Cancellation sets e.Cancel and stops the walk.
        /// </summary>
        protected void OnLoad(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            string prefix = VolumeInfo.PathAsVolume(SpecialFolderPath.DocumentsAndSettings()); //"C:\\Documents and Settings";
            string leftover = VolumeInfo.PathAsVolume(SpecialFolderPath.CurrentUser()); //"C:\\Users";
            string publicuser = VolumeInfo.PathAsVolume(SpecialFolderPath.PublicFolder()); //"C:\\Users\\Public"

            try
            {
                Queue<BackupDirectory> directories = new Queue<BackupDirectory>();
                directories.Enqueue(FolderItems[0] as BackupDirectory);
                IBackupStore store = new BackupStore();
                store.Volume = OriginalSourceVolume;
                store.StorePath = StoreLocation;
                store.DriveName = OriginalSourceDriveLetter;

                while (0 < directories.Count)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                    BackupDirectory directory = directories.Dequeue();

                    
                    // Find directories
                    string[] directoriesinstore = null;
                    try
                    {
                        // A failure listing subdirectories is logged, and the files of the same
                        // directory are still counted.
                        directoriesinstore = store.GetDirectories(directory.SourcePath);
                    }
                    catch (Exception ex)
                    {
                        QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
                    }

                    // Find files
                    IBackupFiles files = store.GetFiles(directory.SourcePath);
                    if (null != files)
                    {
                        long totalfiles = 0;
                        long totalbytes = 0;

                        ushort filecount = files.Count;
                        for (ushort i = 0; i < filecount;i++)
                        {
                            if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                break;
                            }

                            try
                            {
                                /// First file holds total bytes only,

                                IBackupFile backupfile = files[i];
                                // Each file is counted with its first version's size only, so
                                // later versions add nothing to the totals. A failure on one file
                                // is logged, and that file is left out.
                                IBackupFileInstance fileinstance = backupfile[0];
                                TotalFiles += 1;
                                totalfiles += 1;
                                long _value = fileinstance.bytes;
                                TotalBytes += _value;
                                totalbytes += _value;
                            }
                            catch (Exception ex)
                            {
                                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
                            }
                        }

                        lock (SyncRoot)
                        {
                            // Totals are written under SyncRoot because GetSelectedTotals reads
                            // them under the same lock on another thread.
                            directory.TotalBytes = totalbytes;
                            directory.TotalFiles = totalfiles;                            
                        }
                    }

                    if (null != directoriesinstore)
                    {
                        // Only flatten the hierarchy for directories not users own
                        foreach (string folderpath in directoriesinstore)
                        {
                            if (worker.CancellationPending)
                            {
                                e.Cancel = true;
                                break;
                            }

                            WinApi.WaitForSingleObject(App.hNotSuspendedEvent, WinApi.INFINITE);

                            string source = directory.SourcePath;
                            // Applies the same rule as OnFilter: below the Documents and Settings
                            // path, only children under the current-user or public folder paths
                            // are kept, unless this is a guest retrieve.
                            if (source.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                            {
                                string test = string.Format("{0}{1}", source, folderpath);
                                if (false == 
                                            (test.StartsWith(leftover, StringComparison.InvariantCultureIgnoreCase)
                                          || test.StartsWith(publicuser, StringComparison.InvariantCultureIgnoreCase)
                                          || IsGuestRetrieve))
                                    continue;
                            }

                            BackupDirectory local = new BackupDirectory(directory);
                            local.Path = folderpath;
                            local.Name = folderpath;
                            directory.InsertFolder(local);

                            // Only kept subdirectories are queued, so a skipped folder's whole
                            // subtree is never scanned.
                            directories.Enqueue(local);
                        }
                    }

                    // Raised once per scanned directory from the worker thread, so listeners can
                    // re-read the totals as they grow.
                    OnPropertyChanged("UpdateTotals");
                }
            }
            catch (Exception ex)
            {
                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
            }
            return;
        }
        /// <summary>
        /// Subscribes to each added item and unsubscribes from each removed one. Removing with a
        /// new delegate works because delegates with the same target and method compare equal. An
        /// item in both lists is subscribed twice, once for each list.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (null != e.NewItems)
            {
                foreach (RetrieveItem newitem in e.NewItems)
                {
                    newitem.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
            }

            if (null != e.OldItems)
            {
                foreach (RetrieveItem olditem in e.OldItems)
                {
                    olditem.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                }
            }
            return;
        }
        /// <summary>
        /// Inserts an item's child rows after index and returns the index of the last row inserted,
        /// so callers can keep appending. For example, a directory at 5 with subfolders F1 and F2,
        /// where F2 is expanded with one file, and its own file X, gives F1 at 6, F2 at 7, F2's
        /// file at 8, X at 9, and returns 9.
        /// </summary>
        private int Expand(RetrieveItem item, int index)
        {
            BackupFile file = item as BackupFile;
            if (null != file)
            {// Expand file instances
                if (ShowVersions)
                    if (1 < file.Instances.Count)
                        foreach (RetrieveItem instance in file.Instances)
                        {
                            FolderItems.Insert(index + 1, instance);
                            index++;
                        }  
            }

            BackupDirectory directory = item as BackupDirectory;
            if (null != directory)
            {// Expand directory
                // Loads the directory's children before they are listed.
                directory.ExpandDirectory(StoreLocation, OriginalSourceVolume, IsGuestRetrieve);

                foreach (RetrieveItem folder in directory.Folders)
                {
                    FolderItems.Insert(index + 1, folder);
                    index++;
                    
                    // A subfolder that is already expanded has its subtree restored recursively,
                    // and index moves past it.
                    if(folder.IsExpanded)
                        index = Expand(folder, index);
                }

                // Only expand the following files as well, if we're showing deleted or the file isnt deleted
                foreach (RetrieveItem _file in directory.Files)
                {
                    // Deleted files are skipped while ShowDeleted is off, so they get no row or
                    // version rows.
                    if (ShowDeleted || !_file.IsDeleted)
                    {
                        FolderItems.Insert(index + 1, _file);
                        index++;

                        file = _file as BackupFile;
                        if (null != file)
                        {// Expand file instances
                            if (ShowVersions)
                                if (1 < file.Instances.Count)
                                    index = Expand(_file, index);
                        }
                    }
                }
            }

            return index;
        }
        /// <summary>
        /// Removes an item's child rows from FolderItems, recursing into expanded subfolders and
        /// multi-version files. It then calls CollapseDirectory on a directory. Removing an item
        /// that has no row just returns false, so hidden deleted files need no special case.
        /// </summary>
        private void Collapse(RetrieveItem item)
        {
            BackupFile file = item as BackupFile;
            if (null != file)
            {// Collapse file instances
                if (1 < file.Instances.Count)
                    foreach (RetrieveItem instance in file.Instances)
                    {
                        FolderItems.Remove(instance);
                    }
            }
            
            BackupDirectory directory = item as BackupDirectory;
            if (null != directory)
            {// Collapse directory

                foreach (RetrieveItem folder in directory.Folders)
                {
                    if(folder.IsExpanded)
                        Collapse(folder);
                    FolderItems.Remove(folder);
                }

                foreach (RetrieveItem _file in directory.Files)
                {
                    file = _file as BackupFile;
                    if (null != file)
                    {// Collapse file instances
                        if (ShowVersions)
                            if (1 < file.Instances.Count)
                                Collapse(_file);
                    }
                    FolderItems.Remove(_file);
                }

                directory.CollapseDirectory();
            }

            return;
        }
        /// <summary>
        /// Handles changes raised by items in either list. IsExpanded drives Expand or Collapse at
        /// the item's FolderItems row, and IsChecked on a version updates FileToInstanceMap. Both
        /// are then re-raised as changes of this BackupSet.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RetrieveItem item = sender as RetrieveItem;

            if ("IsExpanded" == e.PropertyName)
            {
                if (null != item)
                {
                    // Rows are placed relative to the item's position in FolderItems, even when
                    // the change came from a search row.
                    int index = FolderItems.IndexOf(item);
                    if (item.IsExpanded)
                    {
                        Expand(item, index);
                    }
                    else
                    {
                        Collapse(item);
                    }
                }

                OnPropertyChanged("IsExpanded");
            }
            else if ("IsChecked" == e.PropertyName)
            {
                // Check if its an instance that has changed
                BackupFileInstance instance = sender as BackupFileInstance;
                if (null != instance)
                {
                    BackupFile parent = instance.Parent as BackupFile;
                    if (null != parent)
                    {
                        // The map is keyed by the parent file's SourceName. Any change to the
                        // first version removes the entry, and any change to another version
                        // stores the parent, whether the box was checked or cleared.
                        if (0 == instance.Index)
                        {
                            FileToInstanceMap.Remove(parent.SourceName);
                        }
                        else
                        {
                            FileToInstanceMap[parent.SourceName] = parent;
                        }
                    }
                }

                OnPropertyChanged("IsChecked");
            }
            return;
        }
        
        #endregion
    }
}
