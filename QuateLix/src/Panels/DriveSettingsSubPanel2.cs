/*
 * A settings sub-panel where the user sets a password and hint on the inherited _selectedDrive.
 * The constructor builds the controls and replaces their designer text with localized strings.
 * Each time the panel becomes visible it reads the drive's device configuration, clears the fields
 * and, based on its DisableCDROM flag, enables or greys out the whole form. Save stays disabled
 * until the acknowledgement box is ticked. A save runs local checks, then the drive's own check,
 * then writes the password and hint and hands control back to the enclosing DriveSettingsPanel1.
 * Paint reads _vcdDisabled to draw a separator rule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuateLix.Controls;
using QuateLix.Pridetec;
using QuateLix.Utilities;
using Tanagra.DataClad;

namespace QuateLix.Panels
{
    public class DriveSettingsSubPanel2 : BaseSubPanel
    {
        #region Constants
        /// <summary>
        /// Minimum password length constant.
        /// </summary>
        protected const uint _minimumPasswordLength = 1;
        #endregion

        #region Members
        /// <summary>
        /// Container for the panel's components.
        /// </summary>
        private IContainer components;

        #region UI fields
        private QuateLix.Controls.SmallTextLabel lblWarningBlurb;    
        private QuateLix.Controls.SmallTextLabel lblPasswordHint;
        private QuateLix.Controls.EntryField txtPasswordHint;
        private QuateLix.Controls.SmallTextLabel lblVerifyPassword;
        private QuateLix.Controls.SmallTextLabel lblChoosePassword;
        private QuateLix.Controls.SecondaryButton btnSave;
        private QuateLix.Controls.BodyTextLabel lblBlurb;
        /// <summary>
        /// The confirmation entry. It is compared with txtPassword1 on save, and both are capped at
        /// 25 characters in InitializeComponent.
        /// </summary>
        private QuateLix.Controls.PasswordField txtPassword2;
        private QuateLix.Controls.PasswordField txtPassword1;
        private QuateLix.Controls.HeaderLabel lblTitle;
        private QuateLix.Controls.ThemedCheckBox chkIUnderstand;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Hidden each time the panel is shown and made visible only when a save finds the two
        /// passwords differ.
        /// </summary>
        private QuateLix.Controls.SmallTextLabel lblVerifyPasswordError;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private BodyTextLabel lblVCSBlurb;

        /// <summary>
        /// Copied from the drive's DisableCDROM flag on every show. It drives the enable/disable
        /// pass in the visibility handler and the separator drawn in Paint. It is false until the
        /// panel is first shown.
        /// </summary>
        private bool _vcdDisabled;

        #endregion
        #endregion

        #region Constructor and Destructor
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Places every control in one top-down flow panel, and the order of the Add calls sets
        /// their vertical order. It also wires the checkbox, Save, Load, VisibleChanged and Paint
        /// handlers. Layout is suspended while properties are set and resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblWarningBlurb = new QuateLix.Controls.SmallTextLabel();
            this.lblPasswordHint = new QuateLix.Controls.SmallTextLabel();
            this.txtPasswordHint = new QuateLix.Controls.EntryField();
            this.lblVerifyPassword = new QuateLix.Controls.SmallTextLabel();
            this.lblChoosePassword = new QuateLix.Controls.SmallTextLabel();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.txtPassword2 = new QuateLix.Controls.PasswordField();
            this.txtPassword1 = new QuateLix.Controls.PasswordField();
            this.lblTitle = new QuateLix.Controls.HeaderLabel();
            this.chkIUnderstand = new QuateLix.Controls.ThemedCheckBox();
            this.btnSave = new QuateLix.Controls.SecondaryButton();
            this.lblVerifyPasswordError = new QuateLix.Controls.SmallTextLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblVCSBlurb = new QuateLix.Controls.BodyTextLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWarningBlurb
            // 
            this.lblWarningBlurb.AutoSize = true;
            this.lblWarningBlurb.Location = new System.Drawing.Point(1, 350);
            this.lblWarningBlurb.Margin = new System.Windows.Forms.Padding(1, 4, 4, 4);
            this.lblWarningBlurb.MaximumSize = new System.Drawing.Size(206, 0);
            this.lblWarningBlurb.Name = "lblWarningBlurb";
            this.lblWarningBlurb.ShowDimFont = false;
            this.lblWarningBlurb.Size = new System.Drawing.Size(206, 39);
            this.lblWarningBlurb.TabIndex = 9;
            this.lblWarningBlurb.Text = "Zentrix cannot retrieve your password. If you forget your password, you will permanent" +
        "ly lose access to your data.";
            // 
            // lblPasswordHint
            // 
            this.lblPasswordHint.AutoSize = true;
            this.lblPasswordHint.Location = new System.Drawing.Point(0, 263);
            this.lblPasswordHint.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblPasswordHint.Name = "lblPasswordHint";
            this.lblPasswordHint.ShowDimFont = false;
            this.lblPasswordHint.Size = new System.Drawing.Size(72, 13);
            this.lblPasswordHint.TabIndex = 6;
            this.lblPasswordHint.Text = "Password Hint";
            // 
            // txtPasswordHint
            // 
            this.txtPasswordHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPasswordHint.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPasswordHint.Location = new System.Drawing.Point(4, 278);
            this.txtPasswordHint.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtPasswordHint.MaximumSize = new System.Drawing.Size(203, 0);
            this.txtPasswordHint.MaxLength = 100;
            this.txtPasswordHint.Name = "txtPasswordHint";
            this.txtPasswordHint.Size = new System.Drawing.Size(203, 24);
            this.txtPasswordHint.TabIndex = 7;
            this.txtPasswordHint.WordWrap = false;
            // 
            // lblVerifyPassword
            // 
            this.lblVerifyPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblVerifyPassword.AutoSize = true;
            this.lblVerifyPassword.Location = new System.Drawing.Point(1, 5);
            this.lblVerifyPassword.Margin = new System.Windows.Forms.Padding(1, 5, 3, 0);
            this.lblVerifyPassword.Name = "lblVerifyPassword";
            this.lblVerifyPassword.ShowDimFont = false;
            this.lblVerifyPassword.Size = new System.Drawing.Size(79, 13);
            this.lblVerifyPassword.TabIndex = 4;
            this.lblVerifyPassword.Text = "Verify password";
            // 
            // lblChoosePassword
            // 
            this.lblChoosePassword.AutoSize = true;
            this.lblChoosePassword.Location = new System.Drawing.Point(0, 162);
            this.lblChoosePassword.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblChoosePassword.Name = "lblChoosePassword";
            this.lblChoosePassword.ShowDimFont = false;
            this.lblChoosePassword.Size = new System.Drawing.Size(96, 13);
            this.lblChoosePassword.TabIndex = 2;
            this.lblChoosePassword.Text = "Choose a password";
            // 
            // lblBlurb
            // 
            this.lblBlurb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(1, 107);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(1, 0, 4, 5);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(206, 0);
            this.lblBlurb.Name = "lblBlurb";
            this.lblBlurb.Size = new System.Drawing.Size(206, 45);
            this.lblBlurb.TabIndex = 1;
            this.lblBlurb.Text = "QuateLix secures your drive to prevent others from accessing the files on you" +
        "r drive.";
            // 
            // txtPassword2
            // 
            this.txtPassword2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword2.Location = new System.Drawing.Point(4, 229);
            this.txtPassword2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtPassword2.MaximumSize = new System.Drawing.Size(203, 0);
            this.txtPassword2.MaxLength = 25;
            this.txtPassword2.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtPassword2.Name = "txtPassword2";
            this.txtPassword2.Size = new System.Drawing.Size(203, 24);
            this.txtPassword2.TabIndex = 5;
            this.txtPassword2.WordWrap = false;
            // 
            // txtPassword1
            // 
            this.txtPassword1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword1.Location = new System.Drawing.Point(4, 177);
            this.txtPassword1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtPassword1.MaximumSize = new System.Drawing.Size(203, 0);
            this.txtPassword1.MaxLength = 25;
            this.txtPassword1.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtPassword1.Name = "txtPassword1";
            this.txtPassword1.Size = new System.Drawing.Size(203, 24);
            this.txtPassword1.TabIndex = 3;
            this.txtPassword1.WordWrap = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0, 0, 4, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(195, 16);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Set security for your drive.";
            // 
            // chkIUnderstand
            // 
            this.chkIUnderstand.AutoSize = true;
            this.chkIUnderstand.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIUnderstand.Location = new System.Drawing.Point(4, 399);
            this.chkIUnderstand.Margin = new System.Windows.Forms.Padding(4, 6, 4, 4);
            this.chkIUnderstand.MaximumSize = new System.Drawing.Size(216, 0);
            this.chkIUnderstand.Name = "chkIUnderstand";
            this.chkIUnderstand.Size = new System.Drawing.Size(91, 16);
            this.chkIUnderstand.TabIndex = 10;
            this.chkIUnderstand.Text = "I Understand";
            this.chkIUnderstand.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkIUnderstand.UseVisualStyleBackColor = false;
            this.chkIUnderstand.CheckedChanged += new System.EventHandler(this.OnCheckIUnderstand);
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.Location = new System.Drawing.Point(212, 5);
            this.btnSave.Margin = new System.Windows.Forms.Padding(1, 5, 0, 0);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(31, 32);
            this.btnSave.TabIndex = 11;
            this.btnSave.Text = "Save Security Settings";
            this.btnSave.Click += new System.EventHandler(this.OnSaveButtonClick);
            // 
            // lblVerifyPasswordError
            // 
            this.lblVerifyPasswordError.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblVerifyPasswordError.AutoSize = true;
            this.lblVerifyPasswordError.Location = new System.Drawing.Point(83, 5);
            this.lblVerifyPasswordError.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lblVerifyPasswordError.Name = "lblVerifyPasswordError";
            this.lblVerifyPasswordError.ShowDimFont = false;
            this.lblVerifyPasswordError.Size = new System.Drawing.Size(170, 13);
            this.lblVerifyPasswordError.TabIndex = 3;
            this.lblVerifyPasswordError.Text = "{  Super long password mismatch  }";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblTitle);
            this.flowLayoutPanel1.Controls.Add(this.lblVCSBlurb);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Controls.Add(this.lblChoosePassword);
            this.flowLayoutPanel1.Controls.Add(this.txtPassword1);
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel1.Controls.Add(this.txtPassword2);
            this.flowLayoutPanel1.Controls.Add(this.lblPasswordHint);
            this.flowLayoutPanel1.Controls.Add(this.txtPasswordHint);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel3);
            this.flowLayoutPanel1.Controls.Add(this.lblWarningBlurb);
            this.flowLayoutPanel1.Controls.Add(this.chkIUnderstand);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(213, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(213, 419);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // lblVCSBlurb
            // 
            this.lblVCSBlurb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVCSBlurb.AutoSize = true;
            this.lblVCSBlurb.Location = new System.Drawing.Point(1, 32);
            this.lblVCSBlurb.Margin = new System.Windows.Forms.Padding(1, 0, 4, 30);
            this.lblVCSBlurb.MaximumSize = new System.Drawing.Size(250, 0);
            this.lblVCSBlurb.Name = "lblBlurb";
            this.lblVCSBlurb.Size = new System.Drawing.Size(206, 45);
            this.lblVCSBlurb.TabIndex = 15;
            this.lblVCSBlurb.Text = "Drive security cannot be set when your VCD is disabled. To reset drive security p" +
                "lease enable your VCD.";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblVerifyPasswordError, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblVerifyPassword, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 208);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(206, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(206, 18);
            this.tableLayoutPanel1.TabIndex = 14;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel3.Controls.Add(this.lblWarning);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(4, 317);
            this.flowLayoutPanel3.Margin = new System.Windows.Forms.Padding(4, 10, 4, 4);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(200, 25);
            this.flowLayoutPanel3.TabIndex = 13;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.warning;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(28, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(39)))), ((int)(((byte)(45)))));
            this.lblWarning.Location = new System.Drawing.Point(34, 4);
            this.lblWarning.Margin = new System.Windows.Forms.Padding(6, 4, 3, 0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(66, 18);
            this.lblWarning.TabIndex = 1;
            this.lblWarning.Text = "Warning";
            // 
            // DriveSettingsSubPanel2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DriveSettingsSubPanel2";
            this.Size = new System.Drawing.Size(213, 500);
            this.Load += new System.EventHandler(this.DriveSettingsSubPanel2_Load_1);
            this.VisibleChanged += new System.EventHandler(this.DriveSettingsSubPanel2_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DriveSettingsSubPanel2_Paint);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        
        #region Public methods and accessors
        /// <summary>
        /// Constructor
        /// </summary>
        public DriveSettingsSubPanel2()
            : base("SETTINGS_INFO_URL_FP_SETS4B2",
                   "SETTINGS_INFO_TOPIC_FP_SETS4B2",
                   "SETTINGS_INFO_URL_SETS1B",
                   "SETTINGS_INFO_TOPIC_SETS1B")
        {
            // This must run first, because every lookup below writes into controls that
            // InitializeComponent creates.
            InitializeComponent();

            _vcdDisabled = false;

            // Centralized Lookup
            lblTitle.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETSECURITY");
            lblBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_CREATEASECUREDRIVE");
            lblChoosePassword.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_CHOOSEPASSWORD");
            lblPasswordHint.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_PASSWORDHINT");
            lblVerifyPassword.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_VERIFYPASSWORD");
            lblVerifyPasswordError.Text = LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDMISMATCH");
            lblWarning.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_WARNING");
            lblWarningBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_CANNOTRETRIEVEPASSWORD");
            chkIUnderstand.Text =LocaleMgr.LookupStringResource("SETTINGS_CHECKBOX_IUNDERSTAND");
            btnSave.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_SAVESECURITY");

            // Font Modifications
            lblWarning.Font = FontMgr.RetrieveFont("Header-Standard");

            // Control size modifications
            lblVerifyPasswordError.MaximumSize = new Size(tableLayoutPanel1.Width - lblVerifyPassword.Width, 0);
            // The maximum width set just above is the table's width minus the verify label's
            // width. With the designer sizes that is 206 − 79 = 127 pixels, so a long mismatch
            // message wraps in the second column.
            lblVCSBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETSECURITYDISABLED");
        }

        /// <summary>
        /// Drive settings object accessor.
        /// </summary>
        private DriveSettingsPanel1 DriveSettings
        {
            // Walks up from the immediate parent and returns the first ancestor that is a
            // DriveSettingsPanel1, or null when the chain reaches the top without one.
            get
            {
                DriveSettingsPanel1 driveSettingsPanel = null;

                Control c = this.Parent;

                while (c != null)
                {
                    driveSettingsPanel = c as DriveSettingsPanel1;
                    c = c.Parent;

                    // The loop stops on the first match, so the nearest such ancestor wins.
                    if (driveSettingsPanel != null)
                        break;
                }

                return driveSettingsPanel;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Self explanatory.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void OnSaveButtonClick(object sender, EventArgs e)
        {
            string pwd1 = txtPassword1.Text;
            string pwd2 = txtPassword2.Text;
            string pwdHint = txtPasswordHint.Text;

            // With the minimum at 1, this check rejects only an empty password, for example ""
            // with length 0.
            if (pwd1.Length < _minimumPasswordLength)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("GENERIC_ERROR_PASSWORDINVALID"), true);
                return;
            }
            else if (!pwd1.Equals(pwd2))
            {
                // string.Equals(string) is an ordinal, case-sensitive comparison, so "abc" and
                // "ABC" count as a mismatch.
                lblVerifyPasswordError.Visible = true;
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDSDONOTMATCH"), true);
                return;
            }

            // When no drive is selected, the click has no effect and no status message is sent.
            if (_selectedDrive != null)
            {
                // The drive's own rule runs only after the local length and match checks have
                // passed.
                if (!_selectedDrive.IsValidPassword(pwd1))
                {
                    SendPanelStatus(LocaleMgr.LookupStringResource("GENERIC_ERROR_PASSWORDINVALID"), true);
                    return;
                }

                _selectedDrive.SetPassword(null, pwd1);
                // The hint is written after the password and may be empty. Its entry field limits
                // it to 100 characters.
                _selectedDrive.SetPasswordHint(pwdHint);

                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_PASSWORDSET"), false);

                // In wizard mode a successful save moves on to the registration panel. Otherwise
                // the parent panel is asked to refresh its sub-panel.
                if (_isWizardMode)
                {
                    DriveSettings.DisplayRegistrationPanel(true);
                }
                else
                {
                    DriveSettings.UpdateSubPanel();
                }
            }
        }

        /// <summary>
        /// Self explanatory
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void OnCheckIUnderstand(object sender, EventArgs e)
        {
            // Keeps Save in step with the acknowledgement box on every check or uncheck.
            btnSave.Enabled = chkIUnderstand.Checked;
        }

        /// <summary>
        /// Self explanatory.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void DriveSettingsSubPanel2_VisibleChanged(object sender, EventArgs e)
        {
            // Only the transition to visible does work. Hiding leaves the fields as they are, and
            // they are cleared on the next show.
            if (this.Visible)
            {
                // The configuration is queried afresh on every show, so a change made elsewhere
                // takes effect the next time the panel appears.
                DeviceConfigurationPageXferResp dCPXferResp = _selectedDrive.GetDeviceConfiguration();
                _vcdDisabled = dCPXferResp.DisableCDROM;
                

                lblVerifyPasswordError.Visible = false;
                /**
                 * Clear text fields.
                 */
                txtPassword1.Text = String.Empty;
                txtPassword2.Text = String.Empty;
                txtPasswordHint.Text = String.Empty;
                // Unchecking here fires OnCheckIUnderstand, which disables Save. The assignment a
                // few lines below keeps Save disabled until the box is ticked.
                chkIUnderstand.Checked = false;

                // The disabled-state notice is shown only when _vcdDisabled is true, and every
                // input and label below is greyed out in the same case.
                lblVCSBlurb.Visible = _vcdDisabled;
                lblBlurb.Enabled = !_vcdDisabled;
                lblChoosePassword.Enabled = !_vcdDisabled;
                txtPassword1.Enabled = !_vcdDisabled;
                lblVerifyPassword.Enabled = !_vcdDisabled;
                txtPassword2.Enabled = !_vcdDisabled;
                lblPasswordHint.Enabled = !_vcdDisabled;
                txtPasswordHint.Enabled = !_vcdDisabled;
                pictureBox1.Enabled = !_vcdDisabled;
                lblWarning.Enabled = !_vcdDisabled;
                lblWarningBlurb.Enabled = !_vcdDisabled;
                chkIUnderstand.Enabled = !_vcdDisabled;
                btnSave.Enabled = !_vcdDisabled && chkIUnderstand.Checked;
                                
                // The status text depends on whether the panel is running inside the wizard.
                string msg = IsWizardMode ? LocaleMgr.LookupStringResource("SETTINGS_LABEL_SECUREYOURDRIVE") :
                LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SETSECURITY");
                SendPanelStatus(msg, false);
            }
            
        }
        #endregion

        /// <summary>
        /// Save starts disabled with the box unticked, and the mismatch label takes the shared
        /// warning colour.
        /// </summary>
        private void DriveSettingsSubPanel2_Load_1(object sender, EventArgs e)
        {
            btnSave.Enabled = false;
            chkIUnderstand.Checked = false;
            lblVerifyPasswordError.ForeColor = Colors.WarningColor;
        }

        private void lblVCSBlurb_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Draws two 284-pixel horizontal lines only while _vcdDisabled is true. They start at
        /// btnSave's X and sit 14 pixels below lblVCSBlurb's bottom edge. With the designer layout,
        /// Bottom = 32 + 45 = 77, so the lines fall at y 91 and 92.
        /// </summary>
        private void DriveSettingsSubPanel2_Paint(object sender, PaintEventArgs e)
        {
            if (_vcdDisabled)
            {
                Graphics g = e.Graphics;
                Pen top = new Pen(Color.FromArgb(180, 181, 182));
                int leftX = btnSave.Location.X;
                int topY = lblVCSBlurb.Bottom + 14;
                g.DrawLine(top, leftX, topY, leftX + 284, topY);
                
                // The second line sits one pixel lower in a darker grey, so the pair reads as a
                // bevelled rule.
                topY++;
                Pen bottom = new Pen(Color.FromArgb(146, 146, 147));
                g.DrawLine(bottom, leftX, topY, leftX + 284, topY);
                
                bottom.Dispose();
            }
        }

    }
}
