/*
 * Base controller that keeps a list of view listeners and pushes category totals to them. The
 * constructor hooks TallyManager's progress event and Dispose unhooks it. Each tally update runs
 * DoNotify, which walks every listener's watched categories and sends a TotalEventArgs. That args
 * object carries the source device's tally totals, with completed and pending counts left at zero.
 * Listeners are added and removed under SyncNotify, and an out-of-space notice from a sink becomes
 * a DiskFull backup event for every listener.
 */
using System;
using System.Collections.Generic;
using Tanagra.DataClad;
using Tanagra.DataClad.Providers;

namespace QuateLix.Gartelix {
    public class GartelixViewController : IDisposable {

        #region public interface

        /// <summary>
        /// C# runs the most-derived overrides of these Wire methods here, before any derived
        /// constructor body has run.
        /// </summary>
        public GartelixViewController () {
            this.WireTallyNotification ();
            this.WireEngineControllerNotification ();
            this.WireMessageSinkControllerNotification ();
        }

        public void Dispose () {
            this.UnwireTallyNotification ();
            this.UnwireEngineControllerNotification ();
            this.UnwireMessageSinkControllerNotification ();
        }

        /// <summary>
        /// Runs only while UpdateViews is true. Any exception is swallowed, so a listener that
        /// throws stops the remaining listeners for this call.
        /// </summary>
        public virtual void DoNotify () {
            try {
                if (this.UpdateViews) {
                    int nNotifies = this._notifyList.Count;
                    for (int nNotify = 0; nNotify < nNotifies; ++nNotify) {
                        this.DoNotify (this._notifyList[nNotify]);
                    }
                }
            }
            catch {
            }
        }

        public virtual GartelixViewControllerEvents BackupViewProgress {
            get { return this._backupViewProgress; }
            // Assignment takes notifyLock, the same lock held while a category's totals are built
            // and sent.
            set { lock (this.notifyLock) { this._backupViewProgress = value; } }
        }

        public virtual bool UpdateViews {
            get { return this._updateViews; }
            set { this._updateViews = value; }
        }

        public virtual void Reset () {
        }

        #endregion

        #region virtual methods

        protected virtual void OnMessageSinkAdded (
            object sender,
            MessageSinksChangedEventArgs args
        ) {
        }

        protected virtual void OnMessageSinkDeleted (
            object sender,
            MessageSinksChangedEventArgs args
        ) {
        }

        protected virtual void WireTallyNotification () {
            TallyManager.Instance.TallyProgress += this.OnTallyProgress;
        }

        protected virtual void OnTallyProgress (object sender, EventArgs e) {
            this.DoNotify ();
        }

        protected virtual void WireEngineControllerNotification () {
        }

        protected virtual void WireMessageSinkControllerNotification () {
        }

        protected virtual void UnwireTallyNotification () {
            TallyManager.Instance.TallyProgress -= this.OnTallyProgress;
        }

        protected virtual void UnwireEngineControllerNotification () {
        }

        protected virtual void UnwireMessageSinkControllerNotification () {
        }

        protected virtual void DoNotify(
            GartelixViewControllerEvents notify,
            string category
        ) {
            // notifyLock lets only one thread build and send category totals at a time.
            lock (this.notifyLock) {
                if (notify.WantsCategoryTotals (category)) {
                    long totalFiles = 0;
                    long totalBytes = 0;
                    long completedFiles = 0;
                    long completedBytes = 0;
                    long pendingFiles = 0;
                    long pendingBytes = 0;

                    // With no source device, the totals stay zero and zeros are still sent.
                    if (!String.IsNullOrEmpty (notify.SourceDevice)) {
                        TallyManager.Instance.GetCategoryStats (
                            notify.SourceDevice,
                            category,
                            out totalFiles,
                            out totalBytes
                        );
                    }

                    // Completed and pending counts are always zero here, with an empty date and
                    // false for the last flag; only derived controllers fill them in.
                    TotalEventArgs totalEventArgs = new TotalEventArgs (
                        category,
                        totalBytes,
                        totalFiles,
                        completedBytes,
                        pendingBytes,
                        pendingFiles,
                        completedFiles,
                        string.Empty,
                        false
                    );

                    notify.OnTotalEvent (this, totalEventArgs);
                }
            }
        }

        #endregion

        #region protected methods

        public virtual void DoNotify (
            GartelixViewControllerEvents notify
        ) {
            try {
                // Empty watch entries are skipped; each remaining entry is sent as its own
                // category.
                int watchCount = notify.Watches.Count;
                for (int i = 0; i < watchCount; ++i) {
                    string category = notify.Watches[i];
                    if (!String.IsNullOrEmpty (category)) {
                        this.DoNotify (notify, category);
                    }
                }
            }
            catch {
            }
        }

        public virtual void AddNotify (GartelixViewControllerEvents notify) {
            lock (this.SyncNotify) {
                // Contains uses Equals, so a listener already in the list is not added a second
                // time.
                if (!this._notifyList.Contains (notify)) {
                    this._notifyList.Add (notify);
                }
            }
        }

        public virtual bool RemoveNotify (GartelixViewControllerEvents notify) {
            bool removedNotify;
            lock (this.SyncNotify) {
                // Returns false when the listener was not in the list.
                removedNotify = this._notifyList.Remove (notify);
            }
            return removedNotify;
        }

        protected virtual void OnProcessingBegin (
            object sender,
            ProcessingEventArgs e
        ) {
        }

        protected virtual void OnProcessingFinish (
            object sender,
            ProcessingEventArgs e
        ) {
        }

        /// <summary>
        /// Refreshes a single category across all views, using a copy of the list taken under
        /// SyncNotify, so it can overlap with AddNotify and RemoveNotify.
        /// </summary>
        protected virtual void UpdateCategoryView (
            string category
        ) {
            List<GartelixViewControllerEvents> notifies;
            lock (this.SyncNotify) {
                notifies = new List<GartelixViewControllerEvents> (_notifyList);
            }
            int nNotifies = notifies.Count;
            for (int nNotify = 0; nNotify < nNotifies; ++nNotify) {
                this.DoNotify (notifies[nNotify], category);
            }
        }

        /// <summary>
        /// Only the Backup_OutOfSpace flag is handled; every other flag is ignored, as are senders
        /// that are not message sink controllers.
        /// </summary>
        protected void OnNotifyUser(
            object sender,
            Tanagra.DataClad.Providers.NotifyUserEventArgs e
        ) {
            IMessageSinkController messageSinkController = sender as IMessageSinkController;
            if (messageSinkController != null) {
                switch (e.Flag) {
                    case Tanagra.DataClad.Providers.NotifyUserEventArgs.NotifyUserFlag.Backup_OutOfSpace:
                        {
                            BackupEventArgs backupEventArgs = new BackupEventArgs (BackupStatusCode.DiskFull);
                            try {
                                int nNotifies = _notifyList.Count;
                                for (int nNotify = 0; nNotify < nNotifies; ++nNotify) {
                                    GartelixViewControllerEvents notify = _notifyList[nNotify];
                                    notify.OnBackupEvent (this, backupEventArgs);
                                }
                            } catch {
                            }
                        }
                        break;
                }
            }
        }

        protected GartelixViewControllerEvents _backupViewProgress;
        /// <summary>
        /// Views update by default until a caller turns this off.
        /// </summary>
        protected bool _updateViews = true;
        protected object notifyLock = new object ();
        protected List<GartelixViewControllerEvents> _notifyList = new List<GartelixViewControllerEvents> ();
        protected object SyncRoot = new object ();
        /// <summary>
        /// Guards _notifyList in AddNotify and RemoveNotify and while snapshot copies of it are
        /// taken.
        /// </summary>
        protected object SyncNotify = new object ();
        protected object objectLock = new object ();

        #endregion

    }

}
