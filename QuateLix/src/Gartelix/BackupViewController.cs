/*
 * Tracks a running backup for a set of categories and pushes per-category file and byte totals to
 * registered view listeners. Setting BackupViewProgress maps each selected category to its message
 * sink controller and hooks that sink's processing and notify-user events. It also files listeners
 * under the sink ids they watch, then runs a tick. OnTick runs either directly through DoNotify or
 * from a one-shot timer. It copies those maps under a lock, merges TallyManager statistics with
 * each sink's count of non-deleted tip files, and sends a TotalEventArgs only for categories whose
 * numbers changed. Four manual-reset events coordinate this: maps rebuilt, new tally data, no
 * backup running, and the gate that lets one tick run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Tanagra.DataClad;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;

namespace QuateLix.Gartelix {
    /// <summary>
    /// Plain holder of per-category byte and file counters, each starting at zero.
    /// </summary>
    public class Totals {
        public long tallyBytes = 0;
        public long tallyFiles = 0;
        public long totalBytes = 0;
        public long totalFiles = 0;
        public long pendingBytes = 0;
        public long pendingFiles = 0;
    }

    /// <summary>
    /// Backup view controller whose refresh work all happens in OnTick, driven by the maps that the
    /// BackupViewProgress setter builds and by the state events below.
    /// </summary>
    public class BackupViewController : GartelixViewController {

        #region public interface

        public BackupViewController () {
            // A timer built with only a callback starts idle. It fires only after
            // OnProcessingBegin or OnTick arms it with Change(1000, -1).
            this._stateTimer = new System.Threading.Timer (new System.Threading.TimerCallback (this.OnTick));

            this._mapSinkToNotify = new Dictionary<Guid, List<GartelixViewControllerEvents>> ();
            // Category keys match ignoring case, so "abc" and "ABC" reach the same sink; the
            // sink-keyed maps use Guid keys instead.
            this._mapCategoryToSink = new Dictionary<string, IMessageSinkController> (StringComparer.InvariantCultureIgnoreCase);
            this._mapCategoryToTotals = new Dictionary<string, Totals> (StringComparer.InvariantCultureIgnoreCase);

            // The _tick_ maps are OnTick's working copies, so a tick can read them while the
            // setter rebuilds the originals under the lock.
            this._tick_mapCategoryToTotalEvent = new Dictionary<string, TotalEventArgs> (StringComparer.InvariantCultureIgnoreCase);

            this._tick_mapSinkToNotify = new Dictionary<Guid, List<GartelixViewControllerEvents>> ();
            this._tick_mapCategoryToSink = new Dictionary<string, IMessageSinkController> (StringComparer.InvariantCultureIgnoreCase);
            this._tick_mapCategoryToNotify = new Dictionary<string, List<GartelixViewControllerEvents>> (StringComparer.InvariantCultureIgnoreCase);

            // NotifyChanged and TallyChanged start unsignalled. BackupStarted starts signalled,
            // which here means no backup is running yet. EventTick starts signalled so the first
            // tick can enter.
            this._EventNotifyChanged = new ManualResetEvent (false);
            this._EventTallyChanged = new ManualResetEvent (false);
            this._EventBackupStarted = new ManualResetEvent (true);
            this._EventTick = new ManualResetEvent (true);
        }

        /// <summary>
        /// Reads the sink's not-deleted tip space as a long; OnTick uses it as the completed byte
        /// count.
        /// </summary>
        protected long GetTotalBytes (IMessageSinkController msc) {
            long totalBytes = 0;
            totalBytes = (long)msc.GetTotalTipNotDeletedSpace ();
            return totalBytes;
        }

        /// <summary>
        /// Reads the sink's not-deleted tip count; OnTick uses it as the completed file count.
        /// </summary>
        protected long GetTotalFiles (IMessageSinkController msc) {
            long totalFiles = 0;
            totalFiles = msc.GetTotalTipNotDeletedCount ();
            return totalFiles;
        }

        /// <summary>
        /// The setter replaces the view and rebuilds the category-to-sink and sink-to-listener maps
        /// before forcing a full recompute.
        /// </summary>
        public override GartelixViewControllerEvents BackupViewProgress {
            get {
                return this._backupViewProgress;
            }
            set {
                // This is the same lock OnTick holds while copying the maps, so a tick never
                // copies a half-built map.
                lock (this._mapCategoryToSink) {
                    this._backupViewProgress = value;
                    this._mapCategoryToSink.Clear ();
                    this._mapCategoryToTotals.Clear ();
                    this._mapSinkToNotify.Clear ();
                    string[] nodeIds = _backupViewProgress.Categories;
                    // A node id gets a sink only if the engine has a non-empty sink id for its
                    // plan and that plan is selected. A sink id string that is not a valid Guid
                    // makes the Guid constructor throw.
                    foreach (string nodeId in nodeIds) {
                        // The map is keyed by the node id itself, while the engine lookups use the
                        // plan id derived from it.
                        string categoryID = this._backupViewProgress.PlanFromCategory (nodeId);
                        string strSinkId = BackupEngine.Instance.GetSinkID (categoryID);
                        if (!String.IsNullOrEmpty (strSinkId)
                            && BackupEngine.Instance.GetSelected (categoryID))
                        {
                            Guid messagesinkid = new Guid (strSinkId);
                            IMessageSinkController sink = BackupEngine.Instance.EngineController.GetMessageSinkControllerById (messagesinkid);
                            if (sink != null) {
                                // Dictionary.Add throws if two node ids in Categories are equal
                                // ignoring case.
                                this._mapCategoryToSink.Add (nodeId, sink);
                                
                                // If the sink is disposed while its handlers are attached, the
                                // exception is dropped and the sink stays in the map.
                                try {
                                    sink.OnProcessingBegin += new ProcessingEventHandler (this.OnProcessingBegin);
                                    sink.OnNotifyUser += new MessageSinkControllerNotifyUserHandler (this.OnNotifyUser);
                                }
                                catch (ObjectDisposedException) { } // sink might disappear

                            }
                        }
                    }
                    // Second pass: each listener is filed under the sink id of every watched node
                    // that got a sink. A listener watching two nodes on one sink is added twice
                    // and receives that sink's event twice per tick.
                    int nNotifies = this._notifyList.Count;

                    for (int nNotify = 0; nNotify < nNotifies; ++nNotify) {
                        int nWatches = this._notifyList[nNotify].Watches.Count;
                        for (int nWatch = 0; nWatch < nWatches; ++nWatch) {
                            string nodeId = this._notifyList[nNotify].Watches[nWatch];
                            if (!string.IsNullOrEmpty (nodeId)) {
                                IMessageSinkController messageSinkController;
                                if (this._mapCategoryToSink.TryGetValue (nodeId, out messageSinkController)) {
                                    Guid messageSinkId = messageSinkController.GetMessageSinkId ();
                                    if (!this._mapSinkToNotify.ContainsKey (messageSinkId)) {
                                        this._mapSinkToNotify.Add (messageSinkId, new List<GartelixViewControllerEvents> ());
                                    }
                                    this._mapSinkToNotify[messageSinkId].Add (this._notifyList[nNotify]);
                                }
                            }
                        }
                    }

                }
                // Signalled after the lock is released, so the next tick re-copies the maps and
                // recomputes every category.
                this._EventNotifyChanged.Set ();

                // DoNotify calls OnTick on this thread, so the new view gets its totals at once.
                this.DoNotify ();
            }
        }

        /// <summary>
        /// The tally flag is set before the base handler calls DoNotify, so the tick that call runs
        /// already sees new tally data.
        /// </summary>
        protected override void OnTallyProgress (object sender, EventArgs e) {
            this._EventTallyChanged.Set ();
            base.OnTallyProgress (sender, e);
        }

        /// <summary>
        /// Detaches handlers from every mapped sink and returns the events to their initial states.
        /// Only the sink-to-listener map is cleared; the other maps keep their contents until the
        /// next setter call.
        /// </summary>
        public override void Reset () {
            lock (this._mapCategoryToSink) {
                this._mapSinkToNotify.Clear ();

                foreach (KeyValuePair<string, IMessageSinkController> kvp in this._mapCategoryToSink) {
                    try {
                        // A freshly built delegate removes the earlier one because delegate
                        // removal matches by target and method.
                        kvp.Value.OnProcessingBegin -= new ProcessingEventHandler (this.OnProcessingBegin);
                        kvp.Value.OnNotifyUser -= new MessageSinkControllerNotifyUserHandler (this.OnNotifyUser);
                    }
                    catch (ObjectDisposedException) { } // sink might disappear
                }
                this._EventNotifyChanged.Reset ();
                this._EventTallyChanged.Reset ();
                // Signalling BackupStarted restores the "no backup running" state, so the next
                // matching OnProcessingBegin can report Started again.
                this._EventBackupStarted.Set ();
                this._EventTick.Set ();
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Acts only while no backup is marked running; WaitOne(0, true) polls without blocking.
        /// </summary>
        protected override void OnProcessingBegin (object sender, ProcessingEventArgs e) {

            if (this._EventBackupStarted.WaitOne (0, true)) {
                IMessageSinkController msc = sender as IMessageSinkController;
                if (msc != null) {
                    try {
                        if (this._backupViewProgress != null) {
                            IProvider p = msc.GetProvider ();
                            ProviderInfo pi = p.GetInfo ();

                            // Only providers whose type id passes ProviderRestoreEnabled are
                            // checked. Their config entry "dest" is read as the destination path.
                            if( global::Gartelix.API.BMUClient.ProviderRestoreEnabled(pi.TypeId)){
                                Hashtable config = p.GetConfig ();
                                string dest = (string)config["dest"];
                                // A trailing separator is added so the paths compare in one form.
                                // For example, "D:\Backups" becomes "D:\Backups\" and then matches
                                // a BackupDevice of "d:\backups\", since the comparison ignores
                                // case.
                                if (!dest.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
                                    dest = string.Format ("{0}{1}", dest, Path.DirectorySeparatorChar);
                                }
                                if (string.Compare (this._backupViewProgress.BackupDevice, dest, true) == 0) {
                                    // The flag is checked again right before Reset, which marks
                                    // the backup as running.
                                    if (this._EventBackupStarted.WaitOne (0, true)) {
                                        this._EventBackupStarted.Reset ();
                                        // Arms a single tick one second later. A period of -1
                                        // means no repeat; each tick re-arms the timer while a
                                        // sink is still busy.
                                        this._stateTimer.Change (1000, -1);
                                        BackupEventArgs backupEventArgs = new BackupEventArgs (BackupStatusCode.Started);
                                        this._backupViewProgress.OnBackupEvent (this, backupEventArgs);
                                    }
                                }
                            }
                        }
                    }
                    catch (ObjectDisposedException) { } // sink might disappear
                }
            }

        }

        /// <summary>
        /// Completion is detected in OnTick, which reports Finished once no selected sink is busy.
        /// </summary>
        protected override void OnProcessingFinish (object sender, ProcessingEventArgs e) {
            // already managed in the timer
        }


        public override void DoNotify () {
            this.OnTick (null);
        }

        /// <summary>
        /// Runs on a timer thread or on the caller's thread. It rebuilds the snapshots when the
        /// maps changed, refreshes tally totals when new tally data arrived, refreshes completed
        /// counts on every run, and then sends only the queued categories.
        /// </summary>
        protected virtual void OnTick (object stateInfo) {

            // Set when any selected sink is not Ready. At the end it decides between re-arming the
            // timer and reporting Finished.
            bool notify_running = false;
            bool tickAcquired = false;
            if (this._backupViewProgress != null) {
                // The lock makes wait-then-reset a single step among callers. A caller that cannot
                // take the gate within 100 ms skips this tick, and nothing runs without a
                // BackupViewProgress.
                lock (this._EventTick) {
                    tickAcquired = this._EventTick.WaitOne (100, true);
                    if (tickAcquired) {
                        this._EventTick.Reset ();
                    }
                }
            }
            if (tickAcquired) {
                try {

                TotalEventArgs totalEventAll = null;
                // Kept sorted so BinarySearch works, and each entry is a category to send at the
                // end of the tick. Example: searching ["A","C"] for "B" returns ~1, and inserting
                // at 1 keeps the order.
                List<string> queryCategories = new List<string> ();

                // This rebuild phase runs only after the setter signalled a change, and the flag
                // is cleared at its end.
                if (this._EventNotifyChanged.WaitOne (0, false)) {
                    lock (this._mapCategoryToSink) {

                        this._tick_mapCategoryToTotalEvent.Clear ();
                        this._tick_mapCategoryToNotify.Clear ();

                        // The copy constructor takes the default comparer, so category keys in
                        // this copy match case-sensitively, unlike the original.
                        this._tick_mapSinkToNotify = new Dictionary<Guid, List<GartelixViewControllerEvents>> (this._mapSinkToNotify);
                        this._tick_mapCategoryToSink = new Dictionary<string, IMessageSinkController> (this._mapCategoryToSink);

                        List<GartelixViewControllerEvents> notifies;
                        lock (this.SyncNotify) {
                            // The listener list is copied under SyncNotify so AddNotify and
                            // RemoveNotify can run while this loop walks the copy.
                            notifies = new List<GartelixViewControllerEvents> (this._notifyList);
                        }
                        int notifyListCount = notifies.Count;
                        if (notifyListCount > 0) {
                            for (int i = 0; i < notifyListCount; ++i) {
                                GartelixViewControllerEvents notify = notifies[i];
                                string [] categories = notify.Categories;
                                foreach (string category in categories) {
                                    // Categories with no sink get tally totals only. One
                                    // TotalEventArgs is created per category and shared by every
                                    // listener that names it.
                                    if (!this._tick_mapCategoryToSink.ContainsKey (category)) {
                                        if (!this._tick_mapCategoryToNotify.ContainsKey (category)) {
                                            TotalEventArgs totalEventArgs = new TotalEventArgs ();
                                            totalEventArgs.CategoryID = category;
                                            this._tick_mapCategoryToNotify.Add (category, new List<GartelixViewControllerEvents> ());
                                            this._tick_mapCategoryToTotalEvent.Add (category, totalEventArgs);
                                            long totalFiles;
                                            long totalBytes;
                                            // Tally statistics come from the view's source device
                                            // for this category.
                                            TallyManager.Instance.GetCategoryStats (
                                                this._backupViewProgress.SourceDevice,
                                                category,
                                                out totalFiles,
                                                out totalBytes
                                            );
                                            totalEventArgs.TotalFiles = totalFiles;
                                            totalEventArgs.TotalBytes = totalBytes;
                                        }
                                        this._tick_mapCategoryToNotify[category].Add (notify);
                                        int ix = queryCategories.BinarySearch (category);
                                        if (ix < 0) {
                                            queryCategories.Insert (~ix, category); // to be queried
                                        }
                                    }
                                }
                            }
                        }

                        // If some listener named this hard-coded category id, its args serve as an
                        // aggregate that collects sums across every sink below.
                        this._tick_mapCategoryToTotalEvent.TryGetValue ("34316E5D-D769-4F57-8FAF-DCA62429CF9F", out totalEventAll);

                        // Each sink category gets a fresh args object with totals, completed
                        // counts and pending counts, unless one already exists for that key.
                        foreach (KeyValuePair<string, IMessageSinkController> kvp in this._tick_mapCategoryToSink) {
                            if (!this._tick_mapCategoryToTotalEvent.ContainsKey (kvp.Key)) {
                                TotalEventArgs totalEventArgs = new TotalEventArgs ();
                                totalEventArgs.CategoryID = kvp.Key;
                                long completedFiles = GetTotalFiles (kvp.Value);
                                long completedBytes = GetTotalBytes (kvp.Value);
                                long totalFiles;
                                long totalBytes;
                                TallyManager.Instance.GetCategoryStats (
                                    this._backupViewProgress.SourceDevice,
                                    kvp.Key,
                                    out totalFiles,
                                    out totalBytes
                                );
                                totalEventArgs.TotalFiles = totalFiles;
                                totalEventArgs.TotalBytes = totalBytes;

                                if( totalEventAll!=null ){
                                    totalEventAll.TotalFiles += totalEventArgs.TotalFiles;
                                    totalEventAll.TotalBytes+= totalEventArgs.TotalBytes;
                                }


                                totalEventArgs.CompletedFiles = completedFiles;
                                totalEventArgs.CompletedBytes = completedBytes;

                                if( totalEventAll !=null ){
                                    totalEventAll.CompletedFiles += completedFiles;
                                    totalEventAll.CompletedBytes += completedBytes;
                                }
                                // Pending is clamped at zero. For example, 100 total files with
                                // 120 completed gives 0, not -20.
                                totalEventArgs.PendingBytes = Math.Max( 0, totalEventArgs.TotalBytes - completedBytes );
                                totalEventArgs.PendingFiles = Math.Max( 0, totalEventArgs.TotalFiles - completedFiles );

                                this._tick_mapCategoryToTotalEvent.Add (kvp.Key, totalEventArgs);
                                int ix = queryCategories.BinarySearch (kvp.Key);

                                if (ix < 0) {
                                    queryCategories.Insert (~ix, kvp.Key); // to be queried
                                }

                                // While a backup is marked running, this sink's Begin handler is
                                // removed so it cannot report Started again. The handler is
                                // re-added when Finished is reported.
                                if (!this._EventBackupStarted.WaitOne (0, true)) {
                                    kvp.Value.OnProcessingBegin -= new ProcessingEventHandler (this.OnProcessingBegin);
                                }
                            }
                        }
                        // Cleared only after the snapshots and args are complete, so a setter call
                        // that lands in the meantime signals again for the next tick.
                        this._EventNotifyChanged.Reset ();

                    }
                }

                // Read again because the rebuild block above may not have run this tick.
                this._tick_mapCategoryToTotalEvent.TryGetValue ("34316E5D-D769-4F57-8FAF-DCA62429CF9F", out totalEventAll);

                // The tally phase runs once per TallyProgress signal. It compares fresh stats with
                // the values kept in the args from earlier ticks.
                if (this._EventTallyChanged.WaitOne (0, false)) {
                    this._EventTallyChanged.Reset ();

                    // The aggregate totals are zeroed here and rebuilt from the sink categories
                    // below; tally-only categories are not added to it.
                    if (totalEventAll != null) {
                        totalEventAll.TotalFiles = 0;
                        totalEventAll.TotalBytes = 0;
                    }

                    foreach (KeyValuePair<string, List<GartelixViewControllerEvents>> kvp in this._tick_mapCategoryToNotify) {
                        TotalEventArgs totalEventArgs;
                        if (this._tick_mapCategoryToTotalEvent.TryGetValue (kvp.Key, out totalEventArgs)) {
                            long totalFiles;
                            long totalBytes;
                            TallyManager.Instance.GetCategoryStats (
                                this._backupViewProgress.SourceDevice,
                                kvp.Key,
                                out totalFiles,
                                out totalBytes
                            );

                            // Only a category whose totals differ from the last values stored is
                            // queued for sending.
                            if (totalEventArgs.TotalFiles != totalFiles
                                || totalEventArgs.TotalBytes != totalBytes)
                            {
                                totalEventArgs.TotalFiles = totalFiles;
                                totalEventArgs.TotalBytes = totalBytes;

                                int ix = queryCategories.BinarySearch (kvp.Key);

                                if (ix < 0) {
                                    queryCategories.Insert (~ix, kvp.Key); // to be queried
                                }
                            }
                        }
                    }

                    foreach (KeyValuePair<string, IMessageSinkController> kvp in this._tick_mapCategoryToSink) {
                        TotalEventArgs totalEventArgs;
                        if (this._tick_mapCategoryToTotalEvent.TryGetValue (kvp.Key, out totalEventArgs)) {
                            long totalFiles;
                            long totalBytes;
                            TallyManager.Instance.GetCategoryStats (
                                this._backupViewProgress.SourceDevice,
                                kvp.Key,
                                out totalFiles,
                                out totalBytes
                            );

                            if (totalEventArgs.TotalFiles != totalFiles || totalEventArgs.TotalBytes != totalBytes) {
                                totalEventArgs.TotalFiles = totalFiles;
                                totalEventArgs.TotalBytes = totalBytes;

                                int ix = queryCategories.BinarySearch (kvp.Key);

                                if (ix < 0) {
                                    queryCategories.Insert (~ix, kvp.Key); // to be queried							
                                }
                            }

                            if (totalEventAll != null) {
                                // This condition holds whenever the sink's total is non-zero. So
                                // each such sink adds to the aggregate and queues it; for example,
                                // an aggregate of 0 plus a sink with 40 files becomes 40.
                                if (totalEventAll.TotalFiles != totalEventAll.TotalFiles + totalFiles
                                    || totalEventAll.TotalBytes != totalEventAll.TotalBytes + totalBytes)
                                {
                                    totalEventAll.TotalFiles += totalFiles;
                                    totalEventAll.TotalBytes += totalBytes;

                                    int ix = queryCategories.BinarySearch (totalEventAll.CategoryID);
                                    if (ix < 0) {
                                        queryCategories.Insert (~ix, totalEventAll.CategoryID); // to be queried							
                                    }
                                }
                            }
                        }
                    }
                }

                // The aggregate's completed counts are rebuilt from zero on every tick, since the
                // loop below adds each sink's counts again.
                if (totalEventAll != null) {
                    totalEventAll.CompletedFiles = 0;
                    totalEventAll.CompletedBytes = 0;
                }

                // The completion phase runs on every tick for every sink category, reading live
                // counts from the sink.
                foreach( KeyValuePair<string, IMessageSinkController> kvp in this._tick_mapCategoryToSink ){

                    TotalEventArgs totalEventArgs;
                    if (this._tick_mapCategoryToTotalEvent.TryGetValue (kvp.Key, out totalEventArgs)) {
                        try {

                            long totalNotDeletedTipFiles = this.GetTotalFiles (kvp.Value);
                            long totalNotDeletedTipBytes = this.GetTotalBytes (kvp.Value);

                            if (totalEventArgs.CompletedFiles != totalNotDeletedTipFiles
                                || totalEventArgs.CompletedBytes != totalNotDeletedTipBytes)
                            {
                                totalEventArgs.CompletedFiles = totalNotDeletedTipFiles;
                                totalEventArgs.CompletedBytes = totalNotDeletedTipBytes;

                                int ix = queryCategories.BinarySearch (kvp.Key);

                                if (ix < 0) {
                                    queryCategories.Insert (~ix, kvp.Key); // to be queried
                                }
                            }

                            // As with the totals, a non-zero count from this sink always adds to
                            // the aggregate and queues it.
                            if( totalEventAll!=null ){
                                if (totalEventAll.CompletedFiles != totalEventAll.CompletedFiles + totalNotDeletedTipFiles
                                    || totalEventAll.CompletedBytes != totalEventAll.CompletedBytes + totalNotDeletedTipBytes)
                                {
                                    totalEventAll.CompletedFiles += totalNotDeletedTipFiles;
                                    totalEventAll.CompletedBytes += totalNotDeletedTipBytes;

                                    int ix = queryCategories.BinarySearch (totalEventAll.CategoryID);
                                    if (ix < 0) {
                                        queryCategories.Insert (~ix, totalEventAll.CategoryID); // to be queried
                                    }
                                }

                            }


                            // Pending is total minus the live completed count, clamped at zero
                            // when stored.
                            if (totalEventArgs.PendingBytes != totalEventArgs.TotalBytes - totalNotDeletedTipBytes
                                || totalEventArgs.PendingFiles != totalEventArgs.TotalFiles - totalNotDeletedTipFiles)
                            {
                                totalEventArgs.PendingBytes = Math.Max (0, totalEventArgs.TotalBytes - totalNotDeletedTipBytes);
                                totalEventArgs.PendingFiles = Math.Max (0, totalEventArgs.TotalFiles - totalNotDeletedTipFiles);
                                int ix = queryCategories.BinarySearch (kvp.Key);

                                if (ix < 0) {
                                    queryCategories.Insert (~ix, kvp.Key); // to be queried
                                }
                            }

                            // The last backup time is a settings string keyed by the sink id, from
                            // section "Instance" and key "LastUpdateTime", with an empty default.
                            totalEventArgs.LastBackupDate = InstanceManager.Instance.GetSettingStr (
                                kvp.Value.GetMessageSinkId ().ToString (),
                                "Instance",
                                "LastUpdateTime",
                                string.Empty
                            );

                            if (!notify_running) {
                                if (BackupEngine.Instance.GetSelected (kvp.Value.GetMessageSinkId ())) {
                                    // Masking with 127 keeps the low seven status bits. A selected
                                    // sink without the Ready bit counts as busy, and once one is
                                    // found the rest are not checked.
                                    StatusCode status = kvp.Value.GetStatus () & (StatusCode)127;
                                    if ((status & StatusCode.Ready) != StatusCode.Ready) {
                                        notify_running = true;
                                    }
                                }
                            }

                            // A queued sink category goes to the listeners filed under its sink
                            // id, not to those looked up by category name.
                            int searchresult = queryCategories.BinarySearch (kvp.Key);
                            if (searchresult >= 0) {
                                List<GartelixViewControllerEvents> viewControllerEventsList;
                                if (this._tick_mapSinkToNotify.TryGetValue (kvp.Value.GetMessageSinkId (), out viewControllerEventsList)) {
                                    foreach (GartelixViewControllerEvents notify in viewControllerEventsList) {
                                        notify.OnTotalEvent (this, totalEventArgs);
                                    }
                                }
                            }
                        }
                        catch (ObjectDisposedException) { } // sink might disappear
                    }
                }


                // Second send loop, for the tally-only categories. The hard-coded category below
                // gets its bytes from the backup drive.
                foreach( KeyValuePair<string, List<GartelixViewControllerEvents>> kvp  in  this._tick_mapCategoryToNotify){
                    TotalEventArgs totalEventArgs;
                    if(this._tick_mapCategoryToTotalEvent.TryGetValue (kvp.Key, out totalEventArgs)){


                        // update the pending files/bytes
                        if (string.Compare ("3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2", kvp.Key, true) == 0
                            && !string.IsNullOrEmpty (this._backupViewProgress.BackupDevice)) {
                            // Only when the aggregate was queued this tick: its TotalBytes becomes
                            // used space on the backup drive minus the aggregate's completed
                            // bytes. For example, 500 GB total and 200 GB free give 300 used;
                            // minus 120 completed gives 180.
                            try {
                                if (totalEventAll != null) {
                                    int ix = queryCategories.BinarySearch (totalEventAll.CategoryID);
                                    if (ix >= 0) {
                                        totalEventArgs.TotalBytes = 0;

                                        DriveInfo d = new DriveInfo (this._backupViewProgress.BackupDevice);
                                        totalEventArgs.TotalBytes = d.TotalSize - d.AvailableFreeSpace;

                                        totalEventArgs.TotalBytes -= totalEventAll.CompletedBytes;

                                        ix = queryCategories.BinarySearch (totalEventArgs.CategoryID);
                                        if (ix < 0) {
                                            queryCategories.Insert (~ix, totalEventArgs.CategoryID); // to be queried							
                                        }
                                    }
                                }
                            } catch (DriveNotFoundException) {
                                // A missing backup drive is reported as Unavailable. The busy flag
                                // is cleared and the loop stops, so later tally-only categories
                                // are not sent this tick; any other exception here is ignored.
                                BackupEventArgs backupEventArgs = new BackupEventArgs (BackupStatusCode.Unavailable);
                                this._backupViewProgress.OnBackupEvent (this, backupEventArgs);
                                notify_running = false;
                                break;
                            } catch { }
                        }

                        int searchresult = queryCategories.BinarySearch (totalEventArgs.CategoryID);
                        if (searchresult >= 0) {
                            foreach (GartelixViewControllerEvents notify in kvp.Value) {
                                notify.OnTotalEvent (this, totalEventArgs);
                            }
                        }
                    }
                }
                // With no busy sink while a backup is marked running, Finished is reported, the
                // flag returns to "not running" and every sink's Begin handler is re-attached.
                // This also follows an Unavailable report in the same tick.
                if( !notify_running ){
                    if( !this._EventBackupStarted.WaitOne(0,true)){
                        BackupEventArgs backupEventArgs = new BackupEventArgs (BackupStatusCode.Finished);
                        this._backupViewProgress.OnBackupEvent (this, backupEventArgs);
                        this._EventBackupStarted.Set();
                        foreach (KeyValuePair<string, IMessageSinkController> kvp in this._tick_mapCategoryToSink) {
                            kvp.Value.OnProcessingBegin += new ProcessingEventHandler (this.OnProcessingBegin);
                        }
                    }
                }else if (this.UpdateViews) {
                    // While a sink is busy and views are updating, another one-shot tick is armed
                    // one second later.
                    this._stateTimer.Change (1000, -1);
                }
                } finally {
                    // Releases the gate for the next tick, even when the work above throws.
                    this._EventTick.Set ();
                }
            }
        }

        #region variables

        /// <summary>
        /// Used only as a one-shot timer; each Change(1000, -1) schedules exactly one OnTick.
        /// </summary>
        protected System.Threading.Timer _stateTimer;

        /// <summary>
        /// Listeners keyed by sink id, built by the setter; OnTick reads only its copy.
        /// </summary>
        protected Dictionary<Guid, List<GartelixViewControllerEvents>> _mapSinkToNotify;
        protected Dictionary<string, IMessageSinkController> _mapCategoryToSink;
        /// <summary>
        /// Cleared by the setter along with the other maps.
        /// </summary>
        protected Dictionary<string, Totals> _mapCategoryToTotals;

        protected ManualResetEvent _EventNotifyChanged;
        protected ManualResetEvent _EventTallyChanged;
        protected ManualResetEvent _EventBackupStarted;
        protected ManualResetEvent _EventTick;

        /// <summary>
        /// Kept between ticks and cleared only on a rebuild, so the change checks compare against
        /// the values sent before.
        /// </summary>
        protected Dictionary<string, TotalEventArgs> _tick_mapCategoryToTotalEvent;

        protected Dictionary<Guid, List<GartelixViewControllerEvents>> _tick_mapSinkToNotify;
        protected Dictionary<string, IMessageSinkController> _tick_mapCategoryToSink;
        protected Dictionary<string, List<GartelixViewControllerEvents>> _tick_mapCategoryToNotify;

        #endregion

        #endregion
    }

}
