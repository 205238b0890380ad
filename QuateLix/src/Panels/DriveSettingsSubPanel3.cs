using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using QuateLix.Controls;
using QuateLix.Model;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// Settings sub-panel that registers the drive with the maker's service through Registrar. A drive
    /// registered is kept in Settings.RegisteredDrives; the host then shows RegistrationCompleteSubPanel1.
    /// </summary>
    public class DriveSettingsSubPanel3 : BaseSubPanel
    {
        private HeaderLabel lblTitle;
        private BodyTextLabel lblBlurb;
        private SmallTextLabel lblFirstName;
        private EntryField txtFirstName;
        private SmallTextLabel lblLastName;
        private EntryField txtLastName;
        private SmallTextLabel lblEmail;
        private EntryField txtEmail;
        private ThemedCheckBox chkOptIn;
        private SecondaryButton btnRegister;
        private FlowLayoutPanel flowLayoutPanel1;

        public EventHandler<RegistrationStatusEventArgs> RaiseRegistrationStartEvent;
        public EventHandler<RegistrationStatusEventArgs> RaiseRegistrationCompleteEvent;

        public DriveSettingsSubPanel3()
            : base("SETTINGS_INFO_URL_FP_SETS4C",
                   "SETTINGS_INFO_TOPIC_FP_SETS4C",
                   "SETTINGS_INFO_URL_SETS1C",
                   "SETTINGS_INFO_TOPIC_SETS1C")
        {
            InitializeComponent();

            lblTitle.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_REGISTERDRIVE");
            lblBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_REGISTERDRIVEBLURB");
            lblFirstName.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_FIRSTNAME");
            lblLastName.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_LASTNAME");
            lblEmail.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_EMAIL");
            chkOptIn.Text = LocaleMgr.LookupStringResource("SETTINGS_CHECKBOX_OPTIN");
            btnRegister.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_REGISTER");
        }

        private void DriveSettingsSubPanel3_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                txtFirstName.Text = txtLastName.Text = txtEmail.Text = String.Empty;
                chkOptIn.Checked = true;

                SendPanelStatus(LocaleMgr.LookupStringResource(_isWizardMode ? "SETTINGS_NOTIFICATION_REGISTERDRIVE" :
                    "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_REGISTER"), false);
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (_selectedDrive == null)
            {
                return;
            }

            // Names must be given and the address must have an '@'
            if (txtFirstName.TextLength == 0 || txtLastName.TextLength == 0 || !txtEmail.Text.Contains("@"))
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_REGISTRATIONFAILED"), true);
                return;
            }

            Registrar registrar = Registrar.Instance;
            if (!registrar.HasInternetAccess)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_NOTCONNECTED"), true);
                return;
            }

            RegistrationInfo info = new RegistrationInfo(txtFirstName.Text, txtLastName.Text, txtEmail.Text);
            info.IsOptIn = chkOptIn.Checked;
            info.PreferredLanguage = CultureInfo.CurrentUICulture.ThreeLetterWindowsLanguageName;
            info.SerialNumber = _selectedDrive.SerialNumber;
            info.OperatingSystem = Environment.OSVersion.ToString();

            RaiseRegistration(RaiseRegistrationStartEvent, LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_REGISTERINGDRIVE"), false, info);

            // The service answers with a node; one named "error" says why it failed
            XmlNode answer = registrar.RegisterUser(info);
            bool isError = answer.Name.Equals("error");
            if (!isError)
            {
                Properties.Settings.Default.RegisteredDrives.Add(_selectedDrive.SerialNumber);
                Properties.Settings.Default.Save();
            }

            RaiseRegistration(RaiseRegistrationCompleteEvent, answer.InnerText, isError, info);
        }

        private void RaiseRegistration(EventHandler<RegistrationStatusEventArgs> handler, string message, bool isError, RegistrationInfo info)
        {
            if (handler != null)
            {
                RegistrationStatusEventArgs e = new RegistrationStatusEventArgs(message, isError);
                e.RegistrationInfo = info;
                handler(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.lblTitle = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.lblFirstName = new QuateLix.Controls.SmallTextLabel();
            this.txtFirstName = new QuateLix.Controls.EntryField();
            this.lblLastName = new QuateLix.Controls.SmallTextLabel();
            this.txtLastName = new QuateLix.Controls.EntryField();
            this.lblEmail = new QuateLix.Controls.SmallTextLabel();
            this.txtEmail = new QuateLix.Controls.EntryField();
            this.chkOptIn = new QuateLix.Controls.ThemedCheckBox();
            this.btnRegister = new QuateLix.Controls.SecondaryButton();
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
            this.lblTitle.Text = "Register your drive.";
            // 
            // lblBlurb
            // 
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(1, 0, 4, 5);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(206, 0);
            this.lblBlurb.Name = "lblBlurb";
            this.lblBlurb.TabIndex = 1;
            // 
            // lblFirstName
            // 
            this.lblFirstName.AutoSize = true;
            this.lblFirstName.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.TabIndex = 2;
            this.lblFirstName.Text = "First name";
            // 
            // txtFirstName
            // 
            this.txtFirstName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFirstName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtFirstName.MaxLength = 50;
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.Size = new System.Drawing.Size(203, 24);
            this.txtFirstName.TabIndex = 3;
            this.txtFirstName.WordWrap = false;
            // 
            // lblLastName
            // 
            this.lblLastName.AutoSize = true;
            this.lblLastName.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.TabIndex = 4;
            this.lblLastName.Text = "Last name";
            // 
            // txtLastName
            // 
            this.txtLastName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLastName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtLastName.MaxLength = 50;
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.Size = new System.Drawing.Size(203, 24);
            this.txtLastName.TabIndex = 5;
            this.txtLastName.WordWrap = false;
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Margin = new System.Windows.Forms.Padding(0, 5, 4, 2);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.TabIndex = 6;
            this.lblEmail.Text = "E-mail address";
            // 
            // txtEmail
            // 
            this.txtEmail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtEmail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 5);
            this.txtEmail.MaxLength = 100;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(203, 24);
            this.txtEmail.TabIndex = 7;
            this.txtEmail.WordWrap = false;
            // 
            // chkOptIn
            // 
            this.chkOptIn.AutoSize = true;
            this.chkOptIn.Margin = new System.Windows.Forms.Padding(4, 6, 4, 4);
            this.chkOptIn.MaximumSize = new System.Drawing.Size(216, 0);
            this.chkOptIn.Name = "chkOptIn";
            this.chkOptIn.TabIndex = 8;
            this.chkOptIn.Text = "Send me news";
            this.chkOptIn.UseVisualStyleBackColor = false;
            // 
            // btnRegister
            // 
            this.btnRegister.AutoSize = true;
            this.btnRegister.Margin = new System.Windows.Forms.Padding(1, 5, 0, 0);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.TabIndex = 9;
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblTitle);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Controls.Add(this.lblFirstName);
            this.flowLayoutPanel1.Controls.Add(this.txtFirstName);
            this.flowLayoutPanel1.Controls.Add(this.lblLastName);
            this.flowLayoutPanel1.Controls.Add(this.txtLastName);
            this.flowLayoutPanel1.Controls.Add(this.lblEmail);
            this.flowLayoutPanel1.Controls.Add(this.txtEmail);
            this.flowLayoutPanel1.Controls.Add(this.chkOptIn);
            this.flowLayoutPanel1.Controls.Add(this.btnRegister);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // DriveSettingsSubPanel3
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DriveSettingsSubPanel3";
            this.VisibleChanged += new System.EventHandler(this.DriveSettingsSubPanel3_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
