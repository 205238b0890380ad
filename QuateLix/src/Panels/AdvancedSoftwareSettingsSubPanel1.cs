/*
 * Shows how many backup versions are kept for each file and lets the user change it between 1 and
 * 25. On Apply, the number is stored in the application settings and passed to BackupEngine.
 * UpdateData moves the value in either direction, and Apply becomes enabled only after the spin
 * box changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using QuateLix.Utilities;
using QuateLix;
using QuateLix.Gartelix;
using QuateLix.Controls;

namespace QuateLix.Panels
{
    /// <summary>
    /// Summary description for the software settings sub panel
    /// </summary>
    public class AdvancedSoftwareSettingsSubPanel1 : BaseSubPanel
    {
        private System.ComponentModel.IContainer components;

        #region  Component Designer generated code

        private SecondaryButton btnSave;
        private BodyTextLabel lblNumberOfVersions;
        private NumericUpDown cbxVersions;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private HeaderLabel lblSetFileSettings;

        #endregion

        #region Initialization
        public AdvancedSoftwareSettingsSubPanel1() : base("SETTINGS_INFO_URL_FP_SETS2B", "SETTINGS_INFO_TOPIC_FP_SETS2B")
        {
            InitializeComponent();

            lblSetFileSettings.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETFILEHISTORY");
            lblNumberOfVersions.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_NUMBEROFVERSIONS");
            btnSave.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_APPLY");
            
            // Loads the stored count after the labels are localized, so Apply stays disabled until
            // the user edits the value.
            UpdateData(false);
        }
        #endregion

        #region Data Movement
        /// <summary>
        /// With true, it saves the spin box value to the settings and to the backup engine. With
        /// false, it loads the saved value into the spin box. Both paths return true and leave
        /// Apply disabled.
        /// </summary>
        private bool UpdateData(bool bValidateAndSave)
        {
            if (bValidateAndSave)
            {
                Properties.Settings.Default.VersionsToKeep = (int)cbxVersions.Value;
                Properties.Settings.Default.Save();

                BackupEngine.Instance.SetRevisions((int)cbxVersions.Value);

                btnSave.Enabled = false;

                return true;
            }
            else
            {
                // Assigning Value raises ValueChanged whenever the number differs from the
                // designer's 1, and that enables Apply, so the next line must come after this one.
                // A stored count outside 1 to 25 makes NumericUpDown throw.
                cbxVersions.Value = Properties.Settings.Default.VersionsToKeep;
                btnSave.Enabled = false;

                return true;
            }
        }
        #endregion


        #region Event Handlers

        private void btnSave_Click(object sender, EventArgs e)
        {
            UpdateData(true);
        }

        private void OnVersionsValueChanged(object sender, EventArgs e)
        {
            this.btnSave.Enabled = true;
        }

        #endregion

        #region Component Cleanup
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
        #endregion

        private void InitializeComponent()
        {
            this.lblNumberOfVersions = new QuateLix.Controls.BodyTextLabel();
            this.btnSave = new QuateLix.Controls.SecondaryButton();
            this.lblSetFileSettings = new QuateLix.Controls.HeaderLabel();
            this.cbxVersions = new System.Windows.Forms.NumericUpDown();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.cbxVersions)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblNumberOfVersions
            // 
            this.lblNumberOfVersions.AutoSize = true;
            this.lblNumberOfVersions.Location = new System.Drawing.Point(0, 31);
            this.lblNumberOfVersions.Margin = new System.Windows.Forms.Padding(0, 0, 0, 15);
            this.lblNumberOfVersions.MaximumSize = new System.Drawing.Size(330, 0);
            this.lblNumberOfVersions.Name = "lblNumberOfVersions";
            this.lblNumberOfVersions.Size = new System.Drawing.Size(320, 15);
            this.lblNumberOfVersions.TabIndex = 24;
            this.lblNumberOfVersions.Text = "Enter the number of backup versions to keep for each file.";
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(1, 98);
            this.btnSave.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(69, 32);
            this.btnSave.TabIndex = 29;
            this.btnSave.Text = "Apply";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblSetFileSettings
            // 
            this.lblSetFileSettings.AutoSize = true;
            this.lblSetFileSettings.Location = new System.Drawing.Point(0, 0);
            this.lblSetFileSettings.Margin = new System.Windows.Forms.Padding(0, 0, 4, 15);
            this.lblSetFileSettings.Name = "lblChangeSecurity";
            this.lblSetFileSettings.Size = new System.Drawing.Size(114, 16);
            this.lblSetFileSettings.TabIndex = 2;
            this.lblSetFileSettings.Text = "Set File History";
            // 
            // cbxVersions
            // 
            this.cbxVersions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cbxVersions.Location = new System.Drawing.Point(4, 64);
            this.cbxVersions.Margin = new System.Windows.Forms.Padding(4, 3, 3, 11);
            this.cbxVersions.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.cbxVersions.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.cbxVersions.Name = "cbxVersions";
            this.cbxVersions.Size = new System.Drawing.Size(50, 20);
            this.cbxVersions.TabIndex = 30;
            this.cbxVersions.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.cbxVersions.ValueChanged += new System.EventHandler(this.OnVersionsValueChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblSetFileSettings);
            this.flowLayoutPanel1.Controls.Add(this.lblNumberOfVersions);
            this.flowLayoutPanel1.Controls.Add(this.cbxVersions);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(365, 404);
            this.flowLayoutPanel1.TabIndex = 31;
            // 
            // AdvancedSoftwareSettingsSubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AdvancedSoftwareSettingsSubPanel1";
            this.Size = new System.Drawing.Size(365, 404);
            ((System.ComponentModel.ISupportInitialize)(this.cbxVersions)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
