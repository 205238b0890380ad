using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// The software settings: a column of navigation buttons, each showing its sub-panel (file history,
    /// idle-only backup, retrieve folder) beside it; the summary of the current settings shows while none
    /// is chosen. Back returns to the settings landing page.
    /// </summary>
    public class AdvancedSoftwareSettingsPanel1 : GradientPanel
    {
        private NotificationLabel lblStatus;
        private InfoButton btnInfo;
        private PrimaryButton btnBack;
        private TableLayoutPanel panelNavigation;
        private TertiaryNavigationButton btnFileHistory;
        private TertiaryNavigationButton btnSystemThrottling;
        private TertiaryNavigationButton btnRetrieveFolder;
        private Panel panelDock;

        private CurrentSoftwareSubPanel _panelSummary;
        private AdvancedSoftwareSettingsSubPanel1 _panelFileHistory;
        private AdvancedSoftwareSettingsSubPanel2 _panelSystemThrottling;
        private AdvancedSoftwareSettingsSubPanel3 _panelRetrieveFolder;
        private BaseSubPanel _currentPanel;

        public AdvancedSoftwareSettingsPanel1()
        {
            InitializeComponent();

            _panelSummary = new CurrentSoftwareSubPanel();
            _panelFileHistory = new AdvancedSoftwareSettingsSubPanel1();
            _panelSystemThrottling = new AdvancedSoftwareSettingsSubPanel2();
            _panelRetrieveFolder = new AdvancedSoftwareSettingsSubPanel3();
            btnFileHistory.Tag = _panelFileHistory;
            btnSystemThrottling.Tag = _panelSystemThrottling;
            btnRetrieveFolder.Tag = _panelRetrieveFolder;
            foreach (BaseSubPanel panel in new BaseSubPanel[] { _panelSummary, _panelFileHistory, _panelSystemThrottling, _panelRetrieveFolder })
            {
                panel.Visible = false;
                panel.Dock = DockStyle.Fill;
                panel.RaiseStatusEvent += SubPanelStatusHandler;
                panelDock.Controls.Add(panel);
            }

            lblStatus.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ADVANCEDSOFTWARESETTINGS");
            btnBack.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_BACKTOMAINSETTINGS");
            btnFileHistory.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_FILEHISTORYHEADING");
            btnSystemThrottling.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SYSTEMTHROTTLE");
            btnRetrieveFolder.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_RETRIEVEFOLDER");
        }

        internal void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            foreach (Control panel in panelDock.Controls)
            {
                ((BaseSubPanel)panel).SelectedDevice = e.DestinationDevice;
            }
        }

        private void DisplaySubPanel(BaseSubPanel panel)
        {
            if (panel != _currentPanel)
            {
                if (_currentPanel != null)
                {
                    _currentPanel.Visible = false;
                }
                _currentPanel = panel;
                _currentPanel.Visible = true;
            }
        }

        /// <summary>
        /// Each time the page is opened it starts from the summary.
        /// </summary>
        private void AdvancedSoftwareSettingsPanel1_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                btnFileHistory.Checked = btnSystemThrottling.Checked = btnRetrieveFolder.Checked = false;
                lblStatus.Text = LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_ADVANCEDSOFTWARESETTINGS");
                DisplaySubPanel(_panelSummary);
            }
        }

        private void OnCheckChanged(object sender, EventArgs e)
        {
            TertiaryNavigationButton button = (TertiaryNavigationButton)sender;
            if (button.Checked)
            {
                DisplaySubPanel((BaseSubPanel)button.Tag);
            }
        }

        private void SubPanelStatusHandler(object sender, PanelStatusEventArgs e)
        {
            lblStatus.Text = e.Message;
            lblStatus.ForeColor = e.IsError ? Colors.WarningColor : Colors.TextColor;
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            DisplayInfoWindow(WindowUtilities.GetParentForm(this), _currentPanel.ContextHelpTopic, _currentPanel.ContextHelpURL);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            TabbedForm parentForm = WindowUtilities.GetParentForm(this) as TabbedForm;
            if (parentForm != null)
            {
                parentForm.DisplayPanel(TabbedFormPanel.DriveSettings);
            }
        }

        private TertiaryNavigationButton CreateNavigationButton(string name, int row)
        {
            TertiaryNavigationButton button = new TertiaryNavigationButton();
            button.BorderStyle = TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            button.Margin = new Padding(5, 3, 0, 3);
            button.Name = name;
            button.Size = new System.Drawing.Size(158, 27);
            button.TabIndex = row;
            button.CheckedChanged += new EventHandler(this.OnCheckChanged);
            panelNavigation.Controls.Add(button, 0, row);
            return button;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSoftwareSettingsPanel1));
            this.lblStatus = new QuateLix.Controls.NotificationLabel();
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.btnBack = new QuateLix.Controls.PrimaryButton();
            this.panelNavigation = new System.Windows.Forms.TableLayoutPanel();
            this.panelDock = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 11);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.TabIndex = 0;
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnInfo.ImageMouseOver = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageMouseOver")));
            this.btnInfo.ImageNormal = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImageNormal")));
            this.btnInfo.ImagePressed = ((System.Drawing.Image)(resources.GetObject("btnInfo.ImagePressed")));
            this.btnInfo.Location = new System.Drawing.Point(962, 6);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // panelNavigation
            // 
            this.panelNavigation.AutoSize = true;
            this.panelNavigation.BackColor = System.Drawing.Color.Transparent;
            this.panelNavigation.ColumnCount = 1;
            this.panelNavigation.Location = new System.Drawing.Point(30, 132);
            this.panelNavigation.Name = "panelNavigation";
            this.panelNavigation.RowCount = 3;
            this.btnFileHistory = CreateNavigationButton("btnFileHistory", 0);
            this.btnSystemThrottling = CreateNavigationButton("btnSystemThrottling", 1);
            this.btnRetrieveFolder = CreateNavigationButton("btnRetrieveFolder", 2);
            // 
            // panelDock
            // 
            this.panelDock.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelDock.BackColor = System.Drawing.Color.Transparent;
            this.panelDock.Location = new System.Drawing.Point(350, 132);
            this.panelDock.Name = "panelDock";
            this.panelDock.Size = new System.Drawing.Size(614, 483);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnBack.AutoSize = true;
            this.btnBack.Location = new System.Drawing.Point(9, 632);
            this.btnBack.MinimumSize = new System.Drawing.Size(144, 32);
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // AdvancedSoftwareSettingsPanel1
            // 
            this.Controls.Add(this.panelDock);
            this.Controls.Add(this.panelNavigation);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.lblStatus);
            this.Name = "AdvancedSoftwareSettingsPanel1";
            this.Size = new System.Drawing.Size(1012, 688);
            this.VisibleChanged += new System.EventHandler(this.AdvancedSoftwareSettingsPanel1_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
