/*
 * Hosts the retrieve wizard as a panel that swaps one step view at a time into its work area:
 * choose a backup volume, choose where to restore, then pick files and run the retrieval. Source
 * and destination device events record the new device as pending and update the drive pictures and
 * labels. CheckSourceAndDestinationFlow applies pending changes only while the panel is visible.
 * It asks the backup engine which backups on the destination belong to this computer and cover the
 * source partition, then picks the first step. FlowTo builds each step view, and the Selection
 * created for the last step reports progress and results back through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Tanagra.Utility;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Panels;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Container Window for the Retrieval Flow
    /// </summary>
    public partial class Retrieval : QuateLix.Controls.GradientPanel
    {
        protected string _destinationPartition;  // drive and partition in the format of c:\
        /// <summary>
        /// Source device name exactly as reported, for example "C:\"; it is compared against backup
        /// paths and passed to Selection.
        /// </summary>
        protected string _sourcePartition;
        /// <summary>
        /// Where files are restored to; whenever it is non-empty it ends with a directory
        /// separator, so later code can append names.
        /// </summary>
        protected string _restoreLocation;
        /// <summary>
        /// Set to this computer's name only when the chosen backup came from this computer; empty
        /// means the files go to the retrieve content folder.
        /// </summary>
        protected string _restoreComputerName;
        /// <summary>
        /// Drive letter of the source partition, or ' ' when none has been taken from a source
        /// device yet.
        /// </summary>
        protected char _restorePartition;

        /// <summary>
        /// Source and destination that were last applied by CheckSourceAndDestinationFlow.
        /// </summary>
        protected string _source = string.Empty;
        protected string _destination = string.Empty;

        /// <summary>
        /// Pending values written by device events and cleared once applied, so repeated events
        /// cause only one re-evaluation.
        /// </summary>
        protected string _newSource = string.Empty;
        protected string _newDestination = string.Empty;
        
        /// <summary>
        /// Backup instances chosen for retrieval; null or empty makes CheckSourceAndDestinationFlow
        /// run again the next time it is called.
        /// </summary>
        protected List<string> _instances;
        /// <summary>
        /// Resource keys, not text; OnInfo passes them to the help window, and each step or
        /// retrieve event replaces them.
        /// </summary>
        protected string _helpURL;
        protected string _helpTopic;

        /// <summary>
        /// Filled by the backup engine: each key is an XML string with /Root/Machine and
        /// /Root/Volume, and each value lists that volume's instances.
        /// </summary>
        protected Dictionary<string, List<string>> _volumeInstances;

        /// <summary>
        /// Exists only while the file selection step is shown; FlowTo disposes it when leaving that
        /// step.
        /// </summary>
        protected Selection selection;

        /// <summary>
        /// Constructor
        /// </summary>
        public Retrieval()
            : base()
        {
            // Must run first, because every control used below is created here.
            InitializeComponent();

            // The button tags hold the step each button leads to, and the panel's own Tag holds
            // the current step; FlowTo later rewrites all three.
            btnFlowBack.Tag = Flow.RTRV_2A;
            Tag = Flow.RTRV_3A;
            btnFlowNext.Tag = Flow.RTRV_4A;

            _restoreLocation = string.Empty;
            _restoreComputerName = string.Empty;
            _restorePartition = ' ';

            // The link area is reset to span the whole localized text, so the full string is
            // clickable whatever its length.
            lnkViewFiles.Text = LocaleMgr.LookupStringResource("GENERIC_HYPERLINK_VIEWFILES");
            lnkViewFiles.LinkArea = new LinkArea(0, lnkViewFiles.Text.Length);

            // Created once and reused; CheckSourceAndDestinationFlow clears it rather than
            // replacing it, so the same dictionary is handed by reference to BackupVolumes.
            _volumeInstances = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// After the window has been created this function is called, in this case 
        /// we tell the selection object the "HWND" of this window.  We need the HWND
        /// to present common dialogs.
        /// </summary>
        /// <param name="e">User defined event arguments</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Selection._hWndParent is static, so every Selection created later shares this handle
            // as the owner of its dialogs.
            base.OnHandleCreated(e);
            Selection._hWndParent = Handle;
        }
        
        /// <summary>
        /// Updates the system drive display for the newly selected source device.
        /// </summary>
        internal void OnSourceDeviceChanged(object sender, SourceDeviceChangedEventArgs e)
        {
            // The picture depends on the computer type, not on the source device itself.
            bool isLaptop = ComputerMgr.IsLaptop();

            // Redraw and reset the updated system drive
            SystemDrive.Picture = isLaptop
                                ? QuateLix.Controls.EcosystemDrive.PictureType.Laptop
                                : QuateLix.Controls.EcosystemDrive.PictureType.Desktop;

            SystemDrive.Text = ComputerMgr.ComputerName;

            // The drive is shown as chosen but locked, so the user cannot toggle it on this
            // screen.
            SystemDrive.Checked = true;
            SystemDrive.Enabled = false;

            // For VolumeLabel "OS" and Name "C:\" this gives "OS (C:)"; with an empty label the
            // separating space is dropped, giving "(C:)".
            lblSystemPartition.Text = string.Format(
                "{0}{1}({2})", e.SourceDevice.VolumeLabel,
                string.IsNullOrEmpty(e.SourceDevice.VolumeLabel) ? string.Empty : " ",
                e.SourceDevice.Name.TrimEnd(new char[1] { System.IO.Path.DirectorySeparatorChar }));

            _sourcePartition = e.SourceDevice.Name;

            _restorePartition = ' ';
            // Reading the first character requires a non-empty device name; for "C:\" this stores
            // 'C'.
            _restorePartition = _sourcePartition[0];

            // Recorded as pending and normalized to end with a separator, for example "D:" becomes
            // "D:\".
            _newSource = e.SourceDevice.Name;
            if (!_newSource.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                _newSource = string.Format("{0}{1}", _newSource, System.IO.Path.DirectorySeparatorChar);

            // Returns at once if the panel is hidden; OnVisibleChanged repeats the call when it is
            // shown.
            CheckSourceAndDestinationFlow();
        }

        protected string DestinationLabel
        {
            get 
            { 
                // Reuses the text shown under the destination drive, for example "Backup (E:)".
                return lblDestinationPartition.Text;
            }
        }

        protected string SourceLabel
        {
            get
            {
                string source = string.Empty;

                // Joins the computer name and the partition label and strips any directory
                // separators; "PC1" with "OS (C:)" gives "PC1 OS (C:)".
                source = string.Format("{0}{1}{2}", 
                    SystemDrive.Text,
                    string.IsNullOrEmpty(SystemDrive.Text) ? string.Empty : " ",
                    lblSystemPartition.Text.Replace(System.IO.Path.DirectorySeparatorChar.ToString(), string.Empty)
                    );

                return source;

            }
        }

        protected bool SourceChanged() { return !string.IsNullOrEmpty(_newSource); }

        protected bool DestinationChanged() { return !string.IsNullOrEmpty(_newDestination); }

        /// <summary>
        /// True when no instances are chosen, which forces re-evaluation even though no device
        /// changed.
        /// </summary>
        protected bool CheckInstances() { return null == _instances || _instances.Count <= 0; }

        /// <summary>
        /// Check if we are in the correct flow state for the selected source AND destination device.
        /// </summary>
        protected void CheckSourceAndDestinationFlow()
        {
            // Hidden panels defer the work, so the engine is queried only for the panel the user
            // can see.
            if (!Visible)
                return;

            // Once instances are chosen and nothing is pending, visibility changes leave the
            // current step alone.
            if ((SourceChanged() || DestinationChanged()) || CheckInstances())
            {
                bool foundPlanOnSource = false;

                // Take care of transferring the new source and destination for processing here instead of in the events
                // where we may get multiple events redundantly so it is more controlable.
                if (!string.IsNullOrEmpty(_newSource))
                {
                    _source = _newSource;
                    _newSource = string.Empty;
                }

                if (!string.IsNullOrEmpty(_newDestination))
                {
                    _destination = _newDestination;
                    _newDestination = string.Empty;
                }

                // The dictionary is refilled by the engine for the current destination partition,
                // which OnDestinationDeviceChanged has already set directly.
                _volumeInstances.Clear();
                _instances = null;
                _instances = new List<string>();
                QuateLix.Gartelix.BackupEngine.Instance.VolumeInstances(_destinationPartition, ref _volumeInstances);

                foreach (KeyValuePair<string, List<string>> kvp in _volumeInstances)
                {
                    // Each key is parsed on its own; with XmlResolver null, external entities and
                    // DTDs in the key are not fetched. A key that is not valid XML makes LoadXml
                    // throw.
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(kvp.Key);

                    string machine = string.Empty;
                    string volume = string.Empty;

                    // If several Machine nodes exist, the last one wins; with none, machine stays
                    // empty and cannot match the computer name.
                    XmlNodeList nodeList = document.SelectNodes("/Root/Machine");
                    foreach (XmlNode node in nodeList)
                    {
                        machine = node.InnerText;
                    }

                    nodeList = document.SelectNodes("/Root/Volume");
                    foreach (XmlNode node in nodeList)
                    {
                        volume = node.InnerText;
                    }

                    // Case-insensitive match, so only backups taken from this computer are checked
                    // for a plan that covers the source.
                    if (0 == string.Compare(machine, ComputerMgr.ComputerName, true))
                    {
                        foreach (string instance in kvp.Value)
                        {
                            // Each instance is resolved to a provider, and only instances whose
                            // provider has a plan on this system go on to the path check.
                            string providerId = BackupEngine.Instance.ProviderID(_destinationPartition, instance);

                            if (BackupEngine.Instance.PlanOnSystem(providerId))
                            {
                                string[] paths = BackupEngine.Instance.Paths(_destinationPartition, instance);

                                foreach (string path in paths)
                                {
                                    if (PathSpec.PathContainsPath(_sourcePartition, path))
                                    {
                                     _instances.Add(instance);
                                     foundPlanOnSource = true;
                                     // Leaves only the path loop, so each instance is added at
                                     // most once and the remaining instances are still checked.
                                     break;
                                    }
                                }
                            }
                        }
                    }
                }

                // A matching backup skips the volume choice and goes straight to choosing a
                // destination as this computer; otherwise the user must pick a volume.
                if (foundPlanOnSource)
                {
                    _restoreComputerName = ComputerMgr.ComputerName;
                    FlowTo(Flow.RTRV_3A);
                }
                else
                {
                    FlowTo(Flow.RTRV_1A);
                }
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Applies any source or destination change that arrived while the panel was hidden.
            CheckSourceAndDestinationFlow();    // Determine if the source was or destination was changed before we
                                                // became the visible panel and if so, enable the flow so we process the device.
        }

        internal void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            // The destination drive block is shown only while a device is attached.
            panelDestination.Visible = null != e.DestinationDevice;

            // Cleared first so that a null device leaves no stale partition, label or pending
            // destination behind.
            lblDestinationPartition.Text = string.Empty;
            _destinationPartition = string.Empty;

            _newDestination = string.Empty;

            if (e.DestinationDevice != null)
            {
                DestinationDrive.DriveType = e.DestinationDevice.DriveType;
                DestinationDrive.Text = e.DestinationDevice.DriveName;

                DestinationDrive.Checked = true;
                DestinationDrive.Enabled = false;

                // For VolumeLabel "Backup" and DriveLetter 'E' this shows "Backup (E:)".
                lblDestinationPartition.Text = string.Format("{0} ({1}{2})", 
                                                             e.DestinationDevice.VolumeLabel, 
                                                             e.DestinationDevice.DriveLetter, System.IO.Path.VolumeSeparatorChar);

                // The partition used for engine queries is set immediately, while the same "E:\"
                // value is staged as pending for CheckSourceAndDestinationFlow.
                _destinationPartition = string.Format("{0}{1}{2}", 
                                                      e.DestinationDevice.DriveLetter, 
                                                      System.IO.Path.VolumeSeparatorChar,
                                                      System.IO.Path.DirectorySeparatorChar);

                _newDestination = string.Format("{0}{1}{2}", 
                                                e.DestinationDevice.DriveLetter, 
                                                System.IO.Path.VolumeSeparatorChar, 
                                                System.IO.Path.DirectorySeparatorChar);
            }
            else
            {
                // Disconnected, display the unplugged warning once.
                lock (retrieveProgress)
                {
                    // The setting is set and saved before the dialog opens, so the unplugged
                    // dialog appears only once while the flag stays true.
                    if (!Properties.Settings.Default.RetrieveCompleted)
                    {
                        Properties.Settings.Default.RetrieveCompleted = true;
                        Properties.Settings.Default.Save();

                        DriveUnpluggedDlg dlg = new DriveUnpluggedDlg();
                        dlg.ShowDialog(Program.MainForm);
                    }
                }
            }

            // A new destination invalidates the earlier restore choice and the owning computer.
            _restoreLocation = string.Empty;
            _restoreComputerName = string.Empty;

            // Re-evaluates only when the pending destination differs from the applied one,
            // ignoring case; a disconnect leaves it empty, which differs from any applied
            // destination.
            if (!string.Equals(_newDestination, _destination, StringComparison.OrdinalIgnoreCase))
                CheckSourceAndDestinationFlow();
        }

        public override void InformDeviceChanged()
        {
            base.InformDeviceChanged();
        }     

        protected void OnRestoreLocationChanged(object sender, RestoreLocationEventArgs e)
        {
            // An empty location is kept as given; any other location gets a trailing separator,
            // for example "D:\Data" becomes "D:\Data\".
            _restoreLocation = e.Location;
            if (!string.IsNullOrEmpty(_restoreLocation))
            {
                if (!_restoreLocation.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    _restoreLocation = string.Format("{0}{1}", _restoreLocation, System.IO.Path.DirectorySeparatorChar);
            }            
        }

        /// <summary>
        /// Flow to selected retrieval screen
        /// </summary>
        /// <param name="flow"></param>
        protected void FlowTo(Flow flow)
        {
            // enable vertical scroll if we are not tall enough.
            ecoSystem.AutoScroll = Height < 680;
            // Scrolling to the top keeps a new step from opening at the previous step's scroll
            // offset.
            ecoSystem.VerticalScroll.Value = 0; // force to top.
            
            // Layout is suspended while the old view is removed and the new one added, and resumed
            // at the end of this method.
            panelRetrievalFlow.SuspendLayout();
            
            panelRetrievalFlow.Controls.Clear();

            // The old Selection's scroll handler is removed before it is disposed, so scrolling no
            // longer reaches it.
            if (selection != null)
            {
                ecoSystem.Scroll -= new ScrollEventHandler(selection.OnScrollWorkArea);
                selection.Dispose();
            }

            selection = null;

            // Buttons and status indicators are reset to defaults here, and each step then
            // overrides only what differs.
            btnFlowNext.Visible = true;
            btnFlowBack.Visible = true;

            lblWarning.Visible = false;
            pictureWarning.Visible = false;
            pictureOK.Visible = false;
            lnkViewFiles.Visible = false;
            retrieveProgress.Visible = false;

            btnFlowNext.Enabled = true;

            // Records the current step; a flow value with no case below clears the work area and
            // resets the buttons without adding a view.
            Tag = flow;

            switch (flow)
            {
                case Flow.RTRV_1A: // Select backup to retrieve
                    {
                        // Clearing the instances makes the next visibility change re-run
                        // CheckSourceAndDestinationFlow until a volume is chosen.
                        _instances = null;

                        btnFlowBack.Visible = false;

                        // The view receives the shared dictionary that
                        // CheckSourceAndDestinationFlow has just filled.
                        BackupVolumes backupVolumes = new BackupVolumes(_destinationPartition, ref _volumeInstances, SourceLabel, DestinationLabel);
                        backupVolumes.Dock = DockStyle.Fill;
                        panelRetrievalFlow.Controls.Add(backupVolumes);

                        panelRetrievalFlow.MinimumSize = new System.Drawing.Size(0, backupVolumes.Height);

                        btnFlowNext.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SELECTDESTINATION");
                        btnFlowNext.Tag = Flow.RTRV_3A;
                        // Next stays disabled until OnVolumeSelected reports a choice.
                        btnFlowNext.Enabled = false;

                        lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_SELECTVOLUMETORETRIEVE");
                        backupVolumes.VolumeSelected += new EventHandler<RestoreMachineVolumeEventArgs>(OnVolumeSelected);
                        _helpURL = "RETRIEVE_INFO_URL_FP_RTRV1A";
                        _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV1A";
                    }
                    break;
                case Flow.RTRV_3A:   // 'Select Destination'
                    {
                        lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_SELECTDESTINATION");

                        btnFlowBack.Tag = Flow.RTRV_1A;

                        // Another computer's volume goes to the retrieve folder only. The destination
                        // view is told whether a restore location has already been chosen.
                        if (string.IsNullOrEmpty(_restoreComputerName))
                            _restoreLocation = BackupEngine.Instance.RetrieveContentFolder;
                        // The first argument tells the view no restore location is set yet; the
                        // second tells it the backup belongs to this computer.
                        SelectDestination selectDestination = new SelectDestination(string.IsNullOrEmpty(_restoreLocation),
                                                                                    !string.IsNullOrEmpty(_restoreComputerName));
                        selectDestination.RestoreLocationChanged += new EventHandler<RestoreLocationEventArgs>(OnRestoreLocationChanged);

                        panelRetrievalFlow.MinimumSize = new System.Drawing.Size(0, selectDestination.Height);

                        selectDestination.Dock = DockStyle.Fill;
                        panelRetrievalFlow.Controls.Add(selectDestination);

                        btnFlowNext.Tag = Flow.RTRV_4A;
                        btnFlowBack.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_CHANGERETRIEVEVOLUME");
                        btnFlowNext.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SELECTFILES");  

                        _helpURL = "RETRIEVE_INFO_URL_FP_RTRV3A";
                        _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV3A";
                    }
                    break;
                case Flow.RTRV_4A:   // Select folders and files to restore
                    {
                        // Shows the barber pole while the selection view loads; OnDataSetLoaded
                        // hides it.
                        retrieveProgress.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPoll;
                        retrieveProgress.Visible = true;

                        lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_REBUIDING");

                        btnFlowBack.Tag = Flow.RTRV_3A;

                        // Needs all the information for the selection object.
                        selection = new Selection(
                            _sourcePartition, _destinationPartition, _restoreLocation, _restoreComputerName, _restorePartition,
                            DestinationLabel, null != _instances ? _instances.ToArray() : new string[0]);
                        selection.RetrieveStarted += new EventHandler<EventArgs>(OnRetrieveStarted);
                        selection.RetrieveStopped += new EventHandler<EventArgs>(OnRetrieveStopped);

                        selection.TotalEvent += new EventHandler<RestoreTotalEventArgs>(OnTotalEvent);
                        selection.ProgressEvent += new EventHandler<EventArgs>(OnProgressEvent);
                        selection.DataSetLoaded += new EventHandler<EventArgs>(OnDataSetLoaded);
                        selection.DestinationFull += new EventHandler<RestoreDestinationFullEventArgs>(OnDestinationFull);
                        selection.SearchResults += new EventHandler<SearchResultsEventArgs>(OnSearchResults);

                        // The work area's scroll events are forwarded to the selection, and the
                        // next FlowTo call removes this handler.
                        ecoSystem.Scroll += new ScrollEventHandler(selection.OnScrollWorkArea);

                        panelRetrievalFlow.Controls.Add(selection);
                        panelRetrievalFlow.MinimumSize = selection.Size;
                        selection.Dock = DockStyle.Fill;

                        btnFlowBack.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_RESELECTDESTINATION");
                        btnFlowNext.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SELECTFILES");
                        // The file selection step has no Next; retrieval starts from inside the
                        // selection view.
                        btnFlowNext.Visible = false;

                        _helpURL = "RETRIEVE_INFO_URL_FP_RTRV4A";
                        _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV4A";
                    }
                    break;
            }

            panelRetrievalFlow.ResumeLayout();
            panelRetrievalFlow.PerformLayout();
        }
        /// <summary>
        /// Steps of the retrieve flow; buttons and the panel Tag store these values, and FlowTo has
        /// no branch for RTRV_2A.
        /// </summary>
        protected enum Flow
        {
            RTRV_1A,
            RTRV_2A,
            RTRV_3A,
            RTRV_4A,
        }

        protected void OnRetrivalFlowNext(object sender, EventArgs e)
        {
            // The tag is rewritten by every FlowTo call, so Next always leads to the step set for
            // the current screen.
            FlowTo((Flow)btnFlowNext.Tag);
        }

        protected void OnRetrivalFlowBack(object sender, EventArgs e)
        {
            FlowTo((Flow)btnFlowBack.Tag);
        }
        /// <summary>
        /// Callback originating from the selection object that it is about to
        /// restore *totalFiles*.  This is our cue to show a progress bar, to display
        /// the status indicating the restore is about to start, and to prepare the progress
        /// bar with the current value and maximum value of the files to restore.
        /// </summary>
        protected void OnTotalEvent(object sender, RestoreTotalEventArgs e)
        {
            // Engine events may arrive on another thread; the call is re-posted to the UI thread
            // and this invocation returns.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<RestoreTotalEventArgs>(OnTotalEvent), new object[] { sender, e });
                return;
            }

            retrieveProgress.Visible = true;

            retrieveProgress.Minimum = 0L;
            retrieveProgress.Value = 0L;
            // The bar restarts at zero, with its maximum set to the total; for 1234 files the
            // status shows 0 of "1,234", formatted with the current culture.
            retrieveProgress.Maximum = e.TotalFiles;
            retrieveProgress.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPollPulsing;

            lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_RETRIEVINGFILES", 0, e.TotalFiles.ToString("#,0"));
        }

        protected void OnProgressEvent(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<EventArgs>(OnProgressEvent), new object[] { sender, e });
                return;
            }

            retrieveProgress.Visible = true;
            // Each event counts one file; the status text shows the bar's value and maximum after
            // the increment.
            retrieveProgress.Increment(1);
            lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_RETRIEVINGFILES",
                retrieveProgress.Value.ToString("#,0"), retrieveProgress.Maximum.ToString("#,0"));
        }
        protected void OnDataSetLoaded(object sender, EventArgs e)
        {
            // Loading is finished, so the pulsing bar gives way to the prompt to choose content on
            // the destination.
            retrieveProgress.Visible = false;

            lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_SELECTCONTENTTORETRIEVE", DestinationLabel);
            _helpURL = "RETRIEVE_INFO_URL_FP_RTRV4A";
            _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV4A";
        }
        protected void OnRetrieveStarted(object sender, EventArgs e)
        {
            // Clears the result indicators from any earlier run, and Back stays disabled until
            // OnRetrieveStopped.
            lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_RETRIEVINGFILES", 0, 0);

            pictureWarning.Visible = false;
            lnkViewFiles.Visible = false;
            lblWarning.Visible = false;
            pictureOK.Visible = false;

            retrieveProgress.Visible = true;
            btnFlowBack.Enabled = false;

            _helpURL = "RETRIEVE_INFO_URL_FP_RTRV5A";
            _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV5A";
        }

        protected void OnRetrieveStopped(object sender, EventArgs e)
        {
            // Uses the same lock object as the unplugged check in OnDestinationDeviceChanged.
            lock (retrieveProgress)
            {
                retrieveProgress.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPoll;
            }
            retrieveProgress.Visible = false;
            btnFlowBack.Enabled = true;

            // Results are read from the sender; a sender that is not a Selection updates only the
            // progress bar, Back button and help keys.
            Selection selection = sender as Selection;
            if (selection != null)
            {
                if (selection.ErrorCount > 0)
                {
                    pictureWarning.Visible = true;
                    lnkViewFiles.Visible = true;
                    lblWarning.Visible = true;
                    lblWarning.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_FILESFAILEDTORETRIEVE", selection.ErrorCount);

                    lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_PARTIALRETRIEVEACCOMPLISHED");

                    // Keeps the selection on the link, so OnViewFilesLinkClicked can show its
                    // errors later.
                    lnkViewFiles.Tag = selection;
                }
                else
                {
                    pictureOK.Visible = true;

                    lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_RETRIEVEACCOMPLISHED");
                }
            }

            _helpURL = "RETRIEVE_INFO_URL_FP_RTRV4A";
            _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV4A";
        }

        protected void OnViewFilesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The tag is set only after a run with errors; otherwise the click does nothing.
            Selection selection = lnkViewFiles.Tag as Selection;
            if (selection != null)
            {
                selection.ViewErrors();
            }
        }

        protected void OnSearchResults(object sender, SearchResultsEventArgs e)
        {
            // A count above zero shows the number found; zero shows the no-results text.
            if (e.Found > 0)
                lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_FILESFOUND", e.Found);
            else
                lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_NOFILESFOUND");

            _helpURL = "RETRIEVE_INFO_URL_FP_RTRV4B";
            _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV4B";
        }

        protected void OnDestinationFull(object sender, RestoreDestinationFullEventArgs e)
        {
            pictureWarning.Visible = true;
            lblWarning.Visible = true;
            // The error count comes from the current selection field, not from the event's sender.
            lblWarning.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_DESTINATIONFULL", selection.ErrorCount);

            lblStatus.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_PARTIALRETRIEVEACCOMPLISHED");

            _helpURL = "RETRIEVE_INFO_URL_FP_RTRV6A";
            _helpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV6A";
        }

        protected void OnVolumeSelected(object sender, RestoreMachineVolumeEventArgs e)
        {
            btnFlowNext.Enabled = true;
            // Enables Next and copies the chosen instances, so later changes to the event's list
            // do not affect them.
            _instances = new List<string>(e.Instances);

            // A volume of this computer may go back to its original place; another computer's goes to the
            // retrieve folder.
            _restoreComputerName = string.Empty;
            foreach (KeyValuePair<string, List<string>> kvp in _volumeInstances)
            {
                // Matches the volume entry that has exactly the selected instances in any order;
                // for example a selection of [a, b] matches an entry of [b, a].
                if (kvp.Value.Count == _instances.Count && _instances.TrueForAll(kvp.Value.Contains))
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(kvp.Key);
                    XmlNode machine = document.SelectSingleNode("/Root/Machine");

                    // The computer name is set only for a matching volume whose Machine node
                    // equals this computer, ignoring case; otherwise it stays empty from the reset
                    // above.
                    if (machine != null && 0 == string.Compare(machine.InnerText, ComputerMgr.ComputerName, true))
                        _restoreComputerName = ComputerMgr.ComputerName;
                }
            }
        }

        private void OnInfo(object sender, EventArgs e)
        {
            Form form = WindowUtilities.GetParentForm(this);

            // Shows help for the keys set by the latest step or retrieve event.
            DisplayInfoWindow(form, _helpTopic, _helpURL);
        }

        private void OnScrollWorkArea(object sender, ScrollEventArgs e)
        {
            // Passes the new scroll position to the base panel's ScrollWorkArea.
            ScrollWorkArea(e.NewValue);
        }
    }
}
