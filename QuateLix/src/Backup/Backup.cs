using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Tanagra.Utility;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Pridetec;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Backup
{
    /// <summary>
    /// The Backup tab of TabbedForm and the backup step of WizardForm. Each category is backed up by
    /// a plan of its own from the source partition to the destination drive: ticking a category
    /// creates its plan (or selects it again), clearing it unselects and pauses the plan, and
    /// Start/Stop resumes or pauses the selected plans. Totals and progress come from a
    /// BackupViewController, the files that failed from the plans' errors.
    /// </summary>
    public class Backup : GradientPanel
    {
        /// <summary>
        /// The categories backed up, with the gauges' ids and names (HomePanel1).
        /// </summary>
        protected static readonly string[][] Categories = new string[][]
        {
            new string[] { BackupEngine.DOCUMENTS_ID, "BACKUP_CATEGORY_DOCUMENTS" },
            new string[] { BackupEngine.ALL_MAIL_ID, "BACKUP_CATEGORY_MAIL" },
            new string[] { "5DE283E7-7E31-4c19-800A-0EDF9CEE3664", "BACKUP_CATEGORY_PICTURES" },
            new string[] { "891FD160-92B3-4c13-BCDB-6688053906FF", "BACKUP_CATEGORY_MUSIC" },
            new string[] { "631E23D7-B381-44d5-8201-4204FE508CF3", "BACKUP_CATEGORY_MOVIES" },
            new string[] { BackupEngine.OTHER_ID, "BACKUP_CATEGORY_OTHER" },
        };

        public event EventHandler<EventArgs> CreatingBackupPlans;
        public event EventHandler<EventArgs> CreatedBackupPlans;

        protected string _source = string.Empty;         // e.g. "C:\"
        protected string _destination = string.Empty;    // e.g. "E:\"
        protected ValraVex _destinationDevice;
        protected string _sourceLabel = string.Empty;
        protected string _destinationLabel = string.Empty;

        // category id -> plan id of this computer and source on the destination
        protected Dictionary<string, string> _plans = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        protected Dictionary<string, ThemedCheckBox> _boxes = new Dictionary<string, ThemedCheckBox>(StringComparer.InvariantCultureIgnoreCase);
        protected Dictionary<string, StandardTextLabel> _totals = new Dictionary<string, StandardTextLabel>(StringComparer.InvariantCultureIgnoreCase);
        protected bool _loading;
        protected bool _running;

        protected BackupViewController _controller;
        protected GartelixViewControllerEvents _events;
        protected GartelixError[] _errors = new GartelixError[0];

        public Backup()
            : base()
        {
            InitializeComponent();

            foreach (string[] category in Categories)
            {
                ThemedCheckBox box = new ThemedCheckBox();
                box.AutoSize = true;
                box.Text = LocaleMgr.LookupStringResource(category[1]);
                box.Tag = category[0];
                box.Enabled = false;
                box.Margin = new Padding(3, 6, 40, 6);
                box.CheckedChanged += new EventHandler(OnCategoryCheckedChanged);

                StandardTextLabel total = new StandardTextLabel();
                total.AutoSize = true;
                total.Margin = new Padding(3, 6, 3, 6);

                tableCategories.Controls.Add(box);
                tableCategories.Controls.Add(total);
                _boxes.Add(category[0], box);
                _totals.Add(category[0], total);
            }

            lnkViewFiles.Text = LocaleMgr.LookupStringResource("GENERIC_HYPERLINK_VIEWFILES");
            lnkViewFiles.LinkArea = new LinkArea(0, lnkViewFiles.Text.Length);
            lblStatus.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_CATEGORY_MODE");
            btnFlowBack.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_BACKTOWELCOME");
            btnFlowNext.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_NEXT");
            UpdateStartStop();
        }

        public bool FlowBackVisible
        {
            get { return btnFlowBack.Visible; }
            set { btnFlowBack.Visible = value; }
        }

        public bool FlowNextVisible
        {
            get { return btnFlowNext.Visible; }
            set { btnFlowNext.Visible = value; }
        }

        /// <summary>
        /// A panel of fixed size (the wizard's step) scrolls its categories instead of growing.
        /// </summary>
        public bool FixedSize
        {
            get { return panel3.AutoScroll; }
            set { panel3.AutoScroll = value; }
        }

        /// <summary>
        /// Lays the categories out now, so the work area's scroll bar is known before the host sizes
        /// itself to the panel.
        /// </summary>
        public void DoLayout()
        {
            tableCategories.PerformLayout();
            panel3.PerformLayout();
        }

        internal void OnSourceDeviceChanged(object sender, SourceDeviceChangedEventArgs e)
        {
            _source = e.SourceDevice.Name;
            // "C:" becomes "C:\", the form the plans' paths are compared with.
            if (!_source.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                _source = string.Format("{0}{1}", _source, System.IO.Path.DirectorySeparatorChar);

            _sourceLabel = string.Format("{0} {1} ({2})", ComputerMgr.ComputerName, e.SourceDevice.VolumeLabel,
                                         _source.TrimEnd(System.IO.Path.DirectorySeparatorChar));
            LoadPlans();
        }

        internal void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            _destinationDevice = e.DestinationDevice;
            _destination = string.Empty;

            if (_destinationDevice != null)
            {
                // Drive letter E gives "E:\", as Retrieval builds it.
                _destination = string.Format("{0}{1}{2}", _destinationDevice.DriveLetter,
                                             System.IO.Path.VolumeSeparatorChar, System.IO.Path.DirectorySeparatorChar);
                _destinationLabel = _destinationDevice.VolumeLabel;
            }

            LoadPlans();
        }

        /// <summary>
        /// The drive was erased: its plans are verified against what is left on it, then looked up
        /// again.
        /// </summary>
        public void DriveErased()
        {
            BackupEngine.Instance.VerifyPlans(new List<string>(_plans.Values).ToArray());
            LoadPlans();
        }

        public override void DriveVolumeNameChanged(char driveLetter, string volumeName)
        {
            if (_destinationDevice != null && char.ToUpper(driveLetter) == char.ToUpper(_destinationDevice.DriveLetter))
            {
                _destinationLabel = volumeName;
                UpdateBlurb();
            }
        }

        protected void UpdateBlurb()
        {
            lblBlurb.Text = _destinationDevice == null ? string.Empty
                : LocaleMgr.LookupStringResource("BACKUP_LABEL_BACKUPFROMTO", _sourceLabel,
                      string.Format("{0} ({1}{2})", _destinationLabel, _destinationDevice.DriveLetter, System.IO.Path.VolumeSeparatorChar));
        }

        /// <summary>
        /// Finds the plans that this computer keeps on the destination for the source (as Retrieval
        /// and Home find them), shows which categories are selected, and watches their totals.
        /// </summary>
        protected void LoadPlans()
        {
            _plans.Clear();
            bool ready = !string.IsNullOrEmpty(_source) && !string.IsNullOrEmpty(_destination);

            if (ready)
            {
                Dictionary<string, List<string>> volumeInstances = new Dictionary<string, List<string>>();
                BackupEngine.Instance.VolumeInstances(_destination, ref volumeInstances);

                foreach (KeyValuePair<string, List<string>> kvp in volumeInstances)
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.LoadXml(kvp.Key);
                    XmlNode machine = document.SelectSingleNode("/Root/Machine");

                    if (machine == null || 0 != string.Compare(machine.InnerText, ComputerMgr.ComputerName, true))
                        continue;

                    foreach (string planID in kvp.Value)
                    {
                        if (!BackupEngine.Instance.PlanOnSystem(BackupEngine.Instance.ProviderID(_destination, planID)))
                            continue;

                        foreach (string path in BackupEngine.Instance.Paths(_destination, planID))
                        {
                            if (PathSpec.PathContainsPath(_source, path))
                            {
                                _plans[BackupEngine.Instance.CategoryID(_destination, planID)] = planID;
                                break;
                            }
                        }
                    }
                }
            }

            _loading = true;
            foreach (KeyValuePair<string, ThemedCheckBox> kvp in _boxes)
            {
                string planID;
                kvp.Value.Enabled = ready;
                kvp.Value.Checked = _plans.TryGetValue(kvp.Key, out planID) && BackupEngine.Instance.GetSelected(planID);
            }
            _loading = false;

            UpdateBlurb();
            WatchPlans();
            UpdateStartStop();
        }

        /// <summary>
        /// Points the view controller at the selected plans: every category reports its tally total,
        /// one with a plan also what is backed up, and the totals id all of them.
        /// </summary>
        protected void WatchPlans()
        {
            if (_controller == null)
            {
                _controller = new BackupViewController();
            }
            else
            {
                _controller.Reset();
                _controller.RemoveNotify(_events);
            }

            _events = new GartelixViewControllerEvents();
            _events.SourceDevice = _source;
            _events.BackupDevice = _destination;
            _events.AddWatchGUID(BackupEngine.TOTALS_ID);

            foreach (string[] category in Categories)
            {
                string planID;
                if (_plans.TryGetValue(category[0], out planID))
                    _events.AddWatchPlanAndCategory(planID, category[0]);
                else
                    _events.AddWatchGUID(category[0]);
            }

            _events.TotalEvent += new EventHandler<TotalEventArgs>(OnTotalEvent);
            _events.BackupEvent += new EventHandler<BackupEventArgs>(OnBackupEvent);
            _controller.AddNotify(_events);
            _controller.BackupViewProgress = _events;
        }

        protected string[] SelectedPlans()
        {
            List<string> plans = new List<string>();
            foreach (KeyValuePair<string, string> kvp in _plans)
            {
                if (BackupEngine.Instance.GetSelected(kvp.Value))
                    plans.Add(kvp.Value);
            }
            return plans.ToArray();
        }

        protected void UpdateStartStop()
        {
            string[] plans = SelectedPlans();
            bool paused = plans.Length == 0 || BackupEngine.Instance.GetPaused(plans);

            btnStartStop.Enabled = plans.Length > 0;
            btnStartStop.Text = LocaleMgr.LookupStringResource(paused ? "BACKUP_BUTTON_STARTBACKUP" : "BACKUP_BUTTON_STOPBACKUP");
        }

        private void OnCategoryCheckedChanged(object sender, EventArgs e)
        {
            ThemedCheckBox box = sender as ThemedCheckBox;
            if (_loading || box == null)
                return;

            string categoryID = (string)box.Tag;
            string planID;

            if (_plans.TryGetValue(categoryID, out planID))
            {
                // An unselected plan is paused; a selected one runs again.
                BackupEngine.Instance.SetSelected(planID, box.Checked);
                BackupEngine.Instance.SetPaused(planID, !box.Checked);
                WatchPlans();
                UpdateStartStop();
            }
            else if (box.Checked)
            {
                CreatePlan(categoryID);
            }
        }

        /// <summary>
        /// The plan is named by a new id and created selected; the tabs stay off until the engine
        /// has added it (CreatePlanPending), then the plan is started.
        /// </summary>
        protected void CreatePlan(string categoryID)
        {
            if (CreatingBackupPlans != null)
                CreatingBackupPlans(this, EventArgs.Empty);

            lblStatus.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_CREATINGPLANS");
            foreach (ThemedCheckBox box in _boxes.Values)
                box.Enabled = false;

            string planID = Guid.NewGuid().ToString().ToUpper();
            BackupEngine.Instance.CreatePlan(planID, categoryID, _source, _destination, true);
            _plans[categoryID] = planID;

            timerCreate.Tag = planID;
            timerCreate.Start();
        }

        private void OnCreateTimerTick(object sender, EventArgs e)
        {
            if (BackupEngine.Instance.CreatePlanPending())
                return;

            timerCreate.Stop();
            BackupEngine.Instance.SetPaused((string)timerCreate.Tag, false);

            LoadPlans();
            lblStatus.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_CATEGORY_MODE");

            if (CreatedBackupPlans != null)
                CreatedBackupPlans(this, EventArgs.Empty);
        }

        private void OnStartStopClick(object sender, EventArgs e)
        {
            string[] plans = SelectedPlans();

            if (BackupEngine.Instance.GetPaused(plans))
            {
                // Each plan resumes and backs up now.
                foreach (string planID in plans)
                    BackupEngine.Instance.SetPaused(planID, false);
            }
            else
            {
                BackupEngine.Instance.SetPaused(plans, true);
                _running = false;
                lblStatus.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_BACKUPSTOPPED");
            }

            UpdateStartStop();
        }

        /// <summary>
        /// From the controller's timer: a category's counts, or with the totals id the progress of
        /// the whole backup while it runs.
        /// </summary>
        protected void OnTotalEvent(object sender, TotalEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<TotalEventArgs>(OnTotalEvent), new object[] { sender, e });
                return;
            }

            StandardTextLabel total;
            if (_totals.TryGetValue(e.CategoryID, out total))
            {
                total.Text = LocaleMgr.LookupStringResource("BACKUP_LABEL_CATEGORYTOTALS",
                    e.CompletedFiles.ToString("#,0"), e.TotalFiles.ToString("#,0"), SizeConverter.BytesToString(e.TotalBytes));
            }
            else if (_running && string.Compare(e.CategoryID, BackupEngine.TOTALS_ID, true) == 0)
            {
                lblStatus.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_COPIED",
                    e.CompletedFiles.ToString("#,0"), e.TotalFiles.ToString("#,0"));
            }
        }

        protected void OnBackupEvent(object sender, BackupEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<BackupEventArgs>(OnBackupEvent), new object[] { sender, e });
                return;
            }

            switch (e.StatusCode)
            {
                case BackupStatusCode.Started:
                    _running = true;
                    pictureWarning.Visible = lblWarning.Visible = lnkViewFiles.Visible = false;
                    lblStatus.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_COPYING");
                    break;
                case BackupStatusCode.Finished:
                    _running = false;
                    _errors = BackupEngine.Instance.Errors(SelectedPlans());
                    pictureWarning.Visible = lblWarning.Visible = lnkViewFiles.Visible = _errors.Length > 0;
                    lblWarning.Text = string.Format("{0} {1:#,0}", LocaleMgr.LookupStringResource("BACKUP_LABEL_FILESNOTBACKEDUP"), _errors.Length);
                    lblStatus.Text = LocaleMgr.LookupStringResource(_errors.Length > 0 ? "BACKUP_NOTIFICATION_PARTIALBACKUP" : "BACKUP_NOTIFICATION_BACKUPSUCCESS");
                    break;
                case BackupStatusCode.DiskFull:
                    pictureWarning.Visible = lblWarning.Visible = true;
                    lblWarning.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_DESTINATIONFULL");
                    break;
            }

            UpdateStartStop();
        }

        private void OnViewFilesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            List<string> files = new List<string>();
            foreach (GartelixError error in _errors)
                files.Add(error.FileName);

            Retrieve.Selection.ShowErrors(this, LocaleMgr.LookupStringResource("BACKUP_LABEL_FILESNOTBACKEDUP"), files);
        }

        private void OnInfo(object sender, EventArgs e)
        {
            DisplayInfoWindow(WindowUtilities.GetParentForm(this), "BACKUP_INFO_TOPIC_FP_BCKP1A", "BACKUP_INFO_URL_FP_BCKP1A");
        }

        private void OnFlowBack(object sender, EventArgs e)
        {
            WizardForm wizard = WindowUtilities.GetParentForm(this) as WizardForm;
            if (wizard != null)
                wizard.DisplayPanel(ParlorPanel.Welcome);
        }

        /// <summary>
        /// The wizard's next step: set the drive up, or go on to Home as the drive settings'
        /// "Continue to Home" does.
        /// </summary>
        private void OnFlowNext(object sender, EventArgs e)
        {
            WizardForm wizard = WindowUtilities.GetParentForm(this) as WizardForm;
            if (wizard == null || _destinationDevice == null)
                return;

            SetupDriveDlg dlg = new SetupDriveDlg(_destinationDevice);
            switch (dlg.ShowDialog(wizard))
            {
                case DialogResult.Yes:
                    wizard.DisplayPanel(ParlorPanel.Settings);
                    break;
                case DialogResult.No:
                    CommandLineArgumentsMgr.SetKeyValue("VIEW", "SHOW_NORMAL");
                    Program.ContinueToHome = true;
                    wizard.Close();
                    break;
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Backup));
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.flowStatus = new System.Windows.Forms.FlowLayoutPanel();
            this.lblStatus = new QuateLix.Controls.NotificationLabel();
            this.pictureWarning = new System.Windows.Forms.PictureBox();
            this.lblWarning = new QuateLix.Controls.NotificationLabel();
            this.lnkViewFiles = new QuateLix.Controls.Hyperlink();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblBlurb = new QuateLix.Controls.StandardTextLabel();
            this.tableCategories = new System.Windows.Forms.TableLayoutPanel();
            this.btnStartStop = new QuateLix.Controls.PrimaryButton();
            this.btnFlowBack = new QuateLix.Controls.PrimaryButton();
            this.btnFlowNext = new QuateLix.Controls.PrimaryButton();
            this.timerCreate = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).BeginInit();
            this.flowStatus.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnInfo.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageMouseOver")));
            this.btnInfo.ImageNormal = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageNormal")));
            this.btnInfo.ImagePressed = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImagePressed")));
            this.btnInfo.Location = new System.Drawing.Point(642, 6);
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.Click += new System.EventHandler(this.OnInfo);
            // 
            // flowStatus
            // 
            this.flowStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.flowStatus.BackColor = System.Drawing.Color.Transparent;
            this.flowStatus.Controls.Add(this.lblStatus);
            this.flowStatus.Controls.Add(this.pictureWarning);
            this.flowStatus.Controls.Add(this.lblWarning);
            this.flowStatus.Controls.Add(this.lnkViewFiles);
            this.flowStatus.Location = new System.Drawing.Point(2, 1);
            this.flowStatus.Name = "flowStatus";
            this.flowStatus.Size = new System.Drawing.Size(630, 31);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblStatus.Name = "lblStatus";
            this.pictureWarning.Image = Resources.warning;
            this.pictureWarning.Name = "pictureWarning";
            this.pictureWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureWarning.Visible = false;
            this.lblWarning.AutoSize = true;
            this.lblWarning.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Visible = false;
            this.lnkViewFiles.AutoSize = true;
            this.lnkViewFiles.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lnkViewFiles.Name = "lnkViewFiles";
            this.lnkViewFiles.Visible = false;
            this.lnkViewFiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnViewFilesLinkClicked);
            // 
            // panel3: the work area
            // 
            this.panel3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Controls.Add(this.btnStartStop);
            this.panel3.Controls.Add(this.tableCategories);
            this.panel3.Controls.Add(this.lblBlurb);
            this.panel3.Location = new System.Drawing.Point(0, 40);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(680, 600);
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(40, 20);
            this.lblBlurb.Name = "lblBlurb";
            this.tableCategories.AutoSize = true;
            this.tableCategories.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableCategories.BackColor = System.Drawing.Color.Transparent;
            this.tableCategories.ColumnCount = 2;
            this.tableCategories.Location = new System.Drawing.Point(40, 56);
            this.tableCategories.Name = "tableCategories";
            this.btnStartStop.AutoSize = true;
            this.btnStartStop.Location = new System.Drawing.Point(40, 330);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(200, 32);
            this.btnStartStop.Click += new System.EventHandler(this.OnStartStopClick);
            // 
            // btnFlowBack, btnFlowNext: the wizard's steps
            // 
            this.btnFlowBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnFlowBack.AutoSize = true;
            this.btnFlowBack.Location = new System.Drawing.Point(14, 648);
            this.btnFlowBack.Name = "btnFlowBack";
            this.btnFlowBack.Size = new System.Drawing.Size(200, 32);
            this.btnFlowBack.Visible = false;
            this.btnFlowBack.Click += new System.EventHandler(this.OnFlowBack);
            this.btnFlowNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnFlowNext.AutoSize = true;
            this.btnFlowNext.Location = new System.Drawing.Point(466, 648);
            this.btnFlowNext.Name = "btnFlowNext";
            this.btnFlowNext.Size = new System.Drawing.Size(200, 32);
            this.btnFlowNext.Visible = false;
            this.btnFlowNext.Click += new System.EventHandler(this.OnFlowNext);
            // 
            // timerCreate
            // 
            this.timerCreate.Interval = 500;
            this.timerCreate.Tick += new System.EventHandler(this.OnCreateTimerTick);
            // 
            // Backup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnFlowNext);
            this.Controls.Add(this.btnFlowBack);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.flowStatus);
            this.Controls.Add(this.btnInfo);
            this.Name = "Backup";
            this.Size = new System.Drawing.Size(680, 688);
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).EndInit();
            this.flowStatus.ResumeLayout(false);
            this.flowStatus.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private QuateLix.Controls.InfoButton btnInfo;
        private System.Windows.Forms.FlowLayoutPanel flowStatus;
        private QuateLix.Controls.NotificationLabel lblStatus;
        private System.Windows.Forms.PictureBox pictureWarning;
        private QuateLix.Controls.NotificationLabel lblWarning;
        private QuateLix.Controls.Hyperlink lnkViewFiles;
        internal System.Windows.Forms.Panel panel3;
        private QuateLix.Controls.StandardTextLabel lblBlurb;
        private System.Windows.Forms.TableLayoutPanel tableCategories;
        private QuateLix.Controls.PrimaryButton btnStartStop;
        private QuateLix.Controls.PrimaryButton btnFlowBack;
        private QuateLix.Controls.PrimaryButton btnFlowNext;
        private System.Windows.Forms.Timer timerCreate;
    }
}
