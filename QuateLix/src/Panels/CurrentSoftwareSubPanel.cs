/*
 * Builds a read-only summary of the current settings as header and value labels stacked in a
 * top-down flow panel, with label text localized through locale IDs. The file history count,
 * throttling state and retrieve folder values are reloaded from the stored application settings
 * whenever the panel becomes visible, so changes made elsewhere show up without rebuilding the
 * controls.
 */
namespace QuateLix.Panels
{
    using QuateLix.Controls;
    using QuateLix.Properties;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class CurrentSoftwareSubPanel : BaseSubPanel
    {
        private LocaleMgrExtender localeMgrExtender1;
        private IContainer components;
        private BodyTextLabel lblBlurb1;
        private HeaderLabel headerLabel1;
        private BodyTextLabel lblFileHistoryCount;
        private FlowLayoutPanel flowLayoutPanel1;
        private HeaderLabel headerLabel2;
        private BodyTextLabel lblSystemThrottleState;
        private HeaderLabel headerLabel3;
        private BodyTextLabel lblRetrieveFolderPath;
        private HeaderLabel headerLabel4;
        private BodyTextLabel lblDriveConnectedValue;
        private BodyTextLabel lblUpdatesValue;
        private HeaderLabel lblCurrentSettings;

        public CurrentSoftwareSubPanel() : base("SETTINGS_INFO_URL_FP_SETS2A", "SETTINGS_INFO_TOPIC_FP_SETS2A")
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblCurrentSettings = new HeaderLabel();
            this.localeMgrExtender1 = new LocaleMgrExtender(this.components);
            this.lblBlurb1 = new BodyTextLabel();
            this.headerLabel1 = new HeaderLabel();
            this.lblFileHistoryCount = new BodyTextLabel();
            this.headerLabel2 = new HeaderLabel();
            this.headerLabel3 = new HeaderLabel();
            this.headerLabel4 = new HeaderLabel();
            this.lblDriveConnectedValue = new BodyTextLabel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.lblSystemThrottleState = new BodyTextLabel();
            this.lblRetrieveFolderPath = new BodyTextLabel();
            this.lblUpdatesValue = new BodyTextLabel();
            this.flowLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.lblCurrentSettings.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblCurrentSettings, "SETTINGS_LABEL_CURRENTSOFTWARESETTINGS");
            this.lblCurrentSettings.Location = new System.Drawing.Point(4, 0);
            this.lblCurrentSettings.Margin = new Padding(4, 0, 4, 0x10);
            this.lblCurrentSettings.Name = "lblChangeSecurity";
            this.lblCurrentSettings.Size = new System.Drawing.Size(0xce, 0x13);
            this.lblCurrentSettings.TabIndex = 1;
            this.lblCurrentSettings.Text = "Current Software Settings";
            this.lblBlurb1.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblBlurb1, "SETTINGS_LABEL_ABOUTSOFTWARESETTINGS");
            this.lblBlurb1.Location = new System.Drawing.Point(4, 0x23);
            this.lblBlurb1.Margin = new Padding(4, 0, 4, 12);
            this.lblBlurb1.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblBlurb1.Name = "lblBlurb1";
            this.lblBlurb1.Size = new System.Drawing.Size(0x129, 0x30);
            this.lblBlurb1.TabIndex = 2;
            this.lblBlurb1.Text = "Following is a summary of your current software settings. To select a setting, click an option on the left side of the screen.";
            this.headerLabel1.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel1, "SETTINGS_LABEL_FILEHISTORYHEADING");
            this.headerLabel1.Location = new System.Drawing.Point(4, 0x5f);
            this.headerLabel1.Margin = new Padding(4, 0, 4, 0);
            this.headerLabel1.Name = "lblChangeSecurity";
            this.headerLabel1.Size = new System.Drawing.Size(0x5f, 0x13);
            this.headerLabel1.TabIndex = 3;
            this.headerLabel1.Text = "File History";
            this.lblFileHistoryCount.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblFileHistoryCount, "SETTINGS_LABEL_ABOUTSOFTWARESETTINGS");
            this.lblFileHistoryCount.Location = new System.Drawing.Point(4, 0x72);
            this.lblFileHistoryCount.Margin = new Padding(4, 0, 4, 8);
            this.lblFileHistoryCount.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblFileHistoryCount.Name = "lblBlurb1";
            this.lblFileHistoryCount.Size = new System.Drawing.Size(0x10, 0x10);
            this.lblFileHistoryCount.TabIndex = 4;
            this.lblFileHistoryCount.Text = "0";
            this.headerLabel2.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel2, "SETTINGS_LABEL_SYSTEMTHROTTLE");
            this.headerLabel2.Location = new System.Drawing.Point(4, 0x92);
            this.headerLabel2.Margin = new Padding(4, 8, 4, 0);
            this.headerLabel2.Name = "lblChangeSecurity";
            this.headerLabel2.Size = new System.Drawing.Size(0x90, 0x13);
            this.headerLabel2.TabIndex = 5;
            this.headerLabel2.Text = "System Throttling";
            this.headerLabel3.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel3, "SETTINGS_LABEL_RETRIEVEFOLDER");
            this.headerLabel3.Location = new System.Drawing.Point(4, 0xc5);
            this.headerLabel3.Margin = new Padding(4, 8, 4, 0);
            this.headerLabel3.Name = "lblChangeSecurity";
            this.headerLabel3.Size = new System.Drawing.Size(0x7d, 0x13);
            this.headerLabel3.TabIndex = 7;
            this.headerLabel3.Text = "Retrieve Folder";
            this.headerLabel4.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.headerLabel4, "SETTINGS_LABEL_PREFERENCESHEADING");
            this.headerLabel4.Location = new System.Drawing.Point(4, 0xf8);
            this.headerLabel4.Margin = new Padding(4, 8, 4, 0);
            this.headerLabel4.Name = "lblChangeSecurity";
            this.headerLabel4.Size = new System.Drawing.Size(0x65, 0x13);
            this.headerLabel4.TabIndex = 9;
            this.headerLabel4.Text = "Preferences";
            this.lblDriveConnectedValue.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblDriveConnectedValue, "SETTINGS_LABEL_PREFERENCES");
            this.lblDriveConnectedValue.Location = new System.Drawing.Point(4, 0x10b);
            this.lblDriveConnectedValue.Margin = new Padding(4, 0, 4, 8);
            this.lblDriveConnectedValue.MaximumSize = new System.Drawing.Size(330, 0);
            this.lblDriveConnectedValue.Name = "lblBlurb1";
            this.lblDriveConnectedValue.Size = new System.Drawing.Size(0x148, 0x10);
            this.lblDriveConnectedValue.TabIndex = 10;
            this.lblDriveConnectedValue.Text = "Start DALMEVIA SmartWare when your drive is connected";
            this.flowLayoutPanel1.Controls.Add(this.lblCurrentSettings);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb1);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel1);
            this.flowLayoutPanel1.Controls.Add(this.lblFileHistoryCount);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel2);
            this.flowLayoutPanel1.Controls.Add(this.lblSystemThrottleState);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel3);
            this.flowLayoutPanel1.Controls.Add(this.lblRetrieveFolderPath);
            this.flowLayoutPanel1.Controls.Add(this.headerLabel4);
            this.flowLayoutPanel1.Controls.Add(this.lblDriveConnectedValue);
            this.flowLayoutPanel1.Controls.Add(this.lblUpdatesValue);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(0x1a9, 500);
            this.flowLayoutPanel1.TabIndex = 5;
            this.lblSystemThrottleState.AutoSize = true;
            this.lblSystemThrottleState.Location = new System.Drawing.Point(4, 0xa5);
            this.lblSystemThrottleState.Margin = new Padding(4, 0, 4, 8);
            this.lblSystemThrottleState.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblSystemThrottleState.Name = "lblBlurb1";
            this.lblSystemThrottleState.Size = new System.Drawing.Size(0x40, 0x10);
            this.lblSystemThrottleState.TabIndex = 6;
            this.lblSystemThrottleState.Text = "Checked";
            this.lblRetrieveFolderPath.AutoSize = true;
            this.lblRetrieveFolderPath.Location = new System.Drawing.Point(4, 0xd8);
            this.lblRetrieveFolderPath.Margin = new Padding(4, 0, 4, 8);
            this.lblRetrieveFolderPath.MaximumSize = new System.Drawing.Size(300, 0);
            this.lblRetrieveFolderPath.Name = "lblBlurb1";
            this.lblRetrieveFolderPath.Size = new System.Drawing.Size(0x10, 0x10);
            this.lblRetrieveFolderPath.TabIndex = 8;
            this.lblRetrieveFolderPath.Text = "0";
            this.lblUpdatesValue.AutoSize = true;
            this.localeMgrExtender1.SetLocaleID(this.lblUpdatesValue, "SETTINGS_LABEL_PREFERENCES");
            this.lblUpdatesValue.Location = new System.Drawing.Point(4, 0x123);
            this.lblUpdatesValue.Margin = new Padding(4, 0, 4, 8);
            this.lblUpdatesValue.MaximumSize = new System.Drawing.Size(330, 0);
            this.lblUpdatesValue.Name = "lblBlurb1";
            this.lblUpdatesValue.Size = new System.Drawing.Size(0x148, 0x20);
            this.lblUpdatesValue.TabIndex = 11;
            this.lblUpdatesValue.Text = "Start DALMEVIA SmartWare when your drive is connected\r\nAutomatically check for DALMEVIA SmartWare updates";
            base.Controls.Add(this.flowLayoutPanel1);
            base.Name = "CurrentSoftwareSubPanel";
            base.VisibleChanged += new EventHandler(this.CurrentSoftwareSubPanel_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
        }

        private void CurrentSoftwareSubPanel_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged is raised on both show and hide; this check limits the refresh to
            // showing, so the values are always read at display time rather than at construction.
            if (base.Visible)
            {
                this.lblFileHistoryCount.Text = Settings.Default.VersionsToKeep.ToString();
                // IdleBackupOnly selects which localized string key describes throttling: true
                // gives the CHECKED text and false gives the UNCHECKED text.
                string key = Settings.Default.IdleBackupOnly ? "SETTINGS_LABEL_SYSTEMTHROTTLINGCHECKED" : "SETTINGS_LABEL_SYSTEMTHROTTLINGUNCHECKED";
                this.lblSystemThrottleState.Text = QuateLix.Utilities.LocaleMgr.LookupStringResource(key);
                this.lblRetrieveFolderPath.Text = Settings.Default.DesiredRetrieveFolder;
            }
        }
    }
}
