/*
 * Runs drive diagnostics for the selected drive and reports the results to listeners through two
 * public handler fields. A SMART pass/fail check finishes in one call and is reported at once.
 * Quick and extensive tests are started through PridetecServer and tracked in _drivesInTest. Their
 * status events are moved onto the UI thread and turned into DiagnosticsUpdateEventArgs by
 * UpdateProgress. While a test runs, its button reads Cancel and the other buttons are disabled
 * until an error or 100 percent restores them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using QuateLix.Pridetec;
using QuateLix.Utilities;
using QuateLix.Controls;

namespace QuateLix.Panels
{
    /// <summary>
    /// Carries one progress update to listeners: a status text in EstimatedTime, a second text in
    /// ElapsedTime, an integer in UpdateInterval, and the error and elapsed-only flags.
    /// UpdateProgress fills these with the localized progress text, the server's status string and
    /// the percent complete.
    /// </summary>
    public class DiagnosticsUpdateEventArgs : EventArgs
    {
        private string _estimatedTime;
        private string _elapsedTime;
        private int _updateInterval;
        private bool _elapsedTimeOnly;
        private bool _hasError;

        public DiagnosticsUpdateEventArgs(string estimatedTime, string elapsedTime, int updateInterval)
            : this(estimatedTime, elapsedTime, updateInterval, false, false)
        {
        }

        public DiagnosticsUpdateEventArgs(string estimatedTime, string elapsedTime, int updateInterval, bool hasError, bool elapsedTimeOnly)
        {
            _estimatedTime = estimatedTime;
            _elapsedTime = elapsedTime;
            _updateInterval = updateInterval;
            _elapsedTimeOnly = elapsedTimeOnly;
            _hasError = hasError;
        }

        /// <summary>Whether the update reports an error.</summary>
        public bool HasError
        {
            get { return _hasError; }
            set { _hasError = value; }
        }

        /// <summary>Only want to update Elapsed Time.</summary>
        public bool ElapsedTimeOnly
        {
            get { return _elapsedTimeOnly; }
        }

        /// <summary>The Estimated time remaining for the process.</summary>
        public string EstimatedTime
        {
            get { return _estimatedTime; }
        }

        /// <summary>The time that has elapsed.</summary>
        public string ElapsedTime
        {
            get { return _elapsedTime; }
        }

        /// <summary>The interval between updates.</summary>
        public int UpdateInterval
        {
            get { return _updateInterval; }
        }
    }

    /// <summary>
    /// Summary description for the diagnostics sub panel.
    /// </summary>
    public class DiagnosticsSubPanel1 : BaseSubPanel
    {
        private delegate void DelegateUpdateProgress(object sender, DiagnosticStatusEventArgs e);
        private delegate void DelegateUpdateElapsedTime(object sender, ElapsedEventArgs e);
        private delegate void DelegateDisplayStatusText(object sender, DiagnosticStatusEventArgs e);

        /// <summary>
        /// Holds the drives whose quick or extensive test was started from this panel. Each drive
        /// is added before the test is requested and removed when UpdateProgress sees an error or
        /// 100 percent, and UpdateElapsedTime counts down its ElapsedTestTime.
        /// </summary>
        private List<ValraVex> _drivesInTest;
        private HeaderLabel lblRunDiagnostics;
        private BodyTextLabel lblSmartStatusBlurb;
        private BodyTextLabel lblQuickTestBlurb;
        private BodyTextLabel lblCompleteTestBlurb;
        private FlowLayoutPanel flowLayoutPanel1;
        private SecondaryButton btnSmartStatus;

        /// <summary>Called on diagnostic update.</summary>
        public EventHandler<DiagnosticsUpdateEventArgs> RaiseDiagnosticUpdateEvent;

        /// <summary>Called on smart status click.</summary>
        public EventHandler<SmartStatusEventArgs> RaiseSmartStatusEvent;

        private System.ComponentModel.IContainer components;
        private SecondaryButton btnTestQuick;
        private SecondaryButton btnTestExtensive;

        /// <summary>Constructor</summary>
        public DiagnosticsSubPanel1()
            : base("SETTINGS_INFO_URL_FP_SETS4D", "SETTINGS_INFO_TOPIC_FP_SETS4D")
        {
            InitializeComponent();

            this.lblRunDiagnostics.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_DIAGNOSTICS");
            lblSmartStatusBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_QUICKSMARTSTATUSBLURB");
            lblQuickTestBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_QUICKDRIVETESTBLURB");
            lblCompleteTestBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_COMPLETEDRIVETESTBLURB");
            this.btnSmartStatus.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_QUICKSMARTSTATUS");
            this.btnTestQuick.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_QUICKDRIVETEST");
            this.btnTestExtensive.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_COMPLETEDRIVETEST");
        }

        /// <summary>OnLoad</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // UpdateProgress, UpdateElapsedTime and both test click handlers use this list, so it
            // must exist before the first status event or test click.
            _drivesInTest = new List<ValraVex>();

            PridetecServer.DiagnosticOperationStatusEvent +=
                new EventHandler<DiagnosticStatusEventArgs>(DiagnosticsOperation_Status);
        }

        /// <summary>
        /// On each visibility change, this resumes the display of a test already running on the
        /// selected drive. If no test is running or no drive is selected, it shows the default
        /// diagnostics notice. The resumed update carries an empty status and reaches listeners
        /// only if the drive is in _drivesInTest.
        /// </summary>
        private void DiagnosticsSubPanel1_VisibleChanged(object sender, EventArgs e)
        {
            DiagnosticOperations operation = DiagnosticOperations.None;

            if (_selectedDrive != null)
            {
                operation = PridetecServer.DiagnosticsInProcess(_selectedDrive.DeviceUniqueId);

                if (operation != DiagnosticOperations.None)
                {
                    DiagnosticStatusEventArgs evnt = new DiagnosticStatusEventArgs(_selectedDrive.DeviceUniqueId, operation, "");

                    UpdateProgress(this, evnt);
                }
            }

            if (operation == DiagnosticOperations.None)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_DIAGNOSTICS"), false);
            }
        }

        #region UI Event Handlers
        private void btnSmartStatus_Click(object sender, System.EventArgs e)
        {
            // Runs the check only when no other diagnostic is in progress on the drive; otherwise
            // the click does nothing.
            if( PridetecServer.DiagnosticsInProcess(_selectedDrive.DeviceUniqueId) == DiagnosticOperations.None)
            {
                SmartStatusEventArgs statusArg;
                uint error = PridetecServer.PerformDiagnostics(_selectedDrive.DeviceUniqueId, DiagnosticOperations.PassFailTest);
                
                // A return of 0 means the check passed; any other value is reported as a failure
                // with the error flag set.
                if (error == 0)
                {
                    statusArg = new SmartStatusEventArgs(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_QUICKSMARTSTATUSPASSED"), false);
                }
                else
                {
                    statusArg = new SmartStatusEventArgs(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_QUICKSMARTSTATUSFAILED"), true);
                }

                OnRaiseSmartStatusEvent(statusArg);
            }
        }

        private void btnTestQuick_Click(object sender, System.EventArgs e)
        {
            // The button's own label decides the action: unless it reads the localized Cancel
            // text, the click starts a test, and otherwise it cancels the running one.
            if (!btnTestQuick.Text.Equals(LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL")))
            {
                _drivesInTest.Add(_selectedDrive);
                // Seeds the countdown with four minutes; the extensive handler below uses four
                // hours and otherwise mirrors this one.
                _selectedDrive.ElapsedTestTime = new TimeSpan(0, 4, 0);

                uint error = PridetecServer.PerformDiagnostics(_selectedDrive.DeviceUniqueId, DiagnosticOperations.QuickTest);

                // Only on a 0 return does the panel lock the other buttons, relabel this one to
                // Cancel and send the first progress update. DisableButtons stores the old label
                // in Tag first so that it can be restored later.
                if (error == 0)
                {
                    DiagnosticStatusEventArgs evnt = new DiagnosticStatusEventArgs(_selectedDrive.DeviceUniqueId, DiagnosticOperations.QuickTest, "start");

                    DisableButtons(btnTestQuick);
                    btnTestQuick.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL");

                    UpdateProgress(this, evnt);
                }
            }
            else
            {
                if (btnTestQuick.Text.Equals(LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL")))
                {
                    PridetecServer.CancelDiagnostic(_selectedDrive.DeviceUniqueId);

                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_DIAGNOSTICS"), false);
                }

                // Counts every tracked drive down by one second and sends the selected drive's
                // running-test text to listeners.
                UpdateElapsedTime(this, null);
            }
        }

        private void btnTestExtensive_Click(object sender, EventArgs e)
        {
            if (!btnTestExtensive.Text.Equals(LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL")))
            {
                _drivesInTest.Add(_selectedDrive);
                _selectedDrive.ElapsedTestTime = new TimeSpan(4, 0, 0);

                uint error = PridetecServer.PerformDiagnostics(_selectedDrive.DeviceUniqueId, DiagnosticOperations.ExtensiveTest);

                if (error == 0)
                {
                    DiagnosticStatusEventArgs evnt = new DiagnosticStatusEventArgs(_selectedDrive.DeviceUniqueId, DiagnosticOperations.ExtensiveTest, "start");
                    // disable other buttons
                    DisableButtons(btnTestExtensive);
                    btnTestExtensive.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL");

                    UpdateProgress(this, evnt);
                }
            }
            else
            {
                if (btnTestExtensive.Text.Equals(LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL")))
                {
                    PridetecServer.CancelDiagnostic(_selectedDrive.DeviceUniqueId);

                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_DIAGNOSTICS"), false);
                }

                UpdateElapsedTime(this, null);
            }
        }
        #endregion

        #region diagnostics event callbacks
        private void DiagnosticsOperation_Status(object sender, DiagnosticStatusEventArgs e)
        {
            // Status events can arrive on a thread other than the one that owns the control.
            // Invoke runs UpdateProgress on the UI thread and waits for it to finish. Any
            // exception from Invoke or from UpdateProgress is logged and not rethrown.
            if (this.InvokeRequired)
            {
                try
                {
                    DelegateUpdateProgress del = new DelegateUpdateProgress(UpdateProgress);
                    this.Invoke(del,new object[] { sender, e });
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex);
                }
            }
            else
            {
                UpdateProgress(sender, e);
            }
        }

        /// <summary>
        /// Finds the event's drive in _drivesInTest by DeviceUniqueId and acts only if that drive
        /// is found and is also the selected one. Updates for drives not tracked here or not on
        /// screen are dropped.
        /// </summary>
        private void UpdateProgress(object sender, DiagnosticStatusEventArgs e)
        {
            ValraVex drive = null;

            foreach (ValraVex d in _drivesInTest)
            {
                if (d.DeviceUniqueId.Equals(e.DeviceUniqueId))
                {
                    drive = d;
                    break;
                }
            }

            if (drive != null && e.DeviceUniqueId.Equals(_selectedDrive.DeviceUniqueId))
            {
                string format = GetTimeRemaining(drive, e.PercentComplete);
 
                if (e.HasErrors)
                {
                    // The quick or complete resource key is picked from btnTestQuick.Enabled
                    // before DisableButtons(null) runs: during a quick test that button stays
                    // enabled, and during an extensive test it is disabled. After
                    // DisableButtons(null) re-enables every button, the check would always pick
                    // the quick text.
                    format = btnTestQuick.Enabled ? "SETTINGS_NOTIFICATION_QUICKDRIVETESTFAILED" : "SETTINGS_NOTIFICATION_COMPLETEDRIVETESTFAILED";
                    _drivesInTest.Remove(drive);
                    DisableButtons(null);
                    format = LocaleMgr.LookupStringResource(format);
                    e.PercentComplete = 0;

                    PridetecServer.GetDiagnosticResults(drive.DeviceUniqueId);
                }
                else if (e.PercentComplete >= 100)
                {
                    format = btnTestQuick.Enabled ? "SETTINGS_NOTIFICATION_QUICKDRIVETESTPASSED" : "SETTINGS_NOTIFICATION_COMPLETEDRIVETESTPASSED";
                    _drivesInTest.Remove(drive);
                    DisableButtons(null);
                    format = LocaleMgr.LookupStringResource(format);
                    PridetecServer.GetDiagnosticResults(drive.DeviceUniqueId);
                }

                // The percent complete travels in the UpdateInterval slot and the server's status
                // string in ElapsedTime, so listeners read them from there.
                DiagnosticsUpdateEventArgs args = new DiagnosticsUpdateEventArgs(format, e.Status, e.PercentComplete, e.HasErrors, false);
                OnRaiseDiagnosticUpdateEvent(args);
            }
        }

        /// <summary>
        /// Returns the running-test text for the test in progress, chosen by whether btnTestQuick
        /// is enabled, with percentComplete as the lookup argument. Doubled percent signs in the
        /// result are collapsed to one, so a resource holding %% shows a single %.
        /// </summary>
        private string GetTimeRemaining(ValraVex drive, int percentComplete)
        {
            string time = string.Empty;

            if (btnTestQuick.Enabled)
            {
                time = LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_RUNNINGQUICKDRIVETEST", percentComplete);
            }
            else
            {
                time = LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_RUNNINGCOMPLETEDRIVETEST", percentComplete);
            }

            return time.Replace("%%","%");
        }

        private void UpdateElapsedTime(object source, ElapsedEventArgs e)
        {
            // Each call removes one second from every tracked drive, whatever time has really
            // passed; for example, a quick test seeded at 4:00 reads 3:59 after one call.
            TimeSpan elapsedTime = new TimeSpan(0, 0, 1);     // 1 second
            foreach (ValraVex drive in _drivesInTest)
            {
                drive.ElapsedTestTime = drive.ElapsedTestTime.Subtract(elapsedTime);

                if (drive.DeviceUniqueId.Equals(_selectedDrive.DeviceUniqueId))
                {
                    // The percent argument is fixed at 10 here, so this update always shows the
                    // running text formatted with 10.
                    string format = GetTimeRemaining(drive, 10);
                    DiagnosticsUpdateEventArgs args = new DiagnosticsUpdateEventArgs(format, string.Empty, 0);
                    OnRaiseDiagnosticUpdateEvent(args);
                }
            }
        }

        /// <summary>
        /// Given a button, this stores the button's label in Tag and disables every other
        /// GradientButton in flowLayoutPanel1, leaving that button enabled so it can act as Cancel.
        /// Given null, it restores each label from Tag where one was stored and enables every
        /// GradientButton there.
        /// </summary>
        private void DisableButtons(GradientButton btn)
        {
            //set the buttons text for when re-enabled after cancel selected
            if (btn != null)
            {
                btn.Tag = btn.Text;
            }

            foreach (Control c in flowLayoutPanel1.Controls)
            {
                if (c is GradientButton)
                {
                    GradientButton gb = (GradientButton)c;

                    if (btn == null)
                    {
                        if (gb.Tag != null)
                        {
                            gb.Text = (string)gb.Tag;
                        }
                        gb.Enabled = true;
                    }
                    else if (btn != gb)
                    {
                        gb.Enabled = false;
                    }
                }
            }
        }

        /// <summary>Raises smart status event.</summary>
        protected virtual void OnRaiseSmartStatusEvent(SmartStatusEventArgs e)
        {
            // Copying the delegate to a local means that removing the last handler on another
            // thread between the null check and the call cannot cause a null call.
            EventHandler<SmartStatusEventArgs> handler = RaiseSmartStatusEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>Raises diagnostic update event.</summary>
        protected virtual void OnRaiseDiagnosticUpdateEvent(DiagnosticsUpdateEventArgs e)
        {
            EventHandler<DiagnosticsUpdateEventArgs> handler = RaiseDiagnosticUpdateEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            Pen p1 = new Pen(Colors.HorizontalLineColor);

            int leftMargin = 3;
            int topMargin;

            int buffer = 13;

            int rightMargin = leftMargin + 170;

            topMargin = btnSmartStatus.Bottom + buffer;
            g.DrawLine(p1, leftMargin, topMargin, rightMargin, topMargin);

            topMargin = btnTestQuick.Bottom + buffer;
            g.DrawLine(p1, leftMargin, topMargin, rightMargin, topMargin);

            p1.Dispose();
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The flow panel stacks its children top to bottom in the order they are added, so the Add
        /// calls below set the on-screen order. The Paint and VisibleChanged handlers are also
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRunDiagnostics = new QuateLix.Controls.HeaderLabel();
            this.lblSmartStatusBlurb = new QuateLix.Controls.BodyTextLabel();
            this.lblQuickTestBlurb = new QuateLix.Controls.BodyTextLabel();
            this.lblCompleteTestBlurb = new QuateLix.Controls.BodyTextLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSmartStatus = new QuateLix.Controls.SecondaryButton();
            this.btnTestQuick = new QuateLix.Controls.SecondaryButton();
            this.btnTestExtensive = new QuateLix.Controls.SecondaryButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblRunDiagnostics
            // 
            this.lblRunDiagnostics.AutoSize = true;
            this.lblRunDiagnostics.Location = new System.Drawing.Point(0, 0);
            this.lblRunDiagnostics.Margin = new System.Windows.Forms.Padding(0, 0, 3, 4);
            this.lblRunDiagnostics.Name = "lblRunDiagnostics";
            this.lblRunDiagnostics.Size = new System.Drawing.Size(150, 16);
            this.lblRunDiagnostics.TabIndex = 43;
            this.lblRunDiagnostics.Text = "Perform Diagnostics";
            // 
            // lblSmartStatusBlurb
            // 
            this.lblSmartStatusBlurb.AutoSize = true;
            this.lblSmartStatusBlurb.Location = new System.Drawing.Point(0, 24);
            this.lblSmartStatusBlurb.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.lblSmartStatusBlurb.MaximumSize = new System.Drawing.Size(320, 0);
            this.lblSmartStatusBlurb.Name = "lblSmartStatusBlurb";
            this.lblSmartStatusBlurb.Size = new System.Drawing.Size(320, 60);
            this.lblSmartStatusBlurb.TabIndex = 44;
            this.lblSmartStatusBlurb.Text = "Perform a S.M.A.R.T. (Self-Monitoring, Analysis, and Reporting Technology) drive " +
    "check that predicts imminent drive failure. This status check completes within a" +
    " second or two.";
            // 
            // lblQuickTestBlurb
            // 
            this.lblQuickTestBlurb.AutoSize = true;
            this.lblQuickTestBlurb.Location = new System.Drawing.Point(0, 147);
            this.lblQuickTestBlurb.Margin = new System.Windows.Forms.Padding(0, 19, 0, 4);
            this.lblQuickTestBlurb.MaximumSize = new System.Drawing.Size(320, 0);
            this.lblQuickTestBlurb.Name = "lblQuickTestBlurb";
            this.lblQuickTestBlurb.Size = new System.Drawing.Size(320, 30);
            this.lblQuickTestBlurb.TabIndex = 46;
            this.lblQuickTestBlurb.Text = "Perform a quick drive self-test. This test typically takes up to 2 minutes to com" +
    "plete.";
            // 
            // lblCompleteTestBlurb
            // 
            this.lblCompleteTestBlurb.AutoSize = true;
            this.lblCompleteTestBlurb.Location = new System.Drawing.Point(0, 240);
            this.lblCompleteTestBlurb.Margin = new System.Windows.Forms.Padding(0, 19, 0, 4);
            this.lblCompleteTestBlurb.MaximumSize = new System.Drawing.Size(320, 0);
            this.lblCompleteTestBlurb.Name = "lblCompleteTestBlurb";
            this.lblCompleteTestBlurb.Size = new System.Drawing.Size(318, 30);
            this.lblCompleteTestBlurb.TabIndex = 48;
            this.lblCompleteTestBlurb.Text = "Perform a full media scan to detect bad sectors. This test may take hours for lar" +
    "ge drives.";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblRunDiagnostics);
            this.flowLayoutPanel1.Controls.Add(this.lblSmartStatusBlurb);
            this.flowLayoutPanel1.Controls.Add(this.btnSmartStatus);
            this.flowLayoutPanel1.Controls.Add(this.lblQuickTestBlurb);
            this.flowLayoutPanel1.Controls.Add(this.btnTestQuick);
            this.flowLayoutPanel1.Controls.Add(this.lblCompleteTestBlurb);
            this.flowLayoutPanel1.Controls.Add(this.btnTestExtensive);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(320, 549);
            this.flowLayoutPanel1.TabIndex = 49;
            this.flowLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.flowLayoutPanel1_Paint);
            // 
            // btnSmartStatus
            // 
            this.btnSmartStatus.AutoSize = true;
            this.btnSmartStatus.Location = new System.Drawing.Point(0, 92);
            this.btnSmartStatus.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnSmartStatus.MinimumSize = new System.Drawing.Size(176, 32);
            this.btnSmartStatus.Name = "btnSmartStatus";
            this.btnSmartStatus.Size = new System.Drawing.Size(176, 32);
            this.btnSmartStatus.TabIndex = 42;
            this.btnSmartStatus.Text = "Check Smart Status";
            this.btnSmartStatus.Click += new System.EventHandler(this.btnSmartStatus_Click);
            // 
            // btnTestQuick
            // 
            this.btnTestQuick.AutoSize = true;
            this.btnTestQuick.Location = new System.Drawing.Point(0, 185);
            this.btnTestQuick.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnTestQuick.MinimumSize = new System.Drawing.Size(176, 32);
            this.btnTestQuick.Name = "btnTestQuick";
            this.btnTestQuick.Size = new System.Drawing.Size(176, 32);
            this.btnTestQuick.TabIndex = 6;
            this.btnTestQuick.Text = "Test Drive (quick)";
            this.btnTestQuick.Click += new System.EventHandler(this.btnTestQuick_Click);
            // 
            // btnTestExtensive
            // 
            this.btnTestExtensive.AutoSize = true;
            this.btnTestExtensive.Location = new System.Drawing.Point(0, 278);
            this.btnTestExtensive.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnTestExtensive.MinimumSize = new System.Drawing.Size(176, 32);
            this.btnTestExtensive.Name = "btnTestExtensive";
            this.btnTestExtensive.Size = new System.Drawing.Size(176, 32);
            this.btnTestExtensive.TabIndex = 7;
            this.btnTestExtensive.Text = "Test Drive (extensive)";
            this.btnTestExtensive.Click += new System.EventHandler(this.btnTestExtensive_Click);
            // 
            // DiagnosticsSubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DiagnosticsSubPanel1";
            this.Size = new System.Drawing.Size(425, 562);
            this.VisibleChanged += new System.EventHandler(this.DiagnosticsSubPanel1_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
	}
}
