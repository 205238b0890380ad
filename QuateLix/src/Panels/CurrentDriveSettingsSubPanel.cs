/*
 * Summarizes the selected drive's settings in a top-down column of header and value labels, each
 * header localized through the extender. Values are refreshed every time the panel becomes
 * visible. Security and label support come from the drive object, and registration and diagnostics
 * come from serial-number lists in the application settings. The sleep timer comes from a live
 * standby-timer query mapped to a minute text.
 */
using System;
using System.Windows.Forms;
using QuateLix.Utilities;
using QuateLix.Controls;
using Tanagra.Interop;
using QuateLix.Dialogs;

namespace QuateLix.Panels
{
    public class CurrentDriveSettingsSubPanel : BaseSubPanel
    {
        private QuateLix.Controls.HeaderLabel lblCurrentSettings;
        private QuateLix.Controls.LocaleMgrExtender localeMgrExtender1;
        private System.ComponentModel.IContainer components;
        private QuateLix.Controls.BodyTextLabel lblBlurb1;
        private QuateLix.Controls.HeaderLabel lblLabel;
        private QuateLix.Controls.BodyTextLabel lblLabelValue;
        private QuateLix.Controls.HeaderLabel headerLabel1;
        private QuateLix.Controls.BodyTextLabel lblSecurityValue;
        private QuateLix.Controls.HeaderLabel headerLabel2;
        private QuateLix.Controls.BodyTextLabel lblRegistrationValue;
        private QuateLix.Controls.HeaderLabel headerLabel3;
        private QuateLix.Controls.BodyTextLabel lblDiagnosticsValue;
        private QuateLix.Controls.HeaderLabel headerLabel4;
        private QuateLix.Controls.BodyTextLabel lblTimerValue;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// The help URL and topic resource keys go to the base panel.
        /// </summary>
        public CurrentDriveSettingsSubPanel()
            : base("SETTINGS_INFO_URL_FP_SETS3A", "SETTINGS_INFO_TOPIC_FP_SETS3A")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblCurrentSettings = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb1 = new QuateLix.Controls.BodyTextLabel();
            this.lblLabel = new QuateLix.Controls.HeaderLabel();
            this.lblLabelValue = new QuateLix.Controls.BodyTextLabel();
            this.headerLabel1 = new QuateLix.Controls.HeaderLabel();
            this.lblSecurityValue = new QuateLix.Controls.BodyTextLabel();
            this.headerLabel2 = new QuateLix.Controls.HeaderLabel();
            this.lblRegistrationValue = new QuateLix.Controls.BodyTextLabel();
            this.headerLabel3 = new QuateLix.Controls.HeaderLabel();
            this.lblDiagnosticsValue = new QuateLix.Controls.BodyTextLabel();
            this.headerLabel4 = new QuateLix.Controls.HeaderLabel();
            this.lblTimerValue = new QuateLix.Controls.BodyTextLabel();
            this.localeMgrExtender1 = new QuateLix.Controls.LocaleMgrExtender(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblCurrentSettings);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb1);
            this.flowLayoutPanel1.Controls.Add(this.lblLabel);
            this.flowLayoutPanel1.Controls.Add(this.lblLabelValue);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel1);
            this.flowLayoutPanel1.Controls.Add(this.lblSecurityValue);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel2);
            this.flowLayoutPanel1.Controls.Add(this.lblRegistrationValue);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel3);
            this.flowLayoutPanel1.Controls.Add(this.lblDiagnosticsValue);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel4);
            this.flowLayoutPanel1.Controls.Add(this.lblTimerValue);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(425, 500);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // lblCurrentSettings
            // 
            this.lblCurrentSettings.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblCurrentSettings, "SETTINGS_LABEL_CURRENTDRIVESETTINGS");
            this.lblCurrentSettings.Location = new System.Drawing.Point(4, 0);
            this.lblCurrentSettings.Margin = new System.Windows.Forms.Padding(4, 0, 4, 16);
            this.lblCurrentSettings.Name = "lblChangeSecurity";
            this.lblCurrentSettings.Size = new System.Drawing.Size(178, 19);
            this.lblCurrentSettings.TabIndex = 2;
            this.lblCurrentSettings.Text = "Current Drive Settings";
            // 
            // lblBlurb1
            // 
            this.lblBlurb1.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblBlurb1, "SETTINGS_LABEL_ABOUTCURRENTDRIVESETTINGS");
            this.lblBlurb1.Location = new System.Drawing.Point(4, 35);
            this.lblBlurb1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 12);
            this.lblBlurb1.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblBlurb1.Name = "lblBlurb1";
            this.lblBlurb1.Size = new System.Drawing.Size(299, 48);
            this.lblBlurb1.TabIndex = 3;
            this.lblBlurb1.Text = "Following is a summary of your current drive settings. To select a setting, click an option on the left side of the screen.";
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblLabel, "SETTINGS_LABEL_LABELHEAD");
            this.lblLabel.Location = new System.Drawing.Point(4, 95);
            this.lblLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLabel.Name = "lblChangeSecurity";
            this.lblLabel.Size = new System.Drawing.Size(51, 19);
            this.lblLabel.TabIndex = 4;
            this.lblLabel.Text = "Label";
            // 
            // lblLabelValue
            // 
            this.lblLabelValue.AutoSize = true;
            this.lblLabelValue.Location = new System.Drawing.Point(4, 114);
            this.lblLabelValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lblLabelValue.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblLabelValue.Name = "lblBlurb1";
            this.lblLabelValue.Size = new System.Drawing.Size(16, 16);
            this.lblLabelValue.TabIndex = 5;
            this.lblLabelValue.Text = "0";
            // 
            // headerLabel1
            // 
            this.headerLabel1.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel1, "SETTINGS_LABEL_SECURITYHEAD");
            this.headerLabel1.Location = new System.Drawing.Point(4, 138);
            this.headerLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerLabel1.Name = "lblChangeSecurity";
            this.headerLabel1.Size = new System.Drawing.Size(72, 19);
            this.headerLabel1.TabIndex = 6;
            this.headerLabel1.Text = "Security";
            // 
            // lblSecurityValue
            // 
            this.lblSecurityValue.AutoSize = true;
            this.lblSecurityValue.Location = new System.Drawing.Point(4, 157);
            this.lblSecurityValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lblSecurityValue.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblSecurityValue.Name = "lblBlurb1";
            this.lblSecurityValue.Size = new System.Drawing.Size(16, 16);
            this.lblSecurityValue.TabIndex = 7;
            this.lblSecurityValue.Text = "0";
            // 
            // headerLabel2
            // 
            this.headerLabel2.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel2, "SETTINGS_LABEL_REGISTRATIONHEAD");
            this.headerLabel2.Location = new System.Drawing.Point(4, 181);
            this.headerLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerLabel2.Name = "lblChangeSecurity";
            this.headerLabel2.Size = new System.Drawing.Size(102, 19);
            this.headerLabel2.TabIndex = 8;
            this.headerLabel2.Text = "Registration";
            // 
            // lblRegistrationValue
            // 
            this.lblRegistrationValue.AutoSize = true;
            this.lblRegistrationValue.Location = new System.Drawing.Point(4, 200);
            this.lblRegistrationValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lblRegistrationValue.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblRegistrationValue.Name = "lblBlurb1";
            this.lblRegistrationValue.Size = new System.Drawing.Size(16, 16);
            this.lblRegistrationValue.TabIndex = 9;
            this.lblRegistrationValue.Text = "0";
            // 
            // headerLabel3
            // 
            this.headerLabel3.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel3, "SETTINGS_LABEL_DIAGNOSTICSHEAD");
            this.headerLabel3.Location = new System.Drawing.Point(4, 224);
            this.headerLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerLabel3.Name = "lblChangeSecurity";
            this.headerLabel3.TabIndex = 10;
            this.headerLabel3.Text = "Diagnostics";
            // 
            // lblDiagnosticsValue
            // 
            this.lblDiagnosticsValue.AutoSize = true;
            this.lblDiagnosticsValue.Location = new System.Drawing.Point(4, 243);
            this.lblDiagnosticsValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lblDiagnosticsValue.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblDiagnosticsValue.Name = "lblBlurb1";
            this.lblDiagnosticsValue.Size = new System.Drawing.Size(16, 16);
            this.lblDiagnosticsValue.TabIndex = 11;
            this.lblDiagnosticsValue.Text = "0";
            // 
            // headerLabel4
            // 
            this.headerLabel4.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel4, "SETTINGS_LABEL_SLEEPTIMERHEAD");
            this.headerLabel4.Location = new System.Drawing.Point(4, 267);
            this.headerLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.headerLabel4.Name = "lblChangeSecurity";
            this.headerLabel4.Size = new System.Drawing.Size(99, 19);
            this.headerLabel4.TabIndex = 12;
            this.headerLabel4.Text = "Sleep Timer";
            // 
            // lblTimerValue
            // 
            this.lblTimerValue.AutoSize = true;
            this.lblTimerValue.Location = new System.Drawing.Point(4, 286);
            this.lblTimerValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lblTimerValue.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblTimerValue.Name = "lblBlurb1";
            this.lblTimerValue.Size = new System.Drawing.Size(16, 16);
            this.lblTimerValue.TabIndex = 13;
            this.lblTimerValue.Text = "0";
            // 
            // CurrentDriveSettingsSubPanel
            // 
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "CurrentDriveSettingsSubPanel";
            this.VisibleChanged += new System.EventHandler(this.CurrentDriveSettingsSubPanel_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private void CurrentDriveSettingsSubPanel_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the panel is hidden; the refresh runs only when it is
            // shown.
            if (Visible)
            {
                // The label rows become visible only for drives that support it, and nothing here
                // hides them again.
                if (_selectedDrive != null && _selectedDrive.IsLabel1Supported)
                {
                    lblLabel.Visible = true;
                    lblLabelValue.Visible = true;
                    lblLabelValue.Text = "TBD";
                }

                if (_selectedDrive == null)
                {
                    // With no selected drive, the remaining value labels keep their previous text,
                    // which is "0" at first.
                    return;
                }
                lblSecurityValue.Text = _selectedDrive.IsSecuritySet ?
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_SECURITYSET") :
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_NOSECURITYSET");

                // Registration and diagnostics are tracked per drive, matched by serial number
                // against lists kept in the application settings.
                lblRegistrationValue.Text = Properties.Settings.Default.RegisteredDrives.Contains(_selectedDrive.SerialNumber) ?
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_YESREGISTER") :
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_NOREGISTER");
                lblDiagnosticsValue.Text = Properties.Settings.Default.DriveDiagnostics.Contains(_selectedDrive.SerialNumber) ?
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_YESDIAGNOSTICS") :
                    LocaleMgr.LookupStringResource("SETTINGS_LABEL_NOTESTDIAGNOSTICS");

                //Display timer in plain english string
                Pridetec.ChangeStandbyTimerResp response;
                // "Never" stays as the text when the query does not report success.
                String s = LocaleMgr.LookupStringResource("SETTINGS_MENUITEM_NEVER");
                response = _selectedDrive.GetStandbyTimer();
                if (response.Status == (uint)PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS)
                {
                    String sTime = String.Empty;
                    // Ranges are inclusive at the upper end: a reply of 6000 still maps to 10,
                    // while 7000 maps to 15, which is then inserted into the "after N minutes"
                    // text.
                    if (response.StanbyTime > 0 && response.StanbyTime <= 6000)
                    {
                        sTime = LocaleMgr.LookupStringResource("GENERIC_NUMBER_10");
                    }
                    else if (response.StanbyTime > 6000 && response.StanbyTime <= 9000)
                    {
                        sTime = LocaleMgr.LookupStringResource("GENERIC_NUMBER_15");
                    }
                    else if (response.StanbyTime > 9000 && response.StanbyTime <= 18000)
                    {
                        sTime = LocaleMgr.LookupStringResource("GENERIC_NUMBER_30");
                    }
                    else if (response.StanbyTime > 18000 && response.StanbyTime <= 27000)
                    {
                        sTime = LocaleMgr.LookupStringResource("GENERIC_NUMBER_45");
                    }
                    else if (response.StanbyTime > 27000 && response.StanbyTime <= 54000)
                    {
                        sTime = LocaleMgr.LookupStringResource("GENERIC_NUMBER_90");
                    }

                    // A successful reply of zero or above 54000 leaves the minute text empty, and
                    // the "never" text is kept.
                    if (sTime.Length > 0)
                    {
                        s = LocaleMgr.LookupStringResource("SETTINGS_MENUITEM_AFTERNMINUTES", sTime);
                    }
                }

                // Written on every show, so the label reflects the drive's timer at that moment.
                lblTimerValue.Text = s;

            }
        }
    }
}
