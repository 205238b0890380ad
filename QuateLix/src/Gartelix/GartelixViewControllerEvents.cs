/*
 * Holds two events, one for total updates and one for backup status, plus the filters that decide
 * which totals a listener wants. Subscriptions change under one lock, and the raise methods call
 * each handler in turn, catching its exceptions so later handlers still run. A sorted,
 * case-insensitive list of watched categories and a case-insensitive map from plan to category
 * share a second lock; registering a plan also adds its category to the list, so a category can
 * match through either. Source and backup device paths are kept ending in the directory separator.
 */
using System;
using System.Collections.Generic;

namespace QuateLix.Gartelix
{
    public sealed class GartelixViewControllerEvents
    {
        private event EventHandler<TotalEventArgs> _TotalEvent;
        private event EventHandler<BackupEventArgs> _BackupEvent;

        public event EventHandler<TotalEventArgs> TotalEvent
        {
            add
            {
                lock (objectLock)
                {
                    _TotalEvent += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _TotalEvent -= value;
                }
            }
        }

        public event EventHandler<BackupEventArgs> BackupEvent
        {
            add
            {
                lock (objectLock)
                {
                    _BackupEvent += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    _BackupEvent -= value;
                }
            }
        }

        private Object objectLock = new Object(); // synchronize access to events

        /// <summary>
        /// Walks the invocation list and calls each handler separately; an exception from one
        /// handler is swallowed and the rest are still called, so the caller never sees handler
        /// failures.
        /// </summary>
        public void OnTotalEvent(object sender, TotalEventArgs e)
        {
            if (_TotalEvent != null)
            {
                Delegate[] DelList = _TotalEvent.GetInvocationList();
                foreach (Delegate aDel in DelList)
                {
                    EventHandler<TotalEventArgs> ev = aDel as EventHandler<TotalEventArgs>;
                    if (ev != null)
                    {
                        try
                        {
                            ev(sender, e);
                        }
                        catch
                        {
                            // Nothing to do here, just making sure everyone gets the event

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as OnTotalEvent for backup status: subscribers are called in list order and
        /// their exceptions are dropped.
        /// </summary>
        public void OnBackupEvent(object sender, BackupEventArgs e)
        {
            if (_BackupEvent != null)
            {
                Delegate[] DelList = _BackupEvent.GetInvocationList();
                foreach (Delegate aDel in DelList)
                {
                    EventHandler<BackupEventArgs> ev = aDel as EventHandler<BackupEventArgs>;
                    if (ev != null)
                    {
                        try
                        {
                            ev(sender, e);
                        }
                        catch
                        {
                            // Nothing to do here, just making sure everyone gets the event

                        }
                    }
                }
            }
        }


        #region Filters for Events

        /// <summary>
        /// Keeps _watchGUID sorted under the case-insensitive comparer. On a miss, BinarySearch
        /// returns the complement of the insertion point, so inserting at ~idx keeps the order.
        /// Example: with [Alpha, Gamma], searching beta gives -2, ~-2 is 1, and beta lands between
        /// them; adding ALPHA is a hit and is skipped, so names differing only in case are stored
        /// once.
        /// </summary>
        public void AddWatchGUID(string category)
        {
            int idx;
            // Synchronize access
            lock (SyncRoot)
            {
                idx = _watchGUID.BinarySearch(category, StringComparer.InvariantCultureIgnoreCase);
                if (idx < 0) // not in list?
                {
                    _watchGUID.Insert(~idx, category);
                }
            }
        }

        public void RemoveAllWatchGUID()
        {
            // Synchronize access
            lock (SyncRoot)
            {
                _watchGUID.Clear();
            }
        }

        /// <summary>
        /// Adds never store case-insensitive duplicates, so removing the one match takes the
        /// category out entirely; an absent category is ignored.
        /// </summary>
        public void RemoveWatchGUID(string category)
        {
            int idx;
            // Synchronize access
            lock (SyncRoot)
            {
                idx = _watchGUID.BinarySearch(category, StringComparer.InvariantCultureIgnoreCase);
                if (idx >= 0) // found removal
                {
                    _watchGUID.RemoveAt(idx);
                }
            }
        }

        // Returns true if the category has been requested
        public bool WantsCategoryTotals(string category)
        {
            bool bContains = false;
            // Synchronize access
            lock (SyncRoot)
            {
                bContains = _watchGUID.BinarySearch(category, StringComparer.InvariantCultureIgnoreCase) >= 0;
            }
            return bContains;
        }

        /// <summary>
        /// Returns a copy taken under the lock, unlike Watches, so callers can enumerate it while
        /// other threads change the list.
        /// </summary>
        public string[] Categories
        {
            get
            {
                lock (SyncRoot)
                {
                    return _watchGUID.ToArray();
                }
            }
        }

        public string[] Plans
        {
            get
            {
                List<string> planList = new List<string>();
                // Synchronize access
                lock (SyncRoot)
                {
                    planList.AddRange(_mapPlan2Cateory.Keys);
                }

                return planList.ToArray();
            }
        }

        public bool WantsPlanTotals(string planID)
        {
            bool bContains = false;
            // Synchronize access
            lock (SyncRoot)
            {
                bContains = _mapPlan2Cateory.ContainsKey(planID);
            }
            return bContains;
        }

        /// <summary>
        /// True whenever the plan is registered, whatever categoryID is; otherwise falls back to
        /// the category list. Example: after AddWatchPlanAndCategory("P1", "Docs"),
        /// WantsTotals("p1", "x") is true through the case-insensitive map and WantsTotals("P9",
        /// "docs") is true through the list.
        /// </summary>
        public bool WantsTotals(string planID, string categoryID)
        {
            bool bContains = false;
            // Synchronize access
            lock (SyncRoot)
            {
                if (_mapPlan2Cateory.ContainsKey(planID))
                {
                    bContains = true;
                }
                else
                {
                    // there wasn't a plan so check watchguids
                    bContains = _watchGUID.BinarySearch(categoryID, StringComparer.InvariantCultureIgnoreCase) >= 0;
                }
            }

            return bContains;

        }


        /// <summary>
        /// Linear scan comparing map values case-insensitively; returns the first plan met in
        /// enumeration order, or an empty string when no plan maps to the category.
        /// </summary>
        public string PlanFromCategory(string categoryID)
        {

            // Synchronize access
            lock (SyncRoot)
            {
                string plan = string.Empty;

                foreach (KeyValuePair<string, string> pair in _mapPlan2Cateory)
                {
                    if (string.Compare(categoryID, pair.Value, true) == 0)
                    {
                        // Found it, could be more the one plan for a category
                        plan = pair.Key;
                        break;
                    }
                }

                return plan;
            }
        }
        /// <summary>
        /// TryGetValue sets the out value to null on a miss, so an unknown plan yields null rather
        /// than the empty string assigned below.
        /// </summary>
        public string CategoryFromPlan(string planID)
        {

            // Synchronize access
            lock (SyncRoot)
            {
                string category = string.Empty;
                _mapPlan2Cateory.TryGetValue(planID, out category);

                return category;
            }
        }

        #endregion

        /// <summary>
        /// The nested lock in AddWatchGUID is taken by the same thread, which Monitor allows, so
        /// the map and list change together. The first category given for a plan wins; later calls
        /// for that plan, in any letter case, change nothing.
        /// </summary>
        public void AddWatchPlanAndCategory(string planID, string category)
        {

            // Synchronize access
            lock (SyncRoot)
            {
                // A given category may have multiple plans but do not allow multiple entries for a plan
                if (!_mapPlan2Cateory.ContainsKey(planID))
                {
                    _mapPlan2Cateory.Add(planID, category);
                    AddWatchGUID(category);
                }
            }
        }
        /// <summary>
        /// Clears only the plan map; categories that plans added to the watch list stay until
        /// RemoveAllWatchGUID or RemoveWatchGUID removes them.
        /// </summary>
        public void RemoveAllWatchPlanAndCategory()
        {
            // Synchronize access
            lock (SyncRoot)
            {
                _mapPlan2Cateory.Clear();
            }
        }

        /// <summary>
        /// Read-only wrapper over the live list, returned without locking, so it reflects later
        /// adds and removes.
        /// </summary>
        public IList<string> Watches
        {
            get
            {
                return _watchGUID.AsReadOnly();
            }
        }

        /// <summary>
        /// The setter appends the platform directory separator when it is missing, e.g. C:\Data
        /// becomes C:\Data\ on Windows; null and empty values are stored unchanged. BackupDevice
        /// below follows the same rule.
        /// </summary>
        public string SourceDevice
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                if (!string.IsNullOrEmpty(_source))
                {
                    if (!_source.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        _source = string.Format("{0}{1}", _source, System.IO.Path.DirectorySeparatorChar);
                    }
                }
            }
        }

        public string BackupDevice
        {
            get
            {
                return _backup;
            }
            set
            {
                _backup = value;
                if (!string.IsNullOrEmpty(_backup))
                {
                    if (!_backup.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        _backup = string.Format("{0}{1}", _backup, System.IO.Path.DirectorySeparatorChar);
                    }
                }
            }
        }

        // Private Members
        private List<string> _watchGUID = new List<string>();
        /// <summary>
        /// Keys are compared case-insensitively, so plan IDs that differ only in case count as one
        /// plan.
        /// </summary>
        private Dictionary<string, string> _mapPlan2Cateory = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase); // Map key plan and value category
        /// <summary>
        /// Guards the list and the map; it is separate from objectLock, which only guards event
        /// subscription.
        /// </summary>
        private object SyncRoot = new Object(); // synchronization object
        private string _source = string.Empty;
        private string _backup = string.Empty;
    }
}
