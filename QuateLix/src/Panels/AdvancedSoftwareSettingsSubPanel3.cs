/*
 * Shows the folder where retrieved contents go and lets the user change it. The constructor sets
 * the localized texts and loads the saved folder through UpdateData(false). OnVisibleChanged
 * repeats that load each time the panel is shown. Typing in the text box, or picking a folder with
 * Browse, enables Apply. Apply asks for confirmation, then calls UpdateData(true), which creates
 * the folder if needed, passes it to the backup engine, saves the setting and disables Apply
 * again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Dialogs;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    public class AdvancedSoftwareSettingsSubPanel3 : BaseSubPanel
    {
        #region Member Variables
        private System.ComponentModel.IContainer components;
        private SecondaryButton btnSave;
        private EntryField txtRetrivalFolder;
        private BodyTextLabel lblRetrievalFolderPath;
        private TertiaryButton btnBrowse;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private HeaderLabel lblSetThrottling;
        private BodyTextLabel lblCurrentFolder;
        private BodyTextLabel lblBlurb;

        #endregion

        #region Constructors and Destructors

        public AdvancedSoftwareSettingsSubPanel3()
            : base("SETTINGS_INFO_URL_FP_SETS2D", "SETTINGS_INFO_TOPIC_FP_SETS2D") 
        {
            this.InitializeComponent();
            lblSetThrottling.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETRETRIEVEFOLDER");
            lblRetrievalFolderPath.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_CURRENTRETRIEVEFOLDER");
            lblBlurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_CHANGEFOLDER");
            btnBrowse.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_BROWSE");
            btnSave.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_APPLY");

            // Loads the saved folder into the text box and label. This must come after
            // InitializeComponent, because the controls it writes to are created there.
            this.UpdateData(false);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// With true, takes the text box value and saves it. With false, loads the saved setting
        /// into the controls. It returns false only when checking or creating the directory throws;
        /// the callers shown ignore the result.
        /// </summary>
        private bool UpdateData(bool bValidateAndSave)
        {
            if (bValidateAndSave)
            {
                string desiredRetrievePath = txtRetrivalFolder.Text;
                try
                {
                    // An existing folder is kept as it is. Otherwise CreateDirectory also creates
                    // any missing parent folders. An empty or invalid path makes these calls
                    // throw, which leads to the message box below.
                    if(!Directory.Exists(desiredRetrievePath))
                    {
                        Directory.CreateDirectory(desiredRetrievePath);
                    }
                }
                catch (Exception x)
                {
                    // On failure the saved setting and the label are left unchanged, and Apply
                    // stays enabled so the user can try again.
                    System.Windows.Forms.MessageBox.Show(x.Message);
                    return false;
                }

                // Reached only after the folder exists, so the engine and the settings both
                // receive a path that is present on disk.
                QuateLix.Gartelix.BackupEngine.Instance.BlackListPath(desiredRetrievePath);
                Properties.Settings.Default.DesiredRetrieveFolder = desiredRetrievePath;
                // Writes the settings to storage, so the new folder is still used after the
                // application restarts.
                Properties.Settings.Default.Save();
                btnSave.Enabled=false;
                lblCurrentFolder.Text = QuateLix.Properties.Settings.Default.DesiredRetrieveFolder;
                return true;
            }
            
            string folderString = Properties.Settings.Default.DesiredRetrieveFolder.ToString(); 

            // If no folder was ever saved, a default is shown: "Retrieved Contents" under the
            // user's Personal folder, for example Documents\Retrieved Contents. This default is
            // only displayed here; it is not saved until the user applies it.
            if (string.IsNullOrEmpty(folderString))
            {
                folderString = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Retrieved Contents");
            }
            txtRetrivalFolder.Text = folderString;
            lblCurrentFolder.Text = txtRetrivalFolder.Text;
            // This must follow the Text assignment above. Setting the text raises TextChanged,
            // which enables Apply, so disabling it afterwards leaves Apply off until the user
            // actually edits the text.
            btnSave.Enabled = false;
            return true;
        }
        #endregion

        #region Windows

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.txtRetrivalFolder = new EntryField();
            this.lblRetrievalFolderPath = new BodyTextLabel();
            this.btnSave = new SecondaryButton();
            this.btnBrowse = new TertiaryButton();
            this.lblCurrentFolder = new BodyTextLabel();
            this.lblBlurb = new BodyTextLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSetThrottling = new HeaderLabel();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtRetrivalFolder
            //
            this.txtRetrivalFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRetrivalFolder.Location = new System.Drawing.Point(0, 6);
            this.txtRetrivalFolder.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
            this.txtRetrivalFolder.Name = "txtRetrivalFolder";
            this.txtRetrivalFolder.Size = new System.Drawing.Size(250, 24);
            this.txtRetrivalFolder.TabIndex = 25;
            this.txtRetrivalFolder.WordWrap = false;
            this.txtRetrivalFolder.TextChanged += new System.EventHandler(this.OnRetrivalFolderTextChanged);
            //
            // lblRetrievalFolderPath
            //
            this.lblRetrievalFolderPath.AutoSize = true;
            this.lblRetrievalFolderPath.Location = new System.Drawing.Point(0, 31);
            this.lblRetrievalFolderPath.Margin = new System.Windows.Forms.Padding(0);
            this.lblRetrievalFolderPath.Name = "lblRetrievalFolderPath";
            this.lblRetrievalFolderPath.Size = new System.Drawing.Size(175, 15);
            this.lblRetrievalFolderPath.TabIndex = 24;
            this.lblRetrievalFolderPath.Text = "The current retrieve folder is at:";
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(1, 155);
            this.btnSave.Margin = new System.Windows.Forms.Padding(1,2,3,3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(69, 32);
            this.btnSave.TabIndex = 29;
            this.btnSave.Text = "Apply";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnBrowse 
            // 
            this.btnBrowse.AutoSize = true;
            this.btnBrowse.Location = new System.Drawing.Point(259, 1);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(89, 32);
            this.btnBrowse.TabIndex = 30;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(OnBrowseClick);
            //
            // lblCurrentFolder
            //
            this.lblCurrentFolder.AutoSize = true;
            this.lblCurrentFolder.Location = new System.Drawing.Point(0, 46);
            this.lblCurrentFolder.Margin = new System.Windows.Forms.Padding(0,0,0,17);
            this.lblCurrentFolder.MaximumSize = new System.Drawing.Size(360, 0);
            this.lblCurrentFolder.Name = "lblRetrievalFolderPath";
            this.lblCurrentFolder.Size = new System.Drawing.Size(175, 15);
            this.lblCurrentFolder.TabIndex = 25;
            this.lblCurrentFolder.Text = "The current retrieve folder is at:";
            //
            // lblBlurb
            //
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(0, 78);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(0,0,0,4);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(360, 0);
            this.lblBlurb.Name = "lblRetrievalFolderPath";
            this.lblBlurb.Size = new System.Drawing.Size(331, 30);
            this.lblBlurb.TabIndex = 26;
            this.lblBlurb.Text = "If you would like to change this folder, please enter the new location below.";
            //
            // panel1
            //
            this.panel1.AutoSize = true;           
            this.panel1.Controls.Add(this.txtRetrivalFolder);
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Location = new System.Drawing.Point(4, 113);
            this.panel1.Margin = new System.Windows.Forms.Padding(4,1,3,4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(351, 36);
            this.panel1.TabIndex = 31;
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.Controls.Add(this.lblSetThrottling);
            this.flowLayoutPanel1.Controls.Add(this.lblRetrievalFolderPath);
            this.flowLayoutPanel1.Controls.Add(this.lblCurrentFolder);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(452, 508);
            this.flowLayoutPanel1.TabIndex = 32;
            //
            // lblSetThrottling
            //
            this.lblSetThrottling.AutoSize = true;
            this.lblSetThrottling.Location = new System.Drawing.Point(0, 0);
            this.lblSetThrottling.Margin = new System.Windows.Forms.Padding(0,0,4,15);
            this.lblSetThrottling.Name = "lblChangeSecurity";
            this.lblSetThrottling.Size = new System.Drawing.Size(146, 16);
            this.lblSetThrottling.TabIndex = 4;
            this.lblSetThrottling.Text = "Set Retrieve Folder";
            //
            // AdvancedSoftwareSettingsSubPanel3
            // 
            this.AutoScaleMode = AutoScaleMode.None; 
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AdvancedSoftwareSettingsSubPanel3";
            this.Size = new System.Drawing.Size(452, 508);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// If the user cancels the confirmation dialog, nothing is saved and the edited text stays
        /// in the box.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            ConfirmRetrieveFolderChangeDlg dlg = new ConfirmRetrieveFolderChangeDlg();
            DialogResult result = dlg.ShowDialog();

            if(result == DialogResult.OK)
            {                
                this.UpdateData(true);
            }
        }

        /// <summary>
        /// Only fills the text box with the chosen path. The change raises TextChanged, which
        /// enables Apply; nothing is saved until Apply is confirmed.
        /// </summary>
        private void OnBrowseClick(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.Description = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_CHANGEFOLDER");
                if(DialogResult.OK == dlg.ShowDialog())
                {
                    txtRetrivalFolder.Text = dlg.SelectedPath;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any edit, including one made by Browse or by a load, turns Apply on.
        /// </summary>
        private void OnRetrivalFolderTextChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Reloads from settings each time the panel becomes visible, so any text the user edited
        /// but did not apply is replaced by the saved folder.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.UpdateData(false);
            }
        }
        #endregion

    }
}
