using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Pridetec;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// Settings sub-panel where the user writes the label that the drive's display shows, and whether the
    /// display is inverted. In the wizard, saving goes on to the security step.
    /// </summary>
    public class DriveSettingsSubPanel1 : BaseSubPanel
    {
        private HeaderLabel lblTitle;
        private BodyTextLabel lblBlurb;
        private SmallTextLabel lblLabel;
        private EntryField txtLabel;
        private ThemedCheckBox chkInvert;
        private SecondaryButton btnSave;
        private FlowLayoutPanel flowLayoutPanel1;

        public DriveSettingsSubPanel1()
            : base("SETTINGS_INFO_URL_FP_SETS4A",
                   "SETTINGS_INFO_TOPIC_FP_SETS4A",
                   "SETTINGS_INFO_URL_SETS1A",
                   "SETTINGS_INFO_TOPIC_SETS1A")
        {
            InitializeComponent();

            lblTitle.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETLABEL");
            lblBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETLABELBLURB");
            lblLabel.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_DRIVELABEL");
            chkInvert.Text = LocaleMgr.LookupStringResource("SETTINGS_CHECKBOX_INVERTDISPLAY");
            btnSave.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SAVELABEL");
        }

        /// <summary>
        /// The drive settings panel that hosts this one.
        /// </summary>
        private DriveSettingsPanel1 DriveSettings
        {
            get
            {
                DriveSettingsPanel1 driveSettingsPanel = null;
                for (Control c = this.Parent; c != null && driveSettingsPanel == null; c = c.Parent)
                {
                    driveSettingsPanel = c as DriveSettingsPanel1;
                }
                return driveSettingsPanel;
            }
        }

        private void DriveSettingsSubPanel1_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && _selectedDrive != null)
            {
                // The label is kept in the drive's handy store, the display itself can't be read back
                txtLabel.Text = PridetecServer.HandyStoreGetDriveLabel(_selectedDrive.DeviceUniqueId).TrimEnd('\0');
                chkInvert.Checked = _selectedDrive.GetInvertDisplay();
                btnSave.Enabled = txtLabel.TextLength > 0;

                SendPanelStatus(LocaleMgr.LookupStringResource(_isWizardMode ? "SETTINGS_NOTIFICATION_PERSONALIZEYOURDRIVE" :
                    "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SETLABEL"), false);
            }
        }

        private void txtLabel_TextChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = txtLabel.TextLength > 0;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_selectedDrive == null)
            {
                return;
            }

            string label = txtLabel.Text;
            bool invert = chkInvert.Checked;
            if (PridetecServer.DriveLabelSet(_selectedDrive.DeviceUniqueId, label).Status != 0 ||
                PridetecServer.InvertDriveLabel(_selectedDrive.DeviceUniqueId, invert).Status != 0)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PROBLEMSETTINGLABEL"), true);
                return;
            }
            PridetecServer.HandyStoreSetDriveLabel(_selectedDrive.DeviceUniqueId, label);

            SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_LABELSET"), false);

            // The drive's picture follows its display
            bool locked = _selectedDrive.IsSecuritySet;
            DriveSettings.RefreshDriveInfo(invert ?
                (locked ? DriveInfoUpdateType.LockedInvertedState : DriveInfoUpdateType.InvertedState) :
                (locked ? DriveInfoUpdateType.LockedState : DriveInfoUpdateType.NormalState));

            if (_isWizardMode)
            {
                DriveSettings.DisplaySecurityPanel(true);
            }
        }

        private void InitializeComponent()
        {
            this.lblTitle = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.lblLabel = new QuateLix.Controls.SmallTextLabel();
            this.txtLabel = new QuateLix.Controls.EntryField();
            this.chkInvert = new QuateLix.Controls.ThemedCheckBox();
            this.btnSave = new QuateLix.Controls.SecondaryButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0, 0, 4, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Set a label for your drive.";
            // 
            // lblBlurb
            // 
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(1, 0, 4, 5);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(206, 0);
            this.lblBlurb.Name = "lblBlurb";
            this.lblBlurb.TabIndex = 1;
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.lblLabel.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.TabIndex = 2;
            this.lblLabel.Text = "Drive label";
            // 
            // txtLabel
            // 
            this.txtLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLabel.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtLabel.MaxLength = 12;
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new System.Drawing.Size(203, 24);
            this.txtLabel.TabIndex = 3;
            this.txtLabel.WordWrap = false;
            this.txtLabel.TextChanged += new System.EventHandler(this.txtLabel_TextChanged);
            // 
            // chkInvert
            // 
            this.chkInvert.AutoSize = true;
            this.chkInvert.Margin = new System.Windows.Forms.Padding(4, 6, 4, 4);
            this.chkInvert.Name = "chkInvert";
            this.chkInvert.TabIndex = 4;
            this.chkInvert.Text = "Invert the display";
            this.chkInvert.UseVisualStyleBackColor = false;
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Margin = new System.Windows.Forms.Padding(1, 5, 0, 0);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "Save Label";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblTitle);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Controls.Add(this.lblLabel);
            this.flowLayoutPanel1.Controls.Add(this.txtLabel);
            this.flowLayoutPanel1.Controls.Add(this.chkInvert);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // DriveSettingsSubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DriveSettingsSubPanel1";
            this.VisibleChanged += new System.EventHandler(this.DriveSettingsSubPanel1_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
