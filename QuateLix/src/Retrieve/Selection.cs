using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Panels;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// The retrieve flow's step "Select Files" (RTRV_4A): what the chosen plans keep on the
    /// destination, as a tree of folders, files and their versions read through BackupEngine's file
    /// stores, a search by name, and the retrieve of what is ticked. A file that is already where it
    /// goes is retrieved over, skipped, or ends the retrieve, as the user answers
    /// ConfirmFileOverwriteDlg.
    /// </summary>
    public class Selection : UserControl
    {
        /// <summary>
        /// The window that owns the dialogs this step shows (set by Retrieval).
        /// </summary>
        public static IntPtr _hWndParent;

        public event EventHandler<EventArgs> RetrieveStarted;
        public event EventHandler<EventArgs> RetrieveStopped;
        public event EventHandler<EventArgs> ProgressEvent;
        public event EventHandler<EventArgs> DataSetLoaded;
        public event EventHandler<RestoreTotalEventArgs> TotalEvent;
        public event EventHandler<RestoreDestinationFullEventArgs> DestinationFull;
        public event EventHandler<SearchResultsEventArgs> SearchResults;

        /// <summary>
        /// A folder (in one or more plans' stores), a file, or one version of a file.
        /// </summary>
        protected class Entry
        {
            public List<object> Stores = new List<object>();
            public string Path;
            public bool IsFolder;
            public FileInstance Instance;

            public Entry(string path, bool isFolder)
            {
                Path = path;
                IsFolder = isFolder;
            }
        }

        // HRESULTs of ERROR_DISK_FULL and ERROR_HANDLE_DISK_FULL
        protected const int E_DISK_FULL = unchecked((int)0x80070070);
        protected const int E_HANDLE_DISK_FULL = unchecked((int)0x80070027);

        protected string _destination;
        protected string _restoreLocation;
        protected string _computerName;
        protected char _partition;
        protected string[] _instances;
        protected List<Entry> _roots = new List<Entry>();
        protected List<RestoreErrorEventArgs> _errors = new List<RestoreErrorEventArgs>();
        protected DialogResult _overwriteAll = DialogResult.None;
        protected bool _checking;

        /// <summary>
        /// An empty restore location retrieves to the original place when the backup is this
        /// computer's (computer name given), else to the retrieve folder.
        /// </summary>
        public Selection(string source, string destination, string restoreLocation, string computerName,
                         char partition, string destinationLabel, string[] instances)
        {
            InitializeComponent();

            _destination = destination;
            _restoreLocation = restoreLocation;
            _computerName = computerName;
            _partition = partition;
            _instances = instances;

            if (string.IsNullOrEmpty(_restoreLocation) && string.IsNullOrEmpty(_computerName))
                _restoreLocation = BackupEngine.Instance.RetrieveContentFolder;

            lblSearch.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_SEARCH");
            btnRetrieve.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_RETRIEVE");
        }

        public int ErrorCount
        {
            get { return _errors.Count; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            workerLoad.RunWorkerAsync(null);
        }

        /// <summary>
        /// The work area of Retrieval scrolled: this step is drawn again over its background.
        /// </summary>
        public void OnScrollWorkArea(object sender, ScrollEventArgs e)
        {
            Invalidate(true);
        }

        public void ViewErrors()
        {
            List<string> lines = new List<string>();
            foreach (RestoreErrorEventArgs error in _errors)
                lines.Add(string.Format("{0}: {1}", error.FileName, error.Message));

            ShowErrors(Control.FromHandle(_hWndParent), LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_FILESFAILEDTORETRIEVE", ErrorCount), lines);
        }

        /// <summary>
        /// A list of files that failed, with a title, in a SmartWareDialog.
        /// </summary>
        internal static void ShowErrors(IWin32Window owner, string title, List<string> lines)
        {
            SmartWareDialog dlg = new SmartWareDialog();
            dlg.btnInfo.Visible = false;
            dlg.LeftButton.Visible = false;
            dlg.Title.Text = title;
            dlg.RightButton.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_OK");
            dlg.RightButton.DialogResult = DialogResult.OK;
            dlg.CancelButton = dlg.RightButton;

            ListBox list = new ListBox();
            list.Dock = DockStyle.Fill;
            list.HorizontalScrollbar = true;
            list.Items.AddRange(lines.ToArray());
            TableLayoutPanel table = (TableLayoutPanel)dlg.Blurb.Parent;
            table.Controls.Clear();
            table.Controls.Add(list, 0, 0);

            dlg.ShowDialog(owner);
        }

        #region The tree

        /// <summary>
        /// The plans' stores and the roots of what they back up; one root node a path, whichever
        /// plans keep files under it.
        /// </summary>
        private void OnLoadWork(object sender, DoWorkEventArgs e)
        {
            string filter = e.Argument as string;
            SortedDictionary<string, Entry> roots = new SortedDictionary<string, Entry>(StringComparer.InvariantCultureIgnoreCase);

            if (_roots.Count == 0)
            {
                foreach (string instance in _instances)
                {
                    string providerID = BackupEngine.Instance.ProviderID(_destination, instance);
                    if (string.IsNullOrEmpty(providerID))
                        continue;

                    object store = BackupEngine.Instance.GetFileStore(_destination, instance, providerID);
                    foreach (string root in BackupEngine.Instance.Paths(_destination, instance))
                    {
                        Entry entry;
                        if (!roots.TryGetValue(root, out entry))
                            roots.Add(root, entry = new Entry(root, true));
                        entry.Stores.Add(store);
                    }
                }
                _roots.AddRange(roots.Values);
            }

            // A search lists the files whose name holds the text, from every root.
            List<Entry> found = new List<Entry>();
            if (!string.IsNullOrEmpty(filter))
            {
                foreach (Entry root in _roots)
                    Walk(root, filter, found, workerLoad);
            }
            e.Result = filter == null ? null : found;
        }

        private void OnLoadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (IsDisposed)
                return;

            List<Entry> found = e.Result as List<Entry>;
            treeFiles.BeginUpdate();
            treeFiles.Nodes.Clear();
            foreach (Entry entry in (found != null ? found : _roots))
                treeFiles.Nodes.Add(found != null ? FileNode(entry) : FolderNode(entry));
            treeFiles.EndUpdate();

            if (found != null)
            {
                if (SearchResults != null)
                    SearchResults(this, new SearchResultsEventArgs(found.Count));
            }
            else if (DataSetLoaded != null)
            {
                DataSetLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every file under the folder in its stores, or those whose name holds the filter.
        /// </summary>
        protected void Walk(Entry folder, string filter, List<Entry> files, BackgroundWorker worker)
        {
            foreach (object store in folder.Stores)
            {
                if (worker.CancellationPending)
                    return;

                foreach (string file in BackupEngine.Instance.EnumerateFiles(store, folder.Path))
                {
                    string path = Path.Combine(folder.Path, file);
                    if (filter == null || Path.GetFileName(path).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        Entry entry = new Entry(path, false);
                        entry.Stores.Add(store);
                        files.Add(entry);
                    }
                }

                foreach (string subFolder in BackupEngine.Instance.EnumeratePaths(store, folder.Path))
                {
                    Entry entry = new Entry(Path.Combine(folder.Path, subFolder), true);
                    entry.Stores.Add(store);
                    Walk(entry, filter, files, worker);
                }
            }
        }

        protected static string DisplayName(string path)
        {
            string name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
            return string.IsNullOrEmpty(name) ? path : name;
        }

        /// <summary>
        /// A folder's children are read when it is first opened; until then it holds one empty node.
        /// </summary>
        protected TreeNode FolderNode(Entry folder)
        {
            TreeNode node = new TreeNode(DisplayName(folder.Path));
            node.Tag = folder;
            node.Nodes.Add(new TreeNode());
            return node;
        }

        /// <summary>
        /// A file with its versions, newest first; ticking the file retrieves the newest.
        /// </summary>
        protected TreeNode FileNode(Entry file)
        {
            TreeNode node = new TreeNode(DisplayName(file.Path));
            node.Tag = file;

            List<FileInstance> instances = new List<FileInstance>(BackupEngine.Instance.EnumerateInstances(file.Stores[0], file.Path));
            instances.Sort(delegate(FileInstance a, FileInstance b) { return b.InstanceID.CompareTo(a.InstanceID); });
            foreach (FileInstance instance in instances)
            {
                Entry version = new Entry(file.Path, false);
                version.Stores.Add(file.Stores[0]);
                version.Instance = instance;
                TreeNode versionNode = new TreeNode(instance.LastWriteTimeUtc.ToLocalTime().ToString());
                versionNode.Tag = version;
                node.Nodes.Add(versionNode);
            }
            return node;
        }

        private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Entry folder = e.Node.Tag as Entry;
            if (folder == null || !folder.IsFolder || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null)
                return;

            SortedDictionary<string, Entry> folders = new SortedDictionary<string, Entry>(StringComparer.InvariantCultureIgnoreCase);
            SortedDictionary<string, Entry> files = new SortedDictionary<string, Entry>(StringComparer.InvariantCultureIgnoreCase);
            foreach (object store in folder.Stores)
            {
                foreach (string subFolder in BackupEngine.Instance.EnumeratePaths(store, folder.Path))
                {
                    string path = Path.Combine(folder.Path, subFolder);
                    Entry entry;
                    if (!folders.TryGetValue(path, out entry))
                        folders.Add(path, entry = new Entry(path, true));
                    entry.Stores.Add(store);
                }
                foreach (string file in BackupEngine.Instance.EnumerateFiles(store, folder.Path))
                {
                    string path = Path.Combine(folder.Path, file);
                    if (!files.ContainsKey(path))
                    {
                        Entry entry = new Entry(path, false);
                        entry.Stores.Add(store);
                        files.Add(path, entry);
                    }
                }
            }

            treeFiles.BeginUpdate();
            e.Node.Nodes.Clear();
            foreach (Entry entry in folders.Values)
                e.Node.Nodes.Add(FolderNode(entry));
            foreach (Entry entry in files.Values)
                e.Node.Nodes.Add(FileNode(entry));
            SetChecked(e.Node.Nodes, e.Node.Checked);
            treeFiles.EndUpdate();
        }

        /// <summary>
        /// Ticking a folder or a file ticks what it holds.
        /// </summary>
        private void OnAfterCheck(object sender, TreeViewEventArgs e)
        {
            if (!_checking)
                SetChecked(e.Node.Nodes, e.Node.Checked);
        }

        protected void SetChecked(TreeNodeCollection nodes, bool check)
        {
            _checking = true;
            foreach (TreeNode node in nodes)
            {
                node.Checked = check;
                SetChecked(node.Nodes, check);
            }
            _checking = false;
        }

        private void OnSearchKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && !workerLoad.IsBusy && !workerRetrieve.IsBusy)
            {
                e.Handled = true;
                // An empty search shows the folders again.
                workerLoad.RunWorkerAsync(txtSearch.Text.Length > 0 ? txtSearch.Text : null);
            }
        }

        #endregion

        #region The retrieve

        /// <summary>
        /// What is ticked: a ticked folder is retrieved whole, a ticked file in its newest version,
        /// else the ticked versions.
        /// </summary>
        protected void Collect(TreeNodeCollection nodes, List<Entry> files, List<Entry> folders)
        {
            foreach (TreeNode node in nodes)
            {
                Entry entry = node.Tag as Entry;
                if (entry == null)
                    continue;

                if (!node.Checked)
                    Collect(node.Nodes, files, folders);
                else if (entry.IsFolder)
                    folders.Add(entry);
                else
                    files.Add(entry);
            }
        }

        private void OnRetrieveClick(object sender, EventArgs e)
        {
            if (workerRetrieve.IsBusy)
            {
                workerRetrieve.CancelAsync();
                return;
            }

            List<Entry> files = new List<Entry>();
            List<Entry> folders = new List<Entry>();
            Collect(treeFiles.Nodes, files, folders);
            if (files.Count == 0 && folders.Count == 0)
                return;

            _errors.Clear();
            _overwriteAll = DialogResult.None;
            Properties.Settings.Default.RetrieveCompleted = false;
            Properties.Settings.Default.Save();

            btnRetrieve.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_STOPRETRIEVING");
            treeFiles.Enabled = txtSearch.Enabled = false;
            if (RetrieveStarted != null)
                RetrieveStarted(this, EventArgs.Empty);

            workerRetrieve.RunWorkerAsync(new List<Entry>[] { files, folders });
        }

        private void OnRetrieveWork(object sender, DoWorkEventArgs e)
        {
            List<Entry>[] work = (List<Entry>[])e.Argument;
            List<Entry> files = work[0];
            foreach (Entry folder in work[1])
                Walk(folder, null, files, workerRetrieve);

            if (TotalEvent != null)
                TotalEvent(this, new RestoreTotalEventArgs(files.Count));

            foreach (Entry file in files)
            {
                if (workerRetrieve.CancellationPending || !Retrieve(file))
                    break;

                if (ProgressEvent != null)
                    ProgressEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Where a retrieved file goes: under the restore location, its drive's colon made "_" (as
        /// RestoreProcess lays files out), or back in its place on the source partition.
        /// </summary>
        protected string TargetPath(string path)
        {
            if (!string.IsNullOrEmpty(_restoreLocation))
                return Path.Combine(_restoreLocation, path.Replace(":", "_").TrimStart(Path.DirectorySeparatorChar));

            return (path.Length > 1 && path[1] == ':') ? _partition + path.Substring(1) : path;
        }

        /// <summary>
        /// Retrieves one file; false ends the retrieve (the user cancelled at the overwrite prompt, or
        /// the destination is full). A failed file is kept in the errors.
        /// </summary>
        protected bool Retrieve(Entry file)
        {
            object store = file.Stores[0];
            FileInstance instance = file.Instance;
            if (instance == null)
            {
                foreach (FileInstance candidate in BackupEngine.Instance.EnumerateInstances(store, file.Path))
                {
                    if (instance == null || candidate.InstanceID > instance.InstanceID)
                        instance = candidate;
                }
            }

            string target = TargetPath(file.Path);
            try
            {
                if (instance == null)
                    throw new FileNotFoundException(file.Path);

                if (File.Exists(target))
                {
                    DialogResult answer = _overwriteAll;
                    if (answer == DialogResult.None)
                        answer = (DialogResult)Invoke(new Func<string, DialogResult>(PromptOverwrite), target);
                    if (answer == DialogResult.Cancel)
                        return false;
                    if (answer != DialogResult.Yes)
                        return true;
                }

                // The store writes the version into the folder under the file's name.
                ResultCode rc = BackupEngine.Instance.RestoreFile(store, Path.GetDirectoryName(target), file.Path, instance.InstanceID, instance.Checksum,
                                                                  instance.CreationTimeUtc, instance.LastWriteTimeUtc);
                if (rc != ResultCode.Success)
                    _errors.Add(new RestoreErrorEventArgs(file.Path, 0, DateTime.Now, rc.ToString()));
            }
            catch (Exception ex)
            {
                _errors.Add(new RestoreErrorEventArgs(file.Path, 0, DateTime.Now, ex.Message));
                if (ex.HResult == E_DISK_FULL || ex.HResult == E_HANDLE_DISK_FULL)
                {
                    BeginInvoke(new EventHandler<RestoreDestinationFullEventArgs>(OnDestinationFull), this, new RestoreDestinationFullEventArgs());
                    return false;
                }
            }
            return true;
        }

        private void OnDestinationFull(object sender, RestoreDestinationFullEventArgs e)
        {
            if (DestinationFull != null)
                DestinationFull(sender, e);
        }

        /// <summary>
        /// Asks whether to retrieve over a file that is there; a choice for all is kept for the rest
        /// of this retrieve.
        /// </summary>
        protected DialogResult PromptOverwrite(string target)
        {
            ConfirmFileOverwriteDlg dlg = new ConfirmFileOverwriteDlg();
            dlg.FileName = target;
            DialogResult answer = dlg.ShowDialog(Control.FromHandle(_hWndParent));
            if (dlg.UseSelectionForAll && answer != DialogResult.Cancel)
                _overwriteAll = answer;
            return answer;
        }

        private void OnRetrieveCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Properties.Settings.Default.RetrieveCompleted = true;
            Properties.Settings.Default.Save();

            if (IsDisposed)
                return;

            btnRetrieve.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_RETRIEVE");
            treeFiles.Enabled = txtSearch.Enabled = true;
            if (e.Error != null)
                _errors.Add(new RestoreErrorEventArgs(string.Empty, 0, DateTime.Now, e.Error.Message));

            if (RetrieveStopped != null)
                RetrieveStopped(this, EventArgs.Empty);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblSearch = new QuateLix.Controls.StandardTextLabel();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.treeFiles = new System.Windows.Forms.TreeView();
            this.btnRetrieve = new QuateLix.Controls.PrimaryButton();
            this.workerLoad = new System.ComponentModel.BackgroundWorker();
            this.workerRetrieve = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lblSearch
            // 
            this.lblSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(610, 17);
            this.lblSearch.Name = "lblSearch";
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txtSearch.Location = new System.Drawing.Point(684, 14);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(200, 20);
            this.txtSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnSearchKeyUp);
            // 
            // treeFiles
            // 
            this.treeFiles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeFiles.CheckBoxes = true;
            this.treeFiles.Location = new System.Drawing.Point(100, 44);
            this.treeFiles.Name = "treeFiles";
            this.treeFiles.Size = new System.Drawing.Size(784, 330);
            this.treeFiles.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnBeforeExpand);
            this.treeFiles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterCheck);
            // 
            // btnRetrieve
            // 
            this.btnRetrieve.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnRetrieve.AutoSize = true;
            this.btnRetrieve.Location = new System.Drawing.Point(684, 388);
            this.btnRetrieve.Name = "btnRetrieve";
            this.btnRetrieve.Size = new System.Drawing.Size(200, 32);
            this.btnRetrieve.Click += new System.EventHandler(this.OnRetrieveClick);
            // 
            // workerLoad, workerRetrieve
            // 
            this.workerLoad.WorkerSupportsCancellation = true;
            this.workerLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnLoadWork);
            this.workerLoad.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnLoadCompleted);
            this.workerRetrieve.WorkerSupportsCancellation = true;
            this.workerRetrieve.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnRetrieveWork);
            this.workerRetrieve.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnRetrieveCompleted);
            // 
            // Selection
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnRetrieve);
            this.Controls.Add(this.treeFiles);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lblSearch);
            this.MinimumSize = new System.Drawing.Size(0, 430);
            this.Name = "Selection";
            this.Size = new System.Drawing.Size(984, 430);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                workerLoad.CancelAsync();
                workerRetrieve.CancelAsync();
            }
            base.Dispose(disposing);
        }

        #endregion

        private QuateLix.Controls.StandardTextLabel lblSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.TreeView treeFiles;
        private QuateLix.Controls.PrimaryButton btnRetrieve;
        private System.ComponentModel.BackgroundWorker workerLoad;
        private System.ComponentModel.BackgroundWorker workerRetrieve;
    }
}
