/*
 * Settings sub-panel with one check box that turns idle-only backup on or off, bound to the
 * IdleBackupOnly application setting. The constructor builds the controls, replaces the designer's
 * English text with localized strings and loads the stored value. Each toggle writes and saves the
 * setting at once.
 */
using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;
using QuateLix.Properties;

namespace QuateLix.Panels
{
    public class AdvancedSoftwareSettingsSubPanel2 : BaseSubPanel
    {
        private System.ComponentModel.IContainer components = null;
        private ThemedCheckBox chkIdleBackupOnly;
        private FlowLayoutPanel flowLayoutPanel1;
        private HeaderLabel lblSetThrottling;
        private StandardTextLabel lblSystemOptions;

        public AdvancedSoftwareSettingsSubPanel2() : base("SETTINGS_INFO_URL_FP_SETS2C", "SETTINGS_INFO_TOPIC_FP_SETS2C")
        {
            InitializeComponent();

            this.lblSetThrottling.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETSYSTEMTHROTTLING");
            this.lblSystemOptions.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SELECTIDLEOPTION");
            this.chkIdleBackupOnly.Text = LocaleMgr.LookupStringResource("SETTINGS_CHECKBOX_IDLEBACKUPONLY");
            // CheckedChanged is already wired by InitializeComponent, so loading a true value runs
            // the handler, which writes the same value back and saves.
            chkIdleBackupOnly.Checked = QuateLix.Properties.Settings.Default.IdleBackupOnly;
        } 

        private void chkIdleBackupOnly_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.IdleBackupOnly = this.chkIdleBackupOnly.Checked;
            Properties.Settings.Default.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkIdleBackupOnly = new ThemedCheckBox();
            this.lblSetThrottling = new HeaderLabel();
            this.lblSystemOptions = new StandardTextLabel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkIdleBackupOnly
            // 
            this.chkIdleBackupOnly.AutoSize = true;
            this.chkIdleBackupOnly.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIdleBackupOnly.Location = new System.Drawing.Point(4, 61);
            this.chkIdleBackupOnly.Margin = new Padding(4, 0, 3, 3);
            this.chkIdleBackupOnly.MaximumSize = new System.Drawing.Size(400, 0);
            this.chkIdleBackupOnly.MinimumSize = new System.Drawing.Size(216, 0);
            this.chkIdleBackupOnly.MultiLine = true;
            this.chkIdleBackupOnly.Name = "chkIdleBackupOnly";
            this.chkIdleBackupOnly.Size = new System.Drawing.Size(218, 16);
            this.chkIdleBackupOnly.TabIndex = 10;
            this.chkIdleBackupOnly.Text = "Pause backup until computer is idle.";
            this.chkIdleBackupOnly.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIdleBackupOnly.UseVisualStyleBackColor = false;
            this.chkIdleBackupOnly.CheckedChanged += new EventHandler(this.chkIdleBackupOnly_CheckedChanged);
            // 
            // lblSetThrottling
            // 
            this.lblSetThrottling.AutoSize = true;
            this.lblSetThrottling.Location = new System.Drawing.Point(0, 0);
            this.lblSetThrottling.Margin = new Padding(0, 0, 4, 15);
            this.lblSetThrottling.Name = "lblChangeSecurity";
            this.lblSetThrottling.Size = new System.Drawing.Size(157, 16);
            this.lblSetThrottling.TabIndex = 3;
            this.lblSetThrottling.Text = "Set System Throttling";
            // 
            // lblSystemOptions
            // 
            this.lblSystemOptions.AutoSize = true;
            this.lblSystemOptions.Location = new System.Drawing.Point(0, 31);
            this.lblSystemOptions.Margin = new Padding(0, 0, 0, 15);
            this.lblSystemOptions.MaximumSize = new System.Drawing.Size(360, 0);
            this.lblSystemOptions.Name = "lblNumberOfVersions";
            this.lblSystemOptions.ShowDimFont = false;
            this.lblSystemOptions.Size = new System.Drawing.Size(320, 15);
            this.lblSystemOptions.TabIndex = 25;
            this.lblSystemOptions.Text = "Select the option of keeping your drive idle during backup.";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblSetThrottling);
            this.flowLayoutPanel1.Controls.Add(this.lblSystemOptions);
            this.flowLayoutPanel1.Controls.Add(this.chkIdleBackupOnly);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(421, 418);
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // AdvancedSoftwareSettingsSubPanel2
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new Padding(4);
            this.Name = "AdvancedSoftwareSettingsSubPanel2";
            this.Size = new System.Drawing.Size(421, 418);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
