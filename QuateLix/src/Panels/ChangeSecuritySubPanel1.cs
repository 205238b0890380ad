/*
 * Lets the user of a secured drive remove its password or change it, after typing the current
 * password. Typing that password enables the two radio buttons, and checking one of them enables
 * the Update button and, for a password change, the new-password fields. Clicking Update calls the
 * selected drive, reports the outcome through SendPanelStatus, and opens the erase-drive dialog
 * when the drive reports too many unlock attempts. A disclosure triangle shows or hides the stored
 * hint, with the picture box's Tag tracking its state. Each show or hide of the panel clears every
 * field and disables the new-password fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// Summary description for ChangeSecuritySubPanel.
    /// </summary>
    public class ChangeSecuritySubPanel1 : BaseSubPanel
    {
        #region [Members and Fields]
        /// <summary> Used to hide the password hint. This constant is bound to the tag property for the picturebox </summary>
        const int HidePasswordHint = 0;

        /// <summary> Used to show the password hint. This constant is bound to the tag property for the picturebox </summary>
        const int ShowPasswordHint = 1;

        /// <summary>  component designer for managed resources</summary>
        private IContainer components = null;

        /// <summary> Header Label</summary>
        private HeaderLabel lblChangeSecurity;

        /// <summary> Body message about using this sub panel</summary>
        private BodyTextLabel lblBlurb1;

        /// <summary> Label beside the password field</summary>
        private SmallTextLabel lblPassword;

        /// <summary> Entry field for the current password to the drive</summary>
        private PasswordField txtPassword;

        /// <summary> Picture showing if the password hint is expanded or not</summary>
        private PictureBox pictureBox1;

        /// <summary> Hint used to help recall the users password </summary>
        private SmallTextLabel lblPasswordHint;

        /// <summary> Password used to show he password hint </summary>
        private StandardTextLabel lblCurrentHint;
        
        /// <summary> Bool whether the remove password option is selected</summary>
        private ThemedRadioButton btnRemoveSecurity;

        /// <summary> Bool whether the change password option is selected</summary>
        private ThemedRadioButton btnChangePassword;
        
        /// <summary> Ctrl for displaying "New password"</summary>
        private SmallTextLabel lblNewPassword;

        /// <summary> Ctrl for the new password entry field</summary>
        private PasswordField txtNewPassword;

        /// <summary> Ctrl for verifying the new password entry field </summary>
        private PasswordField txtVerifyPassword;
        
        /// <summary> Ctrl for displaying "Verify new password" </summary>
        private SmallTextLabel lblVerifyNewPassword;
        
        /// <summary> Ctrl used the enter a new password hint </summary>
        private EntryField txtPasswordHint;

        /// <summary> Ctrl for displaying "New password hint" </summary>
        private SmallTextLabel lblNewPasswordHint;

        /// <summary> Ctrl for updating the security settings </summary>
        private SecondaryButton btnUpdateSecurity;

        /// <summary>
        /// Top-down container for every visible row of the panel; its Paint handler draws the
        /// separator line under the hint area.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Holds the disclosure triangle and both hint labels; its Bottom edge positions the
        /// separator line drawn in flowLayoutPanel1_Paint.
        /// </summary>
        private Panel panel1;
        private FlowLayoutPanel flowLayoutPanel2;
        /// <summary>
        /// Shown beside the current-password label when a drive call fails or a required field is
        /// empty, and hidden again by ClearPasswordFields.
        /// </summary>
        private SmallTextLabel lblPasswordError;
        private FlowLayoutPanel flowLayoutPanel3;
        private SmallTextLabel lblNewPasswordError;
        private FlowLayoutPanel flowLayoutPanel4;
        /// <summary>
        /// Shown beside the verify label only when the new and verify entries differ on Update.
        /// </summary>
        private SmallTextLabel lblVerifyNewError;
        #endregion
                
        #region [Constructors/Destructors]

        /// <summary>
        /// The four resource keys are passed unchanged to BaseSubPanel; this class does not read
        /// them again.
        /// </summary>
        public ChangeSecuritySubPanel1()
            :base(
                "SETTINGS_INFO_URL_FP_SETS4B3",
                "SETTINGS_INFO_TOPIC_FP_SETS4B3",
                "SETTINGS_INFO_URL_SETS2B",
                "SETTINGS_INFO_TOPIC_SETS2B")
        {
            // Must run before the lookups below, because it creates the labels and buttons they
            // assign to; until then those fields are null.
            InitializeComponent();

            //
            // Load string resources
            //

            lblChangeSecurity.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_DRIVESECURED");
            lblBlurb1.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_IFYOUWANTTOCHANGE");
            lblPassword.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_CURRENTPASSWORD");

            lblPasswordError.Text = LocaleMgr.LookupStringResource("GENERIC_ERROR_PASSWORDINVALID");
            // Error labels get the warning colour here, and OnLoad sets it again together with
            // hiding them.
            lblPasswordError.ForeColor = Colors.WarningColor;

            lblPasswordHint.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_PASSWORDHINT");
            lblNewPassword.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_NEWPASSWORD");

            lblNewPasswordError.Text = LocaleMgr.LookupStringResource("GENERIC_ERROR_PASSWORDINVALID");
            lblNewPasswordError.ForeColor = Colors.WarningColor;
            
            lblVerifyNewPassword.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_VERIFYPASSWORD");
            lblVerifyNewError.Text = LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDMISMATCH");
            lblVerifyNewError.ForeColor = Colors.WarningColor;

            lblNewPasswordHint.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_NEWPASSWORDHINT");

            btnRemoveSecurity.Text = LocaleMgr.LookupStringResource("SETTINGS_RADIOBUTTON_REMOVESECURITY");
            btnChangePassword.Text = LocaleMgr.LookupStringResource("SETTINGS_RADIOBUTTON_CHANGEPASSWORD");
            btnUpdateSecurity.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_UPDATESECURITY");

            //
            //  Password mismatch error label is not visible until there is a problem
            //
            lblNewPasswordError.Visible = false;

        }

        #endregion

        #region [Event Handlers]

        /// <summary>
        /// Toggles the hint by reading the Tag: ShowPasswordHint hides the label and points the
        /// triangle right, and any other value fetches the hint, shows it and points the triangle
        /// down. Two clicks after OnLoad go Hide to Show to Hide.
        /// </summary>
        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
            // The unboxing cast needs Tag to hold an int; the designer does not set it, so OnLoad
            // puts HidePasswordHint there first.
            int tag = (int)pictureBox1.Tag;
            if(tag == ShowPasswordHint)
            {
                // hide the password hint
                lblCurrentHint.Visible = false;
                pictureBox1.Image = global::QuateLix.Properties.Resources.DisclosureTriangle_right_11;
                pictureBox1.Tag = HidePasswordHint;
            }
            else
            {
                // show the password hint
                string viewString = _selectedDrive.GetPasswordHint();
                // A null, empty or localized "no saved hint" value is drawn in dim italic so it
                // reads as a placeholder rather than a real hint.
                if(viewString == null || viewString == string.Empty ||
                    viewString.Equals(LocaleMgr.LookupStringResource("GENERIC_LABEL_NOSAVEDHINT")))
                {
                    // the following will produce the sys default font - italic
                    Font fontItalic = new Font(lblCurrentHint.Font, FontStyle.Italic);
                    // The italic font stays on the label afterwards; the else branch only clears
                    // the dim flag.
                    lblCurrentHint.Font = fontItalic;
                    lblCurrentHint.ShowDimFont = true;
                }
                else
                {
                    lblCurrentHint.ShowDimFont = false;
                }
                lblCurrentHint.Visible = true;
                lblCurrentHint.Text = viewString;
                pictureBox1.Image = global::QuateLix.Properties.Resources.DisclosureTriangle_down_11;
                pictureBox1.Tag = ShowPasswordHint; 
            }  
        }

        #endregion

        #region [Virtual Methods]

        /// <summary>
        /// Puts the panel into its starting state on each load: errors and hint hidden, triangle
        /// collapsed, and every action control disabled until a current password is typed.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);

            lblPasswordError.Visible = false;
            lblPasswordError.ForeColor = Colors.WarningColor;

            lblVerifyNewError.Visible = false;
            lblVerifyNewError.ForeColor = Colors.WarningColor;

            pictureBox1.Tag = HidePasswordHint;
            pictureBox1.Image = global::QuateLix.Properties.Resources.DisclosureTriangle_right_11;

            lblCurrentHint.Visible = false;

            btnUpdateSecurity.Enabled = false;
            btnChangePassword.Enabled = false;
            btnRemoveSecurity.Enabled = false;
            EnableChangePasswordCtrls(false);
        }

        #endregion

        #region [Defaults]

        /// <summary>
        /// Checking Remove disables the new-password fields, and Update is enabled only while this
        /// button is checked and a current password exists. When the button is unchecked, the
        /// result is false and Update is disabled.
        /// </summary>
        private void chkRemoveSecurity_CheckedChanged(object sender, System.EventArgs e)
        {
            bool bChecked = btnRemoveSecurity.Checked;

            if(bChecked)
            {
                EnableChangePasswordCtrls(false);
            }

            btnUpdateSecurity.Enabled = (bChecked && txtPassword.Text.Length > 0);
        }

        #endregion

        #region [Overrides]

        /// <summary>
        /// Mirror of the Remove handler. Checking Change enables the new-password fields, and
        /// Update follows the same checked-and-nonempty rule.
        /// </summary>
        private void btnChangePassword_CheckedChanged(object sender, System.EventArgs e)
        {
            bool bChecked = btnChangePassword.Checked;

            if(bChecked)
            {
                EnableChangePasswordCtrls(true);
            }

            btnUpdateSecurity.Enabled = (bChecked && txtPassword.Text.Length > 0);
        }

        #endregion

        #region [Private methods]

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor that is a DriveSettingsPanel1,
        /// or null if none exists. For Parent → X → DriveSettingsPanel1 it takes three steps and
        /// stops there.
        /// </summary>
        private DriveSettingsPanel1 DriveSettings
        {
            get 
            {
                DriveSettingsPanel1 drvSettings = null;
                Control ctrlTemp = Parent;
                do
                {
                    if(ctrlTemp != null)
                    {
                        drvSettings = ctrlTemp as DriveSettingsPanel1;
                        ctrlTemp = ctrlTemp.Parent;
                    }		
                
                } while(ctrlTemp != null && drvSettings == null);

                return drvSettings;
            } 
        }

        /// <summary>
        /// Branches on the selected radio button. Remove needs only the current password, while
        /// Change needs the current and new passwords to be nonempty and the new one to equal its
        /// verify copy before the drive is called.
        /// </summary>
        private void btnUpdateSecurity_Click(object sender, System.EventArgs e)
        {
            if (btnRemoveSecurity.Checked)
            {
                // remove the password from the drive
                if(txtPassword.Text.Length > 0)
                {
                    uint uiStatus = _selectedDrive.RemovePassword(txtPassword.Text);

                    // A status of zero is taken as success, and any other value is treated as a
                    // rejected password.
                    if (uiStatus == 0)
                    {
                        // Password removed.
                        // Let them know that their drive is now unsecured
                        SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_PASSWORDREMOVE"), false);

                        // In wizard mode the parent moves on to the registration panel; otherwise
                        // it refreshes its sub-panel to show the drive's new state.
                        if(_isWizardMode)
                        {
                            // If drive is not registered show register option,
                            // else let them continue
                            DriveSettings.DisplayRegistrationPanel(true);
                        }
                        else
                        {
                            // refresh the back up settings with the new state                           
                            DriveSettings.UpdateSubPanel();
                        }
                    }
                    else
                    {
                        lblPasswordError.Visible = true;
                        SendPanelStatus(LocaleMgr.LookupStringResource("UNLOCK_NOTIFICATION_PASSWORDINVALID"), true);

                        // If limited retries have been exceeded
                        if (_selectedDrive.IsUnlocksExceeded)
                        {
                            DisplayEraseDriveDlg();                            
                        }
                    }
                }
                else if (txtPassword.Text.Length == 0)
                {
                    lblPasswordError.Visible = true;
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDREQUIRED"), true);
                }                
            }
            else	// change password section
            {
                // An empty current or new password skips the drive call and shows the
                // current-password error label.
                if((txtNewPassword.Text.Length > 0) && (txtPassword.Text.Length > 0))
                {				
                    if (txtNewPassword.Text.Equals(txtVerifyPassword.Text))
                    {                       
                        // The MaxValue start is overwritten at once by the drive call, so only the
                        // returned status is tested.
                        uint uiStatus =  uint.MaxValue;
                        uiStatus = _selectedDrive.ChangePassword(txtPassword.Text, txtNewPassword.Text);

                        if (uiStatus == 0)
                        {
                            // save the hint on a successful reset
                            _selectedDrive.SetPasswordHint(txtPasswordHint.Text);

                            // notify user of success, then update panel                            
                            SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_PASSWORDCHANGED"), false);

                            // Keeps the visible hint label in step with the saved hint before the
                            // fields are cleared and the new-password inputs are disabled again.
                            lblCurrentHint.Text = txtPasswordHint.Text;
                            ClearPasswordFields();
                            EnableChangePasswordCtrls(false);
                        }
                        else
                        {
                            lblPasswordError.Visible = true;
                            SendPanelStatus(LocaleMgr.LookupStringResource("UNLOCK_NOTIFICATION_PASSWORDINVALID"), true);

                            // If limited retries have been exceeded
                            if (_selectedDrive.IsUnlocksExceeded)
                            {
                                DisplayEraseDriveDlg();                                
                            }
                        }
                    }
                    else
                    {
                        lblVerifyNewError.Visible = true;
                        SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDMISMATCH"), true);
                    }
                }
                else
                {
                    lblPasswordError.Visible = true;
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_PASSWORDSDONOTMATCH"), true);
                }
            }
        }

        /// <summary>
        /// Only the new, verify and hint inputs are toggled; the current-password field and the
        /// radio buttons are handled elsewhere.
        /// </summary>
        private void EnableChangePasswordCtrls(bool enable)
        {
            txtNewPassword.Enabled = enable;
            txtPasswordHint.Enabled = enable;
            txtVerifyPassword.Enabled = enable;
        }

        /// <summary>
        /// Fields are cleared on every visibility change, both showing and hiding, so no password
        /// text stays behind when the panel is left. Status text is sent only when the panel
        /// becomes visible.
        /// </summary>
        private void ChangeSecuritySubPanel1_VisibleChanged(object sender, EventArgs e)
        {
            ClearPasswordFields();
            EnableChangePasswordCtrls(false);
            
            if(this.Visible)
            {
                // Send panel status for wizard and non-wizard modes
                if(IsWizardMode)
                {
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_LABEL_SECUREYOURDRIVE"), false);
                }
                else
                {
                    SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_PASSWORDSET"), false);
                } 
            }            
        }

        /// <summary>
        /// Hides both error labels and empties all four text inputs. Clearing txtPassword also
        /// raises its TextChanged handler, which unchecks and disables the radio buttons.
        /// </summary>
        private void ClearPasswordFields()
        {
            lblPasswordError.Visible = false;
            lblVerifyNewError.Visible = false;

            // clear the password entry
            txtNewPassword.Text = string.Empty;
            txtPassword.Text = string.Empty;
            txtPasswordHint.Text = string.Empty;
            txtVerifyPassword.Text = string.Empty;

            txtPassword.Text = string.Empty;
        }

        /// <summary>
        /// Opens the erase dialog modally, owned by the form that contains this panel, and returns
        /// its DialogResult.
        /// </summary>
        private DialogResult DisplayEraseDriveDlg()
        {
            EraseDriveDlg eraseDriveDlg = new EraseDriveDlg(_selectedDrive);
            eraseDriveDlg.Owner = WindowUtilities.GetParentForm(this);
            return eraseDriveDlg.ShowDialog();            
        }
        #endregion

        /// <summary>
        /// Clearing the radio buttons when the text becomes empty raises their CheckedChanged
        /// handlers, and those handlers then disable Update because neither button is checked.
        /// </summary>
        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            // Don't enable the buttons if there is no password
            // Uncheck the active settings     
            bool enableButtons = (txtPassword.TextLength > 0);
            if(!enableButtons)
            {
                btnChangePassword.Checked = false;
                btnRemoveSecurity.Checked = false;
            }
            
            btnChangePassword.Enabled = enableButtons;
            btnRemoveSecurity.Enabled = enableButtons;
        }

        /// <summary>
        /// With the designer layout, panel1 spans y 120 to 172, so the line is drawn at y 178 from
        /// x 3 to x 173. The pen is disposed after each paint.
        /// </summary>
        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            // Top horizontal line to make it look like a list
            Graphics g = e.Graphics;
            Pen horzLinePen = new Pen(Colors.HorizontalLineColor);
            int y = panel1.Bottom + 6;
            g.DrawLine(horzLinePen, 3, y, 173, y);
            horzLinePen.Dispose();
        }


        ///<summary> 
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose; the base class then
            // releases the control itself.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );

        }

        #region Component Designer generated code
        /// <summary>
        /// Designer-built layout that also wires the TextChanged, CheckedChanged, Click, Paint and
        /// VisibleChanged handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblChangeSecurity = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb1 = new QuateLix.Controls.BodyTextLabel();
            this.lblPassword = new QuateLix.Controls.SmallTextLabel();
            this.txtPassword = new QuateLix.Controls.PasswordField();
            this.lblPasswordHint = new QuateLix.Controls.SmallTextLabel();
            this.lblCurrentHint = new QuateLix.Controls.StandardTextLabel();
            this.btnRemoveSecurity = new QuateLix.Controls.ThemedRadioButton();
            this.btnChangePassword = new QuateLix.Controls.ThemedRadioButton();
            this.lblNewPassword = new QuateLix.Controls.SmallTextLabel();
            this.txtNewPassword = new QuateLix.Controls.PasswordField();
            this.txtVerifyPassword = new QuateLix.Controls.PasswordField();
            this.lblVerifyNewPassword = new QuateLix.Controls.SmallTextLabel();
            this.txtPasswordHint = new QuateLix.Controls.EntryField();
            this.lblNewPasswordHint = new QuateLix.Controls.SmallTextLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnUpdateSecurity = new QuateLix.Controls.SecondaryButton();
            this.lblPasswordError = new QuateLix.Controls.SmallTextLabel();
            this.lblNewPasswordError = new QuateLix.Controls.SmallTextLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblVerifyNewError = new QuateLix.Controls.SmallTextLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblChangeSecurity
            // 
            this.lblChangeSecurity.AutoSize = true;
            this.lblChangeSecurity.Location = new System.Drawing.Point(0, 0);
            this.lblChangeSecurity.Margin = new System.Windows.Forms.Padding(0, 0, 4, 16);
            this.lblChangeSecurity.Name = "lblChangeSecurity";
            this.lblChangeSecurity.Size = new System.Drawing.Size(123, 16);
            this.lblChangeSecurity.TabIndex = 0;
            this.lblChangeSecurity.Text = "Change Security";
            // 
            // lblBlurb1
            // 
            this.lblBlurb1.AutoSize = true;
            this.lblBlurb1.Location = new System.Drawing.Point(0, 32);
            this.lblBlurb1.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.lblBlurb1.MaximumSize = new System.Drawing.Size(250, 0);
            this.lblBlurb1.Name = "lblBlurb1";
            this.lblBlurb1.Size = new System.Drawing.Size(230, 30);
            this.lblBlurb1.TabIndex = 1;
            this.lblBlurb1.Text = "To change your current security settings, please enter your password below.";
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(0, 0);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.ShowDimFont = false;
            this.lblPassword.Size = new System.Drawing.Size(50, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.Location = new System.Drawing.Point(0, 89);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
            this.txtPassword.MaxLength = 25;
            this.txtPassword.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(190, 24);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.WordWrap = false;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // lblPasswordHint
            // 
            this.lblPasswordHint.AutoSize = true;
            this.lblPasswordHint.Location = new System.Drawing.Point(23, 2);
            this.lblPasswordHint.Name = "lblPasswordHint";
            this.lblPasswordHint.ShowDimFont = false;
            this.lblPasswordHint.Size = new System.Drawing.Size(71, 13);
            this.lblPasswordHint.TabIndex = 5;
            this.lblPasswordHint.Text = "Password hint";
            // 
            // lblCurrentHint
            // 
            this.lblCurrentHint.AutoSize = true;
            this.lblCurrentHint.Location = new System.Drawing.Point(23, 26);
            this.lblCurrentHint.Name = "lblCurrentHint";
            this.lblCurrentHint.ShowDimFont = false;
            this.lblCurrentHint.Size = new System.Drawing.Size(97, 15);
            this.lblCurrentHint.TabIndex = 6;
            this.lblCurrentHint.Text = "My favorite Movie";
            this.lblCurrentHint.Visible = false;
            // 
            // btnRemoveSecurity
            // 
            this.btnRemoveSecurity.AutoSize = true;
            this.btnRemoveSecurity.Location = new System.Drawing.Point(0, 189);
            this.btnRemoveSecurity.Margin = new System.Windows.Forms.Padding(0, 14, 3, 8);
            this.btnRemoveSecurity.Name = "btnRemoveSecurity";
            this.btnRemoveSecurity.Size = new System.Drawing.Size(115, 15);
            this.btnRemoveSecurity.TabIndex = 8;
            this.btnRemoveSecurity.Text = "Remove Security";
            this.btnRemoveSecurity.UseVisualStyleBackColor = true;
            this.btnRemoveSecurity.CheckedChanged += new System.EventHandler(this.chkRemoveSecurity_CheckedChanged);
            // 
            // btnChangePassword
            // 
            this.btnChangePassword.AutoSize = true;
            this.btnChangePassword.Location = new System.Drawing.Point(0, 215);
            this.btnChangePassword.Margin = new System.Windows.Forms.Padding(0, 3, 3, 5);
            this.btnChangePassword.Name = "btnChangePassword";
            this.btnChangePassword.Size = new System.Drawing.Size(120, 15);
            this.btnChangePassword.TabIndex = 10;
            this.btnChangePassword.Text = "Change password";
            this.btnChangePassword.UseVisualStyleBackColor = true;
            this.btnChangePassword.CheckedChanged += new System.EventHandler(this.btnChangePassword_CheckedChanged);
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.AutoSize = true;
            this.lblNewPassword.Location = new System.Drawing.Point(0, 6);
            this.lblNewPassword.Margin = new System.Windows.Forms.Padding(0, 6, 4, 0);
            this.lblNewPassword.Name = "lblRemoveSecurity";
            this.lblNewPassword.ShowDimFont = false;
            this.lblNewPassword.Size = new System.Drawing.Size(72, 13);
            this.lblNewPassword.TabIndex = 11;
            this.lblNewPassword.Text = "New password";
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtNewPassword.Enabled = false;
            this.txtNewPassword.Location = new System.Drawing.Point(0, 258);
            this.txtNewPassword.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.txtNewPassword.MaxLength = 25;
            this.txtNewPassword.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.Size = new System.Drawing.Size(190, 24);
            this.txtNewPassword.TabIndex = 12;
            this.txtNewPassword.WordWrap = false;
            // 
            // txtVerifyPassword
            // 
            this.txtVerifyPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtVerifyPassword.Enabled = false;
            this.txtVerifyPassword.Location = new System.Drawing.Point(0, 305);
            this.txtVerifyPassword.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.txtVerifyPassword.MaxLength = 25;
            this.txtVerifyPassword.MinimumSize = new System.Drawing.Size(0, 24);
            this.txtVerifyPassword.Name = "txtVerifyPassword";
            this.txtVerifyPassword.Size = new System.Drawing.Size(190, 24);
            this.txtVerifyPassword.TabIndex = 14;
            this.txtVerifyPassword.WordWrap = false;
            // 
            // lblVerifyNewPassword
            // 
            this.lblVerifyNewPassword.AutoSize = true;
            this.lblVerifyNewPassword.Location = new System.Drawing.Point(0, 6);
            this.lblVerifyNewPassword.Margin = new System.Windows.Forms.Padding(0, 6, 4, 0);
            this.lblVerifyNewPassword.Name = "lblVerifyNewSecurity";
            this.lblVerifyNewPassword.ShowDimFont = false;
            this.lblVerifyNewPassword.Size = new System.Drawing.Size(101, 13);
            this.lblVerifyNewPassword.TabIndex = 13;
            this.lblVerifyNewPassword.Text = "Verify new password";
            // 
            // txtPasswordHint
            // 
            this.txtPasswordHint.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPasswordHint.Enabled = false;
            this.txtPasswordHint.Location = new System.Drawing.Point(0, 349);
            this.txtPasswordHint.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
            this.txtPasswordHint.MaxLength = 28;
            this.txtPasswordHint.Name = "txtPasswordHint";
            this.txtPasswordHint.Size = new System.Drawing.Size(190, 24);
            this.txtPasswordHint.TabIndex = 16;
            this.txtPasswordHint.WordWrap = false;
            // 
            // lblNewPasswordHint
            // 
            this.lblNewPasswordHint.AutoSize = true;
            this.lblNewPasswordHint.Location = new System.Drawing.Point(0, 334);
            this.lblNewPasswordHint.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblNewPasswordHint.Name = "lblNewPasswordHint";
            this.lblNewPasswordHint.ShowDimFont = false;
            this.lblNewPasswordHint.Size = new System.Drawing.Size(93, 13);
            this.lblNewPasswordHint.TabIndex = 15;
            this.lblNewPasswordHint.Text = "New password hint";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.DisclosureTriangle_right_11;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(12, 12);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // btnUpdateSecurity
            // 
            this.btnUpdateSecurity.AutoSize = true;
            this.btnUpdateSecurity.Location = new System.Drawing.Point(0, 385);
            this.btnUpdateSecurity.Margin = new System.Windows.Forms.Padding(0, 8, 0, 4);
            this.btnUpdateSecurity.Name = "btnUpdateSecurity";
            this.btnUpdateSecurity.Size = new System.Drawing.Size(181, 32);
            this.btnUpdateSecurity.TabIndex = 17;
            this.btnUpdateSecurity.Text = "Update Security Settings";
            this.btnUpdateSecurity.Click += new System.EventHandler(this.btnUpdateSecurity_Click);
            // 
            // lblPasswordError
            // 
            this.lblPasswordError.AutoSize = true;
            this.lblPasswordError.Location = new System.Drawing.Point(54, 0);
            this.lblPasswordError.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblPasswordError.Name = "lblPasswordError";
            this.lblPasswordError.ShowDimFont = false;
            this.lblPasswordError.Size = new System.Drawing.Size(91, 13);
            this.lblPasswordError.TabIndex = 3;
            this.lblPasswordError.Text = "(Invalid Password)";
            // 
            // lblNewPasswordError
            // 
            this.lblNewPasswordError.AutoSize = true;
            this.lblNewPasswordError.Location = new System.Drawing.Point(79, 6);
            this.lblNewPasswordError.Margin = new System.Windows.Forms.Padding(3, 6, 4, 2);
            this.lblNewPasswordError.Name = "lblNewPasswordError";
            this.lblNewPasswordError.ShowDimFont = false;
            this.lblNewPasswordError.Size = new System.Drawing.Size(91, 13);
            this.lblNewPasswordError.TabIndex = 12;
            this.lblNewPasswordError.Text = "{Invalid Password}";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblChangeSecurity);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb1);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
            this.flowLayoutPanel1.Controls.Add(this.txtPassword);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.btnRemoveSecurity);
            this.flowLayoutPanel1.Controls.Add(this.btnChangePassword);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel3);
            this.flowLayoutPanel1.Controls.Add(this.txtNewPassword);
            this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel4);
            this.flowLayoutPanel1.Controls.Add(this.txtVerifyPassword);
            this.flowLayoutPanel1.Controls.Add(this.lblNewPasswordHint);
            this.flowLayoutPanel1.Controls.Add(this.txtPasswordHint);
            this.flowLayoutPanel1.Controls.Add(this.btnUpdateSecurity);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(320, 550);
            this.flowLayoutPanel1.TabIndex = 18;
            this.flowLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.flowLayoutPanel1_Paint);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.lblPassword);
            this.flowLayoutPanel2.Controls.Add(this.lblPasswordError);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 73);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(230, 13);
            this.flowLayoutPanel2.TabIndex = 18;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.lblPasswordHint);
            this.panel1.Controls.Add(this.lblCurrentHint);
            this.panel1.Location = new System.Drawing.Point(0, 120);
            this.panel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(230, 52);
            this.panel1.TabIndex = 4;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.lblNewPassword);
            this.flowLayoutPanel3.Controls.Add(this.lblNewPasswordError);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(0, 235);
            this.flowLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(218, 23);
            this.flowLayoutPanel3.TabIndex = 19;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.Controls.Add(this.lblVerifyNewPassword);
            this.flowLayoutPanel4.Controls.Add(this.lblVerifyNewError);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(0, 282);
            this.flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel4.MaximumSize = new System.Drawing.Size(300, 0);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(300, 23);
            this.flowLayoutPanel4.TabIndex = 20;
            // 
            // lblVerifyNewError
            // 
            this.lblVerifyNewError.AutoSize = true;
            this.lblVerifyNewError.Location = new System.Drawing.Point(105, 6);
            this.lblVerifyNewError.Margin = new System.Windows.Forms.Padding(0, 6, 4, 0);
            this.lblVerifyNewError.Name = "lblVerifyNewError";
            this.lblVerifyNewError.ShowDimFont = false;
            this.lblVerifyNewError.Size = new System.Drawing.Size(98, 13);
            this.lblVerifyNewError.TabIndex = 14;
            this.lblVerifyNewError.Text = "Password mismatch";
            // 
            // ChangeSecuritySubPanel1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ChangeSecuritySubPanel1";
            this.Size = new System.Drawing.Size(320, 550);
            this.VisibleChanged += new System.EventHandler(this.ChangeSecuritySubPanel1_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
