/*
 * Runs queued restore jobs on a background thread and reports their progress through the Notify
 * event. Start resets the shared events and launches the thread. Run first has each job build its
 * item list, then reports the summed total. It then dequeues one job at a time and calls Restore,
 * which starts a RestoreCommand whose callbacks arrive in OnNotify. OnNotify clears _job on Done
 * or Cancelled, which ends Run's 500 ms polling loop, and records failures that go out in the
 * final Done or Cancelled message. Each RestoreJob turns the enabled Include processing rules for
 * its controller's sink into RestoreItems by walking the provider's folders and extension lists.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Tanagra.Utility;
using Tanagra.DataClad;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;
using Tanagra.BMU.BusinessLogic;

namespace QuateLix.Gartelix
{
	[Obsolete]
    public class RestoreProcess
    {
        /// <summary>
        /// Failures recorded by OnNotify, read by Errors and the final notification; nothing in the
        /// class clears this list, so it keeps entries across runs.
        /// </summary>
        private List<RestoreProgressEventArgs> _failed = new List<RestoreProgressEventArgs>();

        public RestoreProcess()
        {
            _queue = new Queue<RestoreJob>();
        }

        /// <summary>
        /// All three events are static, so they are shared by every RestoreProcess instance; Stop
        /// or Cancel affects whichever instance is running.
        /// </summary>
        private static ManualResetEvent _EventStop = new ManualResetEvent(false);
        /// <summary>
        /// Starts signaled, so Stopped reports true before any Start; Start resets it and the
        /// thread sets it once Run returns.
        /// </summary>
        private static ManualResetEvent _EventStopped = new ManualResetEvent(true);
        private static ManualResetEvent _EventCancel = new ManualResetEvent(false);

        public class ProgressEventArgs : EventArgs
        {
            public enum MessageTypes
            {
                Total,
                Progress,
                Done,
                Cancelled,
            }

            /// <summary>
            /// Failures are copied in at construction, and Failed hands out a fresh array each
            /// time, so receivers can't change this list.
            /// </summary>
            private List<RestoreProgressEventArgs> _failed = new List<RestoreProgressEventArgs>();
            protected int _totalFiles;
            protected MessageTypes _type;

            public ProgressEventArgs(MessageTypes type)
            {
                _type = type;
                _totalFiles = 0;
            }

            public ProgressEventArgs(MessageTypes type, RestoreProgressEventArgs[] failed)
            {
                _type = type;
                _totalFiles = 0;
                _failed.AddRange(failed);
            }

            /// <summary>
            /// Only the Total message carries a count; the other constructors leave it at zero.
            /// </summary>
            public ProgressEventArgs(MessageTypes type, int totalFiles)
            {
                _type = type;
                _totalFiles = totalFiles;
            }

            public RestoreProgressEventArgs[] Failed
            {
                get { return _failed.ToArray(); }
            }

            public int TotalFiles
            {
                get { return _totalFiles; }
            }

            public MessageTypes MessageType
            {
                get { return _type; }
            }
        }

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);

        /// <summary>
        /// Backing delegate for Notify, invoked directly by Run and OnNotify.
        /// </summary>
        private ProgressEventHandler ck;
        private RestoreJob _job;

        public event ProgressEventHandler Notify
        {
            // Synchronized locks the instance for the whole accessor, so concurrent add and remove
            // calls don't lose each other's handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                ck += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                ck -= value;
            }
        }

        public static void Stop()
        {
            _EventStop.Set();
        }
        public static bool Stopped()
        {
            bool isStopped = false;
            // A zero timeout polls without blocking.
            if (_EventStopped.WaitOne(0, true))
            {
                isStopped = true;
            }
            return isStopped;
        }
        public static void Cancel()
        {
            _EventCancel.Set();
        }

        public RestoreProgressEventArgs[] Errors
        {
            get { return _failed.ToArray(); }
        }


        /// <summary>
        /// Bridges RestoreCommand callbacks into this class's own messages. Progress is forwarded
        /// without a count. Done and Cancelled clear _job, which releases Run's wait loop. Failed
        /// is kept only when its args are RestoreProgressEventArgs. Other types are ignored.
        /// </summary>
        private void OnNotify(object sender, Tanagra.Utility.ProgressEventArgs args)
        {
            switch ((RestoreCommand.MessageTypes)args.Type)
            {
                case RestoreCommand.MessageTypes.Progress:
                    if (ck != null)
                        ck(sender, new ProgressEventArgs(ProgressEventArgs.MessageTypes.Progress));
                    break;
                case RestoreCommand.MessageTypes.Done:
                    _job = null;
                    break;
                case RestoreCommand.MessageTypes.Cancelled:
                    _job = null;
                    break;
                case RestoreCommand.MessageTypes.Failed:
                    RestoreProgressEventArgs failed = args as RestoreProgressEventArgs;
                    if (failed != null)
                        _failed.Add(failed);
                    break;
            }
        }

        private Queue<RestoreJob> _queue = null;

        public void EnqueueJob(RestoreJob job)
        {
            _queue.Enqueue(job);
        }

        /// <summary>
        /// Thread entry point; _EventStopped is set after Run returns, including its early return
        /// on cancel.
        /// </summary>
        private static void ThreadFunction(object data)
        {
            RestoreProcess inst = data as RestoreProcess;
            inst.Run();
            _EventStopped.Set();
        }

        public void Start()
        {
            // All three events are reset before the thread starts, so an earlier Stop or Cancel
            // doesn't end the new run at once.
            _EventStop.Reset();
            _EventCancel.Reset();
            _EventStopped.Reset();

            Thread curThread = new Thread(ThreadFunction);
            curThread.Start(this);
        }

        protected void Run()
        {
            int totalItems = 0;
            // The first pass enumerates the queue without dequeuing; a cancel here returns from
            // Run before the Total and the final notification are sent.
            foreach (RestoreJob job in _queue)
            {
                if (_EventCancel.WaitOne(0, true))
                    return;

                job.BuildRestoreItems();
                totalItems += job.TotalItems;
            }

            // Total is sent once, before any job is restored.
            if (ck != null)
                ck(this, new ProgressEventArgs(ProgressEventArgs.MessageTypes.Total, totalItems));

            while (_queue.Count > 0)
            {
                // A job is dequeued only when none is active; _job is cleared by OnNotify or by
                // Restore itself.
                if (_job == null)
                {
                    _job = _queue.Dequeue();
                    if (_job != null)
                    {
                        _job.Restore(this);
                    }
                }

                // Waits on the command's Done or Cancelled callback. If Restore returns without
                // creating a command, it clears _job itself so this loop moves on.
                while (_job != null)
                {
                    // Cancel stops the active job's command, empties the queue and sets the stop
                    // event, so both loops exit.
                    if (_EventCancel.WaitOne(0, true))
                    {
                        if (_job != null)
                        {
                            _job.Cancel();
                        }
                        _queue.Clear();
                        _EventStop.Set();
                    }

                    // Stop only ends the polling; it doesn't call Cancel on the active job.
                    if (_EventStop.WaitOne(0, true))
                        break;

                    // The job's completion is checked every 500 ms.
                    Thread.Sleep(500);
                }

                if (_EventStop.WaitOne(0, true))
                    break;
            }

            // The final message is Cancelled when the cancel event is set, otherwise Done
            // (including after Stop); both carry the failures gathered so far.
            if (ck != null)
            {
                if (_EventCancel.WaitOne(0, true))
                    ck(this, new ProgressEventArgs(ProgressEventArgs.MessageTypes.Cancelled, _failed.ToArray()));
                else
                    ck(this, new ProgressEventArgs(ProgressEventArgs.MessageTypes.Done, _failed.ToArray()));
            }
        }

        public class RestoreJob
        {
            /// <summary>
            /// Separator between an instance or rule ID and a path, as in "100&lt;C:\Program Files"
            /// or "*&lt;17042858".
            /// </summary>
            private string mSplitChar = "<";

            private List<string> _excludeFiles;
            private List<string> _excludeFolders;
            private List<RestoreItem> _items;
			private IMessageSinkController _controller;
			private string _restorePath;
            ProcessingRules _rules;
			RestoreCommand _command = null;

            /// <summary>
            /// Set of upper-cased extensions (value always true), filled by GetFilters and AddRule
            /// and pruned by AddFlatFilesToRestoreItems.
            /// </summary>
            Hashtable mhtExtension = new Hashtable();

			/// <summary>
			/// Exclude arrays are copied into lists: folder entries are matched with a trailing
			/// separator by IsExcludedFolder, and file entries take the "instance&lt;path" form.
			/// </summary>
			public RestoreJob(ProcessingRules rules, IMessageSinkController controller, string restorePath, string[] excludeFolders, string[] excludeFiles)
			{
                _rules = rules;
				_controller = controller;
                _restorePath = restorePath;
                _items = new List<RestoreItem>();
                _excludeFolders = new List<string>();
                _excludeFolders.AddRange(excludeFolders);
                _excludeFiles = new List<string>();
                _excludeFiles.AddRange(excludeFiles);
            }

            private IBackupProvider Provider
            {
                // The provider is fetched from the controller on every access.
                get { return _controller.GetProvider() as IBackupProvider; }
            }

            #region Selection

            /// <summary>
            /// "*&lt;17042858" gives "17042858"; a line without the separator gives null.
            /// </summary>
            private string ExtractRuleID(string line)
            {
                string[] values = line.Split(mSplitChar.ToCharArray());
                //values: 
                //        0 [*]
                //        1 [ruleID] or [*.ext] or [(*.ext)] 
                //If the second delimiter exists, then this is a file extension not a rule ID.
                DBG.VERBOSE("RestoreSelectionForm.RestoreSelection4::ExtractRuleID() - ruleID = " + (values.Length > 1 ? values[1] : null));
                if (values.Length > 1)
                    return values[1];
                return null;
            }
            /// <summary>
            /// "*.MP3&lt;17" gives ["MP3", "17"] and "*.MP3" gives ["MP3", null]; the rule ID, when
            /// present, is what GetFilters receives.
            /// </summary>
            private string[] ExtractExtInfo(string line)
            {
                string[] values = line.Split(mSplitChar.ToCharArray());
                //values: 
                //        0 [*]
                //        1 [ruleID] or [*.ext] or [(*.ext)] 
                //If the second delimiter exists, then this is a file extension not a rule ID.
                //For example:
                //*.EXT means EXT all file in the retore path.
                //*.EXT<RULEID means EXT file under the path defined by the RULEID 
                //                             that retore selected in the last backup job.
                if (values.Length > 0 && values[0].StartsWith("*."))
                {
                    // Drops the leading "*." so only the extension remains.
                    values[0] = values[0].Substring(2);
                    if (values.Length < 2)
                    {
                        values = new string[] { values[0], null };
                    }
                }
                else
                {
                    values[0] = null;
                    values[1] = null;
                }
                DBG.VERBOSE("RestoreSelectionForm.ExtractExtInfo() - extInfo = " + values[0] + ", " + values[1]);
                return values;
            }
            /// <summary>
            /// The set is replaced only when the rule has a file-type filter; otherwise it keeps
            /// whatever an earlier rule left in it.
            /// </summary>
            private void GetFilters(string ruleID)
            {
                if(UserRuleDefine.Instance.HasFileTypeFilter(ruleID))
                {
                    mhtExtension.Clear();
                    Hashtable extensions = UserRuleDefine.Instance.GetExtensions(ruleID);
                    IDictionaryEnumerator e = extensions.GetEnumerator();
                    while (e.MoveNext())
                    {
                        ExtType extType = (ExtType)e.Value;
                        if (!mhtExtension.ContainsKey(extType.Extension.ToUpper()))
                        {
                            mhtExtension[extType.Extension.ToUpper()] = true;
                        }
                    }
                }
            }
            /// <summary>
            /// "*.BMP" gives "BMP". Otherwise it takes the text from the last "*." up to the last
            /// ")", so "(Documents *.doc *.p*t)&lt;17" gives "p*t". If either marker is missing it
            /// returns an empty string.
            /// </summary>
            private string ExtractExtension(string line)
            {
                string[] values = line.Split(mSplitChar.ToCharArray());
                //values: 
                //        0 [*]
                //        1 [ruleID] or [*.ext] or [(*.ext)] 
                //If the second delimiter exists, then this is a file extension not a rule ID.
                //For example: *.BMP or *.MP3 and so on, and *.* means everything.

                //Or got the form like:
                //Name: (Documents *.doc *xls *.p*t...)<17042858

                if (values.Length <= 0 || !values[0].StartsWith("*."))
                {
                    int idx1 = line.LastIndexOf("*.");
                    int idx2 = line.LastIndexOf(")");
                    if (idx1 == -1 || idx2 == -1) return string.Empty;

                    values[0] = line.Substring(idx1, idx2 - idx1);
                }
                DBG.VERBOSE("RestoreSelectionForm.ExtractExtension() - ext = " + values[0].Substring(2));
                return values[0].Substring(2);
            }

            private void AddFlatFilesToRestoreItems(string ext)
            {
                // With no extension, the extensions named by exclude-folder entries are removed
                // from the set first, and every remaining extension is restored.
                if (ext == null || ext == String.Empty)
                {
                    //NO file type, extract it from the excludeFolder string.
                    foreach (string excludeFolder in _excludeFolders)
                    {
                        string _ext = ExtractExtension(excludeFolder).ToUpper();
                        //Remove the excludeFolder from the ext hash table.
                        //So the ext will only contain the files that we need.
                        if (mhtExtension.Contains(_ext))
                        {
                            mhtExtension.Remove(_ext);
                        }
                    }

                    //Doing flat-out backup. So all *.* files needs to backed up.
                    //Parse *.EXT file
                    foreach (string _ext in mhtExtension.Keys)
                    {
                        AddFileExtensionToRestoreItems(_ext);
                    }
                }
                else
                {
                    //Doing regular backup. Just add the files undet "*.EXT<para>".
                    //Parse *.EXT file
                    AddFileExtensionToRestoreItems(ext);
                }
            }
            /// <summary>
            /// For each path the provider lists under the extension, every instance is offered as
            /// "instance&lt;path" unless that exact entry or its folder is excluded. An exception
            /// is logged and ends the walk for that extension.
            /// </summary>
            private void AddFileExtensionToRestoreItems(string ext)
            {
                if (ext == null || ext == String.Empty) return;

                try
                {

                    foreach (string path in Provider.EnumerateFileExtension(ext))
                    {
                        FileInstance[] instances = Provider.EnumerateInstances(path, false);
                        foreach (FileInstance instance in instances)
                        {
                            string restoreName = instance.InstanceID + mSplitChar + path;
                            if (!_excludeFiles.Contains(restoreName)
                                    && !IsExcludedFolder(Path.GetDirectoryName(path)))
                            {
                                AddRestoreFilesToRestoreItems(restoreName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR("### RestoreSelectionForm.AddFileExtensionToRestoreItems() - " + ext
                        + " - " + ex.ToString() + "");
                }
            }
            /// <summary>
            /// Parses "instance&lt;path": "*" adds every instance of the path, while a specific ID
            /// adds just that instance and stops looking.
            /// </summary>
            private void AddRestoreFilesToRestoreItems(string restoreFile)
            {
                if (restoreFile == null || restoreFile == String.Empty)
                    return;
                //restoreFile string is in the following format:
                //100<C:\Program Files

                string[] values = restoreFile.Split(mSplitChar.ToCharArray());
                if (values.Length < 2)
                {
                    return;
                }

                try
                {
                    //values[0] - instance id, values[1] - source folder
                    //so values[0] "<"values[1]
                    FileInstance[] instances = Provider.EnumerateInstances(values[1], false);
                    foreach (FileInstance instance in instances)
                    {
                        // IDs are compared as strings, so the text must match InstanceID's
                        // ToString form.
                        bool specificInstance = values[0] == instance.InstanceID.ToString();
                        if (values[0] == "*" || specificInstance)
                        {
                            // The item's name becomes the source path, which Restore later
                            // rewrites into the target path.
                            instance.Name = values[1];
                            RestoreItem item = new RestoreItem(Provider,
                                                instance.Name, instance);
                            _items.Add(item);
                            DBG.VERBOSE("RestoreSelectionForm.AddRestoreFilesToRestoreItems() - Added " + item.Path);
                        }

                        if (specificInstance)
                        {
                            // User asked only for a specific instance. Don't check for later
                            //       instances.
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DBG.ERROR("### RestoreSelectionForm.AddRestoreFilesToRestoreItems() - " + restoreFile
                        + " - " + ex.ToString() + "");
                }
            }
            /// <summary>
            /// Matching is by exact List.Contains after a trailing separator is added: "C:\Data"
            /// matches the entry "C:\Data\", but a different letter case does not.
            /// </summary>
            private bool IsExcludedFolder(string folder)
            {
                string f1 = folder;
                if (!f1.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    f1 = string.Format("{0}{1}", f1, Path.DirectorySeparatorChar);

                return _excludeFolders.Contains(f1);
            }
            /// <summary>
            /// Walks one restore folder recursively into items; cancel is checked on entry and
            /// before each file.
            /// </summary>
            private void GetRestoreItems(string restoreFolder)
            {
                if (_EventCancel.WaitOne(0, true)) return;

                if (!string.IsNullOrEmpty(restoreFolder)
                        && !IsExcludedFolder(restoreFolder))
                {
                    // Entries starting with "*" select by extension or rule rather than by folder.
                    if (restoreFolder.StartsWith("*"))
                    {
                        //This is a flat-out backup operation
                        //Check if *.EXT file.
                        string ext = null;
                        string ruleID;

                        int index = restoreFolder.IndexOf("*.");
                        // Without "*." the entry is rule-only, such as "*<17"; otherwise it
                        // carries an extension and an optional rule ID.
                        if (index < 0)
                        {
                            ruleID = ExtractRuleID(restoreFolder);
                        }
                        else
                        {
                            string[] values = ExtractExtInfo(restoreFolder);
                            ext = values[0];
                            ruleID = values[1];
                        }

                        //Found out if need to exclude any file
                        GetFilters(ruleID);

                        //AddFlatFilesToRestoreItems()for details
                        AddFlatFilesToRestoreItems(ext);
                    }
                    else
                    {
                        // "C:" becomes "C:\" because Path.Combine("C:", "a") yields the
                        // drive-relative "C:a".
                        if (restoreFolder.EndsWith(":"))
                            restoreFolder += @"\";

                        try
                        {
                            string path;

                            //Handle regurlar folders
                            //Add file in the current folder, 
                            //   if they are not in the excludeFile list.
                            string[] flatFiles = Provider.EnumerateFiles(restoreFolder);
                            foreach (string file in flatFiles)
                            {
                                //Skip backup cancelled
                                if (_EventCancel.WaitOne(0, true)) return;

                                // If the path matches an exclude entry's path part (ignoring
                                // case), each of its instances not itself excluded is added;
                                // otherwise only the latest instance is.
                                bool includes_old_instances = false;
                                path = Path.Combine(restoreFolder, file);
                                foreach (string exclude in _excludeFiles)
                                {
                                    //exclude: * or [instanceID], then the path
                                    string excludePath = exclude.Substring(exclude.IndexOf(mSplitChar) + 1);

                                    if (string.Compare(path, excludePath, true) == 0)
                                    {
                                        includes_old_instances = true;
                                        break;
                                    }
                                }

                                if (!includes_old_instances)
                                {
                                    AddRestoreFilesToRestoreItems(
                                        Provider.GetLatestInstance(path).InstanceID
                                        + mSplitChar + path);
                                }
                                else
                                {
                                    FileInstance[] instances
                                        = Provider.EnumerateInstances(path, false);
                                    foreach (FileInstance instance in instances)
                                    {
                                        string restoreName
                                            = instance.InstanceID + mSplitChar + path;
                                        if (!_excludeFiles.Contains(restoreName))
                                        { 
                                            AddRestoreFilesToRestoreItems(restoreName);
                                        }
                                    }
                                }
                            }

                            //Recursive to handle folders in the folder.
                            //   Before we check if the folder is in the excludeFolder list,
                            string[] folders = Provider.EnumerateFolders(restoreFolder);
                            foreach (string _folder in folders)
                            {
                                string folder = _folder;
                                if (folder.EndsWith(":"))
                                    folder += @"\";
                                path = Path.Combine(restoreFolder, folder);
                                if (!IsExcludedFolder(path))
                                {
                                    GetRestoreItems(path);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            DBG.ERROR("### RestoreSelectionForm.GetRestoreItems() - " + restoreFolder + " - " + ex.ToString());
                        }
                    }
                }
            }
            /// <summary>
            /// Refills the extension set when the rule has a file-type filter, then walks the
            /// rule's literal paths.
            /// </summary>
            private void AddRule(ProcessingRules.ProcessingRuleRow row)
            {
                string path = ProcessingRulesHelper.GetLiteralPathForRow(row);
                if (path != null && path.EndsWith(":"))
                    path += @"\";

                //Get filters for custom rules in tblExtension table.
                if (UserRuleDefine.Instance.HasFileTypeFilter(row.ID))
                {
                    mhtExtension.Clear();
                    if (!row.IsApplicationIDNull())
                    {
                        //For special app data types
                        UserRuleDefine.Instance.GetFileTypeExtensions(row.ID, false);
                    }
                    else
                    {
                        ProcessingRulesHelper.GetFilters(row);
                    }

                    Hashtable extensions = UserRuleDefine.Instance.GetExtensions(row.ID);
                    IDictionaryEnumerator e = extensions.GetEnumerator();
                    while (e.MoveNext())
                    {
                        ExtType extType = (ExtType)e.Value;
                        if (!mhtExtension.ContainsKey(extType.Extension.ToUpper()))
                        {
                            mhtExtension[extType.Extension.ToUpper()] = true;
                        }
                    }
                }

                PathSpec[] paths = ProcessingRulesHelper.GetActualPathsForRule(row);
                foreach (PathSpec pathSpec in paths)
                {
                    if (_EventCancel.WaitOne(0, true))
                        break;

                    // Paths starting with "*" are skipped here, so only literal folders are walked
                    // for a rule.
                    if (!pathSpec.Path.StartsWith("*"))
                    {
                        GetRestoreItems(pathSpec.Path);
                    }
                }
            }

            /// <summary>
            /// Selects rules whose ProviderID is this sink's ID and whose Action is Include, and
            /// skips disabled ones. Nothing clears _items, so each call appends.
            /// </summary>
            public void BuildRestoreItems()
            {
                string sinkId = _controller.GetMessageSinkId().ToString();
                DataRow[] rows = ((DataTable)_rules.ProcessingRule).Select(
                                        string.Format("ProviderID = '{0}' AND Action = 'Include'", sinkId));
                foreach (ProcessingRules.ProcessingRuleRow row in rows)
                {
                    if (_EventCancel.WaitOne(0, true))
                        break;

                    if (row.Enabled)
                        AddRule(row);
                }
            }

            #endregion

            public int TotalItems
            {
                get { return _items.Count; }
            }

            #region Restore

            //  This is the method that actually does the work.
            internal void Restore(RestoreProcess process)
            {
                // Builds and starts the command only once; a job that already has one does nothing
                // here.
                if (_command == null)
                {
                    Hashtable htblRestore = new Hashtable();
                    Hashtable htblPath = new Hashtable();
                    // For each selected node,
                    foreach (RestoreItem item in _items)
                    {
                        // Normalize the local path.
                        RestoreItem newItem = new RestoreItem(item.Provider, item.Path, item.Instance);
                        string localPath = null;
                        // With no restore path, every item keeps its own source path.
                        if (String.IsNullOrEmpty(_restorePath))
                        {
                            // With no restore path, each item keeps its source path.
                            localPath = newItem.Path;
                        }
                        else
                        {
                            // Under a restore path the drive colon becomes "_", so "C:\Docs\a.txt"
                            // becomes "C_\Docs\a.txt" beneath it.
                            localPath = newItem.Path.Replace(@":", @"_");
                        }

                        // The first item for a path keeps it. A later one with the same path gets
                        // its instance ID before the last extension: "C_\a.txt" with ID 7 becomes
                        // "C_\a.7.txt". The first item is then renamed too, e.g. with ID 5 to
                        // "C_\a.5.txt".
                        if (htblPath[localPath] == null)
                        {
                            newItem.Path = localPath;
                            htblPath[newItem.Path] = newItem;
                            htblRestore[newItem.Path] = newItem;
                        }
                        else
                        {
                            // Without a dot past position 0, the ID is appended: "C_\readme" with
                            // ID 7 becomes "C_\readme.7".
                            string prefix = localPath + ".";
                            string extension = "";

                            int index = localPath.LastIndexOf(".");
                            if (index > 0)
                            {
                                prefix = localPath.Substring(0, index + 1);
                                extension = localPath.Substring(index);
                            }

                            newItem.Path = prefix + newItem.Instance.InstanceID.ToString() + extension;
                            htblRestore[newItem.Path] = newItem;
                            htblPath[newItem.Path] = newItem;
                            DBG.VERBOSE("RestoreSelectionForm.DoRestore() - More than one version to restore, changed to "
                                + newItem.Path);

                            // The first holder is renamed only once: after its key is removed, a
                            // third duplicate finds nothing to rename here.
                            if (htblRestore[localPath] != null)
                            {
                                RestoreItem item1 = (RestoreItem)htblRestore[localPath];
                                htblRestore.Remove(localPath);
                                item1.Path = prefix + item1.Instance.InstanceID.ToString() + extension;
                                htblRestore[item1.Path] = item1;
                                htblPath[item1.Path] = item1;
                                DBG.VERBOSE("RestoreSelectionForm.DoRestore() - Changed to "
                                    + item1.Path);
                            }
                        }
                    }

                    // For each of the remaining files to restore, expand the name.
                    foreach (string key in htblRestore.Keys)
                    {
                        RestoreItem item = (RestoreItem)htblRestore[key];
                        // The restore path and a backslash are prefixed to every kept item.
                        if (!string.IsNullOrEmpty(_restorePath))
                        {
                            item.Path = _restorePath + @"\" + item.Path;
                            DBG.VERBOSE("RestoreSelectionForm.DoRestore() - File: " + item.Path);
                        }
                    }

                    // When the provider isn't ready, clearing the process's _job lets Run move to
                    // the next job without a command.
                    if (!Provider.ReadyToProcess(true))
                    {
                        process._job = null;
                        return;
                    }

                    _command = new RestoreCommand(htblRestore.Values, Provider);
                    // Subscribing to OnNotify before Run lets the command's Done or Cancelled
                    // callback reach the process.
                    _command.Notify += new Tanagra.Utility.ProgressEventHandler(process.OnNotify);
                    _command.Run();
                }
            }

            internal void Cancel()
            {
                // Cancel does nothing before Restore has created a command.
                if (_command != null)
                    _command.Cancel();
            }

            #endregion
        }
    }
}
