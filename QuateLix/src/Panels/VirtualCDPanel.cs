/*
 * A settings panel for showing or hiding the selected drive's virtual CD. Each time the panel
 * becomes visible, it reads the drive configuration, firmware version and security state to set
 * _canDisable. That flag either enables the radio buttons and Apply, or shows instructions and a
 * firmware link instead. Apply reads the current configuration, copies the unchanged flags into a
 * new command with DisableCDROM taken from the radio buttons, and writes it. On success it asks
 * the nearest DriveSettingsPanel1 ancestor to show its change panel. The firmware link asks
 * Registrar for a URL, and then either reports a status or opens the URL.
 */
namespace QuateLix.Panels
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using QuateLix.Controls;
    using QuateLix.Utilities;
    using QuateLix.Pridetec;

    public class VirtualCDPanel : BaseSubPanel
    {
        private System.ComponentModel.IContainer components;
        private HeaderLabel lblTitle;
        private FlowLayoutPanel flowLayoutPanel1;
        private ThemedRadioButton btnAlwaysShowVCD;
        private ThemedRadioButton btnAlwaysHideVCD;
        private SecondaryButton btnApply;
        private BodyTextLabel lblInstructions;
        private Hyperlink linkFirmware;
        private BodyTextLabel lblPowerCycle;
        private BodyTextLabel lblBlurb;

        /// <summary>
        /// Computed again on every VisibleChanged to true. It gates the Apply button and both radio
        /// buttons.
        /// </summary>
        private bool _canDisable = false;

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VirtualCDPanel));
            this.lblTitle = new HeaderLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblInstructions = new BodyTextLabel();
            this.linkFirmware = new Hyperlink();
            this.btnAlwaysShowVCD = new ThemedRadioButton();
            this.btnAlwaysHideVCD = new ThemedRadioButton();
            this.btnApply = new SecondaryButton();
            this.lblPowerCycle = new BodyTextLabel();
            this.lblBlurb = new BodyTextLabel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0, 0, 4, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(139, 16);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Virtual CD Settings";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblTitle);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Controls.Add(this.lblInstructions);
            this.flowLayoutPanel1.Controls.Add(this.linkFirmware);
            this.flowLayoutPanel1.Controls.Add(this.btnAlwaysShowVCD);
            this.flowLayoutPanel1.Controls.Add(this.btnAlwaysHideVCD);
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Controls.Add(this.lblPowerCycle);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(350, 500);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // lblInstructions
            // 
            this.lblInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.Location = new System.Drawing.Point(1, 72);
            this.lblInstructions.Margin = new System.Windows.Forms.Padding(1, 0, 4, 10);
            this.lblInstructions.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblInstructions.Name = "lblBlurb";
            this.lblInstructions.Size = new System.Drawing.Size(300, 165);
            this.lblInstructions.TabIndex = 5;
            this.lblInstructions.Text = resources.GetString("lblInstructions.Text");
            // 
            // linkFirmware
            // 
            this.linkFirmware.AutoSize = true;
            this.linkFirmware.LinkColor = Color.FromArgb(9, 143, 187);
            this.linkFirmware.Location = new System.Drawing.Point(3, 247);
            this.linkFirmware.Margin = new System.Windows.Forms.Padding(3, 0, 3, 18);
            this.linkFirmware.Name = "linkFirmware";
            this.linkFirmware.Size = new System.Drawing.Size(140, 17);
            this.linkFirmware.TabIndex = 6;
            this.linkFirmware.TabStop = true;
            this.linkFirmware.Text = "Download firmware updater";
            this.linkFirmware.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFirmware_LinkClicked);
            // 
            // btnAlwaysShowVCD
            // 
            this.btnAlwaysShowVCD.AutoSize = true;
            this.btnAlwaysShowVCD.Checked = true;
            this.btnAlwaysShowVCD.Location = new System.Drawing.Point(3, 285);
            this.btnAlwaysShowVCD.Name = "btnAlwaysShowVCD";
            this.btnAlwaysShowVCD.Size = new System.Drawing.Size(89, 15);
            this.btnAlwaysShowVCD.TabIndex = 2;
            this.btnAlwaysShowVCD.TabStop = true;
            this.btnAlwaysShowVCD.Text = "Enable VCD";
            this.btnAlwaysShowVCD.UseVisualStyleBackColor = false;
            // 
            // btnAlwaysHideVCD
            // 
            this.btnAlwaysHideVCD.AutoSize = true;
            this.btnAlwaysHideVCD.Location = new System.Drawing.Point(3, 306);
            this.btnAlwaysHideVCD.Name = "btnAlwaysHideVCD";
            this.btnAlwaysHideVCD.Size = new System.Drawing.Size(144, 15);
            this.btnAlwaysHideVCD.TabIndex = 3;
            this.btnAlwaysHideVCD.Text = "Always hide virtual CD";
            this.btnAlwaysHideVCD.UseVisualStyleBackColor = false;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(0, 334);
            this.btnApply.Margin = new System.Windows.Forms.Padding(0, 10, 3, 10);
            this.btnApply.Name = "btnEraseDriveData";
            this.btnApply.Size = new System.Drawing.Size(206, 32);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply VCD Settings";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblPowerCycle
            // 
            this.lblPowerCycle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPowerCycle.AutoSize = true;
            this.lblPowerCycle.Location = new System.Drawing.Point(1, 376);
            this.lblPowerCycle.Margin = new System.Windows.Forms.Padding(1, 0, 4, 10);
            this.lblPowerCycle.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblPowerCycle.Name = "lblBlurb";
            this.lblPowerCycle.Size = new System.Drawing.Size(300, 15);
            this.lblPowerCycle.TabIndex = 7;
            this.lblPowerCycle.Text = "Power cycle your drive for the settings to take effect. ";
            // 
            // lblBlurb
            // 
            this.lblBlurb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(1, 32);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(1, 0, 4, 10);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblBlurb.Name = "lblBlurb";
            this.lblBlurb.Size = new System.Drawing.Size(300, 30);
            this.lblBlurb.TabIndex = 8;
            this.lblBlurb.Text = "The Fabrikam Virtual CD (VCD) icon can be enabled (displayed) or disabled (hidden).";
            // 
            // VirtualCDPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "VirtualCDPanel";
            this.VisibleChanged += new System.EventHandler(this.VirtualCDPanel_VisibleChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VirtualCDPanel_Paint);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region ctor/dispose
        public VirtualCDPanel()
            : base("SETTINGS_INFO_URL_FP_SETS4G", "SETTINGS_INFO_TOPIC_FP_SETS4G")
        {
            InitializeComponent();
            _canDisable = false;

            // This must run after InitializeComponent, which creates these controls. The localized
            // strings replace the designer text.
            this.lblTitle.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
            this.lblBlurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_VCDENABLEDISABLEBLURB");
            this.lblInstructions.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_VCDENABLEDISABLEINSTRUCTIONS");
            this.btnApply.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_APPLYVCDSETTINGS");
            this.linkFirmware.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_VCDFIRMWARELINK");
            this.btnAlwaysShowVCD.Text = LocaleMgr.LookupStringResource("SETTINGS_RADIOBUTTON_ENABLEVCD");
            this.btnAlwaysHideVCD.Text = LocaleMgr.LookupStringResource("SETTINGS_RADIOBUTTON_DISABLEVCD");
            this.lblPowerCycle.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_POWERCYCLEDRIVE");
        }
        #endregion

        #region Event Handlers
        private void VirtualCDPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                SendPanelStatus(QuateLix.Utilities.LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS"), false);
                {
                    // From this response only DisableCDROM is used, as part of the _canDisable
                    // test.
                    DeviceConfigurationPageXferResp resp = _selectedDrive.CheckDeviceConfiguration();
                    int firmwareVersion = 0;
                    // A version that is not a plain integer, such as "1.02", fails to parse.
                    // result then stays false, the value is logged and _canDisable becomes false.
                    bool result = int.TryParse(_selectedDrive.FirmwareVersion, out firmwareVersion);
                    if (result)
                    {
                        // MyBookStudio drives pass at 1005 or above, and other drives only above
                        // 1030. For example, 1030 passes for MyBookStudio but fails for any other
                        // drive type.
                        if (_selectedDrive.DriveType == ValraVexTypes.MyBookStudio)
                        {
                            if (firmwareVersion >= 1005)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            if (firmwareVersion > 1030)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        ApplicationLog.Instance.LogEvent(string.Format("Invalid firmware version format: {0}\tDrive type - {1}{0}\tFirmware - {2}", Environment.NewLine, _selectedDrive.DriveType.ToString(), _selectedDrive.FirmwareVersion));
                    }
                    // The result is true only when the check response has DisableCDROM true,
                    // security is not set and the firmware test passed. For example, firmware 1031
                    // on a drive with security set still gives false.
                    _canDisable = (resp.DisableCDROM == true && _selectedDrive.IsSecuritySet == false) ? result : false;
                }

                if (_canDisable == true)
                {
                    // Blocks the UI thread for 125 ms before the second configuration query.
                    // btnApply_Click pauses the same way between reading and writing.
                    System.Threading.Thread.Sleep(125);
                    DeviceConfigurationPageXferResp resp = _selectedDrive.GetDeviceConfiguration();
                    // The radio buttons show the drive's current setting, replacing the designer
                    // default of Enable checked.
                    this.btnAlwaysHideVCD.Checked = resp.DisableCDROM;
                    this.btnAlwaysShowVCD.Checked = !resp.DisableCDROM;
                }

                this.btnApply.Enabled = _canDisable;
                this.btnAlwaysHideVCD.Enabled = _canDisable;
                this.btnAlwaysShowVCD.Enabled = _canDisable;
                // When disabling is not possible, the instructions and firmware link are shown
                // instead of usable controls.
                this.lblInstructions.Visible = !_canDisable;
                this.linkFirmware.Visible = !_canDisable;
                this.lblPowerCycle.Enabled = _canDisable;

                // Padding is a struct, so the copy has to be changed and assigned back to Margin
                // for the change to take effect.
                Padding p = lblBlurb.Margin;
                if (_canDisable == true)
                {
                    p.Bottom = 24;
                }
                else
                {
                    p.Bottom = 10;
                }
                this.lblBlurb.Margin = p;
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            DeviceConfigurationPageXferResp getResp = _selectedDrive.GetDeviceConfiguration();
            // A nonzero status stops here, before any command is built or written.
            if (getResp.Status != 0)
            {
                ApplicationLog.Instance.LogEvent("VirtualCDPanel.btnApply_Click: Error getting drive configuration.");
                return;
            }

            System.Threading.Thread.Sleep(125);
            DeviceConfigurationPageXferCmd configCmd = new DeviceConfigurationPageXferCmd(_selectedDrive.DeviceUniqueId, 0, false);


            // The other flags are copied from the current configuration, so the write changes only
            // DisableCDROM and sets PS to false.
            configCmd.PS = false;
            configCmd.DisableAP = getResp.DisableAP;
            configCmd.DisableSES = getResp.DisableSES;
            configCmd.DisableWhitelist = getResp.DisableWhitelist;
            configCmd.TwoTerrabyteLimit = getResp.TwoTerrabyteLimit;
            configCmd.DisableCDROM = this.btnAlwaysHideVCD.Checked;

            // The variable is reused for the set response; only its Status is checked.
            getResp = _selectedDrive.SetDeviceConfiguration(configCmd);

            if (getResp.Status == 0)
            {
                this.DriveSettings.DisplayVirtualCDChangePanel();
            }
        }
        #endregion

        private DriveSettingsPanel1 DriveSettings
        {
            get
            {
                // Walks up the parent chain and returns the nearest DriveSettingsPanel1 ancestor.
                // It returns null if there is none, or if the panel has no parent.
                DriveSettingsPanel1 changePanel = null;
                Control parent = this.Parent;
                do
                {
                    if (parent != null)
                    {
                        changePanel = parent as DriveSettingsPanel1;
                        parent = parent.Parent;
                    }
                } while (parent != null && changePanel == null);

                return changePanel;
            }
        }

        private void VirtualCDPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            Pen p = new Pen(Color.FromArgb(180, 181, 182));
            int x, y;

            // Draws a two-pixel separator 15 px above the Enable radio button, 284 px wide from
            // Apply's left edge, with a darker line one pixel below. For example, a radio button
            // at Y 285 gives lines at 270 and 271. This works because the flow panel sits at 0,0.
            x = this.btnApply.Location.X;
            y = this.btnAlwaysShowVCD.Location.Y - 15;
            g.DrawLine(p, x, y, x + 284, y);
            y += 1;
            p = new Pen(Color.FromArgb(146, 146, 147));
            g.DrawLine(p, x, y, x + 284, y);
            p.Dispose();
        }

        private void linkFirmware_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Registrar registrar = Registrar.Instance;
            // The returned string is checked for the substrings "currentversion" and then "error".
            // Anything else is treated as a URL and opened with Process.Start.
            string url = registrar.CheckVersion(_selectedDrive.ProductId, _selectedDrive.FirmwareVersion, "1.0.0.0");
            if (url.Contains("currentversion"))
            {
                string notificationString = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                notificationString += ": firmware up to date";
                SendPanelStatus(notificationString, false);
            }
            else if (url.Contains("error"))
            {
                string notificationString = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                notificationString += ": error in server";
                SendPanelStatus(notificationString, false);
            }
            else
            {
                System.Diagnostics.Process.Start(url);
            }
        }
    }

}
