/*
 * A settings sub-panel that lets the user pick a drive sleep time from a list and send it to the
 * drive in the inherited _selectedDrive. The list is filled on Load and whenever the sub-panel
 * becomes visible. Each fill reads the drive's current standby value and preselects the smallest
 * bucket not below it. Set Timer writes the chosen entry's ActualTime and reports success or
 * failure through SendPanelStatus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using QuateLix.Collections;
using QuateLix.Controls;
using QuateLix.Model;
using QuateLix.Panels;
using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Panels
{
    public class SleepTimerSubPanel1 : QuateLix.Panels.BaseSubPanel
    {
        private System.ComponentModel.IContainer components = null;
        private QuateLix.Controls.SecondaryButton btnSave;
        private QuateLix.Controls.BodyTextLabel lblSleepTime;
        private QuateLix.Controls.HeaderLabel lblSetSleepTimer;
        private QuateLix.Controls.BodyTextLabel lblSetAmountOfTime;
        private QuateLix.Controls.GradientCombo cbxTurnOffTime;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        public SleepTimerSubPanel1()
            : base("SETTINGS_INFO_URL_FP_SETS4E", "SETTINGS_INFO_TOPIC_FP_SETS4E")
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // initialize control text
            lblSetSleepTimer.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETSLEEPTIMER");          
            lblSetAmountOfTime.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SLEEPERTIMERBLURB");
            lblSleepTime.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_TURNOFFDRIVE");
            btnSave.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SETTIMER");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // With no drive selected the click does nothing. A status of 0 from SetStandbyTimer
            // counts as success; any other value is reported with the error flag set to true.
            if (_selectedDrive != null)
            {
                // set the sleep timer
                SleeperTimeInfo item = (SleeperTimeInfo) (cbxTurnOffTime.SelectedItem);
                uint status = _selectedDrive.SetStandbyTimer(item.ActualTime);
                if (status == 0)
                {
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_TIMERHASBEENSET"), false); 
                }
                else
                {
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PROBLEMSETTINGSLEEPTIMER"), true); 
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            SelectSleepTimer();
        }

        private void flowLayoutPanel1_VisibleChanged(object sender, EventArgs e)
        {
            // This checks the sub-panel's own Visible, not the flow panel's. The status message
            // and the list refresh therefore run only while the sub-panel itself is visible, so
            // the selection follows the drive's current value each time it is shown.
            if (Visible)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SLEEPTIMER"), false); 
                SelectSleepTimer();            
            }
        }

        
        private void SelectSleepTimer()
        {
            SleeperTimeInfoCollection sleeperTimeInfoCollection = new SleeperTimeInfoCollection();
            // Upper bounds of the buckets, compared with the value GetStandbyTimer returns; the
            // chosen bound is also the key passed to FindItem.
            const uint minutes10 = (10 * 600);
            const uint minutes15 = (15 * 600);
            const uint minutes30 = (30 * 600);
            const uint minutes45 = (45 * 600);
            const uint minutes90 = (90 * 600);

            ChangeStandbyTimerResp resp;
            // Stays UInt32.MaxValue when there is no drive, the read fails, the value is 0, or it
            // exceeds minutes90; that value still goes to FindItem.
            uint idBestMatch = System.UInt32.MaxValue;

            sleeperTimeInfoCollection.Load();
            // A new collection is loaded and bound on every call, replacing the previous data
            // source before the selection is made.
            cbxTurnOffTime.DataSource = sleeperTimeInfoCollection;
            cbxTurnOffTime.DisplayMember = "Description";

            if ((_selectedDrive != null) && ((resp = _selectedDrive.GetStandbyTimer()).Status == 0)) {
                // Each range rounds up to the next bucket. A value of 7200 (12 * 600) is above
                // minutes10 (6000) and at most minutes15 (9000), so minutes15 is chosen.
                if ((resp.StanbyTime > 0) && (resp.StanbyTime <= minutes10)) {
                    idBestMatch = minutes10;
                }
                else if ((resp.StanbyTime > minutes10) && (resp.StanbyTime <= minutes15)) {
                    idBestMatch = minutes15;
                }
                else if ((resp.StanbyTime > minutes15) && (resp.StanbyTime <= minutes30)) {
                    idBestMatch = minutes30;
                }
                else if ((resp.StanbyTime > minutes30) && (resp.StanbyTime <= minutes45)) {
                    idBestMatch = minutes45;
                }
                else if ((resp.StanbyTime > minutes45) && (resp.StanbyTime <= minutes90)) {
                    idBestMatch = minutes90;
                }
            }
            int index = sleeperTimeInfoCollection.FindItem(idBestMatch);
            // FindItem's result is used directly as the selected index.
            cbxTurnOffTime.SelectedIndex = index;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSleepTime = new QuateLix.Controls.BodyTextLabel();
            this.lblSetSleepTimer = new QuateLix.Controls.HeaderLabel();
            this.lblSetAmountOfTime = new QuateLix.Controls.BodyTextLabel();
            this.cbxTurnOffTime = new QuateLix.Controls.GradientCombo();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSave = new QuateLix.Controls.SecondaryButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSleepTime
            // 
            this.lblSleepTime.AutoSize = true;
            this.lblSleepTime.Location = new System.Drawing.Point(0, 74);
            this.lblSleepTime.Margin = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblSleepTime.Name = "lblSleepTime";
            this.lblSleepTime.Size = new System.Drawing.Size(80, 15);
            this.lblSleepTime.TabIndex = 24;
            this.lblSleepTime.Text = "Turn off drive:";
            // 
            // lblSetSleepTimer
            // 
            this.lblSetSleepTimer.AutoSize = true;
            this.lblSetSleepTimer.Location = new System.Drawing.Point(0, 0);
            this.lblSetSleepTimer.Margin = new System.Windows.Forms.Padding(0, 0, 16, 8);
            this.lblSetSleepTimer.Name = "lblSetSleepTimer";
            this.lblSetSleepTimer.Size = new System.Drawing.Size(133, 16);
            this.lblSetSleepTimer.TabIndex = 31;
            this.lblSetSleepTimer.Text = "Set Sleeper Timer";
            // 
            // lblSetAmountOfTime
            // 
            this.lblSetAmountOfTime.AutoSize = true;
            this.lblSetAmountOfTime.Location = new System.Drawing.Point(0, 28);
            this.lblSetAmountOfTime.Margin = new System.Windows.Forms.Padding(0, 4, 3, 16);
            this.lblSetAmountOfTime.MaximumSize = new System.Drawing.Size(220, 0);
            this.lblSetAmountOfTime.Name = "lblSetAmountOfTime";
            this.lblSetAmountOfTime.Size = new System.Drawing.Size(197, 30);
            this.lblSetAmountOfTime.TabIndex = 32;
            this.lblSetAmountOfTime.Text = "Set the amount of time before your drive goes to sleep.";
            // 
            // cbxTurnOffTime
            // 
            this.cbxTurnOffTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbxTurnOffTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTurnOffTime.FormattingEnabled = true;
            this.cbxTurnOffTime.Location = new System.Drawing.Point(0, 92);
            this.cbxTurnOffTime.Margin = new System.Windows.Forms.Padding(0, 3, 3, 8);
            this.cbxTurnOffTime.Name = "cbxTurnOffTime";
            this.cbxTurnOffTime.Size = new System.Drawing.Size(159, 21);
            this.cbxTurnOffTime.TabIndex = 33;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblSetSleepTimer);
            this.flowLayoutPanel1.Controls.Add(this.lblSetAmountOfTime);
            this.flowLayoutPanel1.Controls.Add(this.lblSleepTime);
            this.flowLayoutPanel1.Controls.Add(this.cbxTurnOffTime);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(251, 326);
            this.flowLayoutPanel1.TabIndex = 34;
            this.flowLayoutPanel1.VisibleChanged += new System.EventHandler(this.flowLayoutPanel1_VisibleChanged);
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(0, 125);
            this.btnSave.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(159, 32);
            this.btnSave.TabIndex = 29;
            this.btnSave.Text = "Set Sleep Timer";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // SleepTimerSubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SleepTimerSubPanel1";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
