/*
 * Shows the end of an install flow: icons for this computer and for the drive chosen by
 * DriveLetter, a result message, and one button. The button's text and action depend on
 * InitialTab, which maps a case-insensitive name to _destTab. Both InitialTab and DriveLetter need
 * to be set before Load, which reads them to fill in the button text and the drive icon. If no
 * drive is found for the letter, Load turns the button into an exit button, and the click handler
 * detects that by its text. Otherwise the click closes the wizard or shows the Backup or Settings
 * panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using QuateLix.Controls;
using QuateLix.Utilities;
using QuateLix.Collections;
using QuateLix.Pridetec;

namespace QuateLix.Panels {
    public class InstallCompletePanel : GradientPanel {
        /// <summary>
        /// Values of _destTab chosen through InitialTab; they select the button text, the info
        /// topic and the continue action.
        /// </summary>
        protected const int InitialTabInstall = 0;
        protected const int InitialTabBackup = 1;
        protected const int InitialTabSettings = 2;

        private System.ComponentModel.IContainer components;
        private QuateLix.Controls.InfoButton btnInfo;
        private QuateLix.Controls.PrimaryButton btnContinue;
        private QuateLix.Controls.BodyTextLabel lblBlurb;
        private QuateLix.Controls.EcosystemDrive systemDrive;
        private QuateLix.Controls.EcosystemDrive valraVex;

        private string _initialTab;
        private int _destTab;

        private char _driveLetter;          // drive letter

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(InstallCompletePanel));
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.btnContinue = new QuateLix.Controls.PrimaryButton();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.systemDrive = new QuateLix.Controls.EcosystemDrive();
            this.valraVex = new QuateLix.Controls.EcosystemDrive();
            this.SuspendLayout();
            // 
            // btnInfo
            // 
            this.btnInfo.BorderColor = System.Drawing.Color.DarkBlue;
            this.btnInfo.FocusRectangleEnabled = true;
            this.btnInfo.Image = null;
            this.btnInfo.ImageBorderColor = System.Drawing.Color.Chocolate;
            this.btnInfo.ImageBorderEnabled = true;
            this.btnInfo.ImageDropShadow = false;
            this.btnInfo.ImageFocused = null;
            this.btnInfo.ImageInactive = null;
            this.btnInfo.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageMouseOver")));
            this.btnInfo.ImageNormal = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageNormal")));
            this.btnInfo.ImagePressed = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImagePressed")));
            this.btnInfo.InnerBorderColor = System.Drawing.Color.LightGray;
            this.btnInfo.InnerBorderColor_Focus = System.Drawing.Color.LightBlue;
            this.btnInfo.InnerBorderColor_MouseOver = System.Drawing.Color.Gold;
            this.btnInfo.Location = new System.Drawing.Point(460, 6);

            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContinue.AutoSize = true;
            this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinue.Location = new System.Drawing.Point(336, 425);
            this.btnContinue.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnContinue.Name = "btnCancel";
            this.btnContinue.Size = new System.Drawing.Size(141, 32);
            this.btnContinue.TabIndex = 13;
            this.btnContinue.Text = "Continue to Home";
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // lblBlurb
            // 
            this.lblBlurb.Location = new System.Drawing.Point(0, 179);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(0);
            this.lblBlurb.MinimumSize = new System.Drawing.Size(400, 0);
            this.lblBlurb.Name = "bodyTextLabel1";
            this.lblBlurb.Size = new System.Drawing.Size(486, 17);
            this.lblBlurb.TabIndex = 15;
            this.lblBlurb.Text = "Northwind SmartWare successfully installed.";
            this.lblBlurb.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // systemDrive
            // 
            this.systemDrive.Checked = false;
            this.systemDrive.DriveType = ValraVexTypes.Unknown;
            this.systemDrive.Gauge = null;
            this.systemDrive.Location = new System.Drawing.Point(49, 40);
            this.systemDrive.Name = "systemDrive";
            this.systemDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("systemDrive.NormalImage")));
            this.systemDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Desktop;
            this.systemDrive.SelectedImage = null;
            this.systemDrive.Size = new System.Drawing.Size(138, 105);
            this.systemDrive.TabIndex = 17;
            this.systemDrive.Text = "ecosystemDrive1";
            this.systemDrive.UseVisualStyleBackColor = false;
            // 
            // valraVex
            // 
            this.valraVex.Checked = false;
            this.valraVex.DriveType = ValraVexTypes.Unknown;
            this.valraVex.Gauge = null;
            this.valraVex.Location = new System.Drawing.Point(285, 40);
            this.valraVex.Name = "valraVex";
            this.valraVex.NormalImage = ((System.Drawing.Image)(resources.GetObject("valraVex.NormalImage")));
            this.valraVex.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Desktop;
            this.valraVex.SelectedImage = null;
            this.valraVex.Size = new System.Drawing.Size(138, 105);
            this.valraVex.TabIndex = 19;
            this.valraVex.Text = "ecosystemDrive1";
            this.valraVex.UseVisualStyleBackColor = false;
            // 
            // InstallCompletePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.valraVex);
            this.Controls.Add(this.systemDrive);
            this.Controls.Add(this.lblBlurb);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnInfo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "InstallCompletePanel";
            this.Size = new System.Drawing.Size(492, 464);
            this.Load += new System.EventHandler(this.InstallCompletePanel_Load);
            this.Resize += new System.EventHandler(this.InstallCompletePanel_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public InstallCompletePanel() {
            InitializeComponent();

            lblBlurb.Text       = LocaleMgr.LookupStringResource("INSTALL_LABEL_SMARTWAREINSTALLSUCCESSFUL");
            btnContinue.Text    = LocaleMgr.LookupStringResource("BACKUP_BUTTON_CONTINUETOHOME");

            _initialTab = "INSTALL";
            // Defaults to the Install behaviour until InitialTab is set.
            _destTab = InitialTabInstall;
        }

        public string InitialTab {
            get { return _initialTab;  }
            set {
                _initialTab = value;
                // The comparison goes through ToUpper, so the value must not be null. A name other
                // than the three leaves _destTab at its previous value, while _initialTab still
                // takes the new string.
                if (_initialTab.ToUpper() == "INSTALL") {
                    _destTab = InitialTabInstall;
                }
                else if (_initialTab.ToUpper() == "BACKUP") {
                    _destTab = InitialTabBackup;
                }
                else if (_initialTab.ToUpper() == "SETTINGS") {
                    _destTab = InitialTabSettings;
                }
            }
        }

        public char DriveLetter {
            get { return _driveLetter; }
            set { _driveLetter = value; }
        }

        private void InstallCompletePanel_Load(object sender, EventArgs e) {
            // The label keeps its current Top but is stretched to the panel's full width, so its
            // TopCenter text is centred across the panel.
            Point pt = new Point(0, lblBlurb.Top);
            lblBlurb.Location = pt;
            lblBlurb.Size = new Size(Width, lblBlurb.Size.Height);

            if (_destTab == InitialTabBackup) {
                btnContinue.Text = LocaleMgr.LookupStringResource("BACKUP_BUTTON_CONTINUETOBACKUP");
            }
            else if (_destTab == InitialTabSettings) {
                btnContinue.Text = LocaleMgr.LookupStringResource("INSTALL_BUTTON_CONTINUESETUP");
            }
            else {
                btnContinue.Text = LocaleMgr.LookupStringResource("BACKUP_BUTTON_CONTINUETOHOME");
            }
            systemDrive.BackColor = Color.Transparent;
            systemDrive.Picture = (ComputerMgr.IsLaptop() ? EcosystemDrive.PictureType.Laptop : EcosystemDrive.PictureType.Desktop);
            systemDrive.Text = ComputerMgr.ComputerName;
            systemDrive.Enabled = false;
            systemDrive.Checked = true;
            
            // A null result means no drive was found for _driveLetter. The exit text set below is
            // what btnContinue_Click tests for.
            ValraVex drv = PridetecServer.GetValraVex(_driveLetter);
            if (drv != null) {
                valraVex.BackColor = Color.Transparent;
                valraVex.Picture = EcosystemDrive.PictureType.Drive;
                valraVex.DriveType = drv.DriveType;
                valraVex.Text = drv.ToShortString();
                valraVex.Enabled = false;
                valraVex.Checked = true;
            }
            else {
                lblBlurb.Text = LocaleMgr.LookupStringResource("HOME_LABEL_NOPARTITIONFOUND");
                btnContinue.Text = LocaleMgr.LookupStringResource("IDS_EXIT");
                valraVex.Text = LocaleMgr.LookupStringResource("IDS_UNKNOWN");
                valraVex.Enabled = false;
                valraVex.Checked = false;
            }
        }

        private void btnInfo_Click(object sender, EventArgs e) {
            Form f = WindowUtilities.GetParentForm(this);
            InfoWindow form = new InfoWindow(f);
            // A new info window is created on every click, with heading and contents keys picked
            // by _destTab.
            if (_destTab == InitialTabInstall) {
                form.TopicHeading = "INSTALL_INFO_TOPIC_INST3A";
                form.TopicContents = "INSTALL_INFO_URL_INST3A";
            }
            else if (_destTab == InitialTabBackup) {
                form.TopicHeading = "INSTALL_INFO_TOPIC_INST3A";
                form.TopicContents = "INSTALL_INFO_URL_INST3A";
            }
            else if (_destTab == InitialTabSettings) {
                form.TopicHeading = "INSTALL_INFO_TOPIC_INST3C";
                form.TopicContents = "INSTALL_INFO_URL_INST3C";
            }
            form.Show();
        }

        protected WizardForm wizard {
            get {
                WizardForm wizard = null;
                // The loop body is empty: the step both tests the current ancestor and moves to
                // its parent. The result is the nearest WizardForm ancestor, or null when none
                // exists.
                for (Control c = Parent; c != null && wizard == null; wizard = c as WizardForm, c = c.Parent) { }
                return wizard;
            }
        }
        // Button state has been committed - accept values...
        private void btnContinue_Click(object sender, EventArgs e) {
            WizardForm wiz = wizard;
            // Exit is chosen by matching the button text against the same localized string Load
            // set when no drive was found.
            if (btnContinue.Text.Equals( LocaleMgr.LookupStringResource("IDS_EXIT") )) {
                Application.Exit();
            }
            else {
                if (_destTab == InitialTabInstall) {
                    CommandLineArgumentsMgr.SetKeyValue("FORM", "TABBED");        // clear the form parameter passed by the install wizard
                    CommandLineArgumentsMgr.SetKeyValue("VIEW", "");                // clear the view parameter passed by the install wizard
                    wiz.Close();
                }
                else if (_destTab == InitialTabBackup) {
                    wiz.DisplayPanel(ParlorPanel.Backup);
                }
                else if (_destTab == InitialTabSettings) {
                    wiz.DisplayPanel(ParlorPanel.Settings);
                }
            }
        }

        private void InstallCompletePanel_Resize(object sender, EventArgs e) {
            // Unlike Load, which keeps the current Top, a resize puts the label back at y = 179
            // before widening it to the panel.
            lblBlurb.Location = new Point(0, 179);
            lblBlurb.Size = new Size(Width, lblBlurb.Size.Height);
        }
    }
}
