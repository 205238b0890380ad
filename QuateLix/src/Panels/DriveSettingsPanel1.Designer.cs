namespace QuateLix.Panels
{
    partial class DriveSettingsPanel1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveSettingsPanel1));
            this.btnBack = new QuateLix.Controls.PrimaryButton();
            this.lblStatus = new QuateLix.Controls.NotificationLabel();
            this.btnHome = new QuateLix.Controls.PrimaryButton();
            this.btnSetLabel = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnSetSecurity = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnRegister = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnDiagnostics = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnSleepTimer = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnEraseDrive = new QuateLix.Controls.TertiaryNavigationButton();
            this.lblTestrunTime = new QuateLix.Controls.BodyTextLabel();
            this.pbProgress = new QuateLix.Controls.ProgressBar();
            this.ecoDrivePanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SystemDrive = new QuateLix.Controls.EcosystemDrive();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ApolloDrive = new QuateLix.Controls.EcosystemDrive();
            this.panelNavigation = new System.Windows.Forms.TableLayoutPanel();
            this.registerOK = new System.Windows.Forms.PictureBox();
            this.setSecurityOK = new System.Windows.Forms.PictureBox();
            this.setLabelOK = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnVirtualCD = new QuateLix.Controls.TertiaryNavigationButton();
            this.panelDock = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblAboutYourDrive = new QuateLix.Controls.SmallHeaderLabel();
            this.lblProductName = new QuateLix.Controls.SmallTextLabel();
            this.lblSerialNumber = new QuateLix.Controls.SmallTextLabel();
            this.lblSizeOfDrive = new QuateLix.Controls.SmallTextLabel();
            this.lblOS = new QuateLix.Controls.SmallTextLabel();
            this.lblFirmwareVersion = new QuateLix.Controls.SmallTextLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panelLine = new System.Windows.Forms.Panel();
            this.ecoDrivePanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.registerOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.setSecurityOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.setLabelOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pictureBox2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.AutoSize = true;
            this.btnBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnBack.Location = new System.Drawing.Point(9, 671);
            this.btnBack.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnBack.MinimumSize = new System.Drawing.Size(144, 32);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(144, 32);
            this.btnBack.TabIndex = 14;
            this.btnBack.Text = "Back to Welcome";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 11);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(41, 16);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Drive";
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHome.AutoSize = true;
            this.btnHome.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnHome.Location = new System.Drawing.Point(845, 671);
            this.btnHome.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnHome.MinimumSize = new System.Drawing.Size(144, 32);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(144, 32);
            this.btnHome.TabIndex = 46;
            this.btnHome.Text = "Home";
            this.btnHome.Click += new System.EventHandler(this.OnContinueToHome);
            // 
            // btnSetLabel
            // 
            this.btnSetLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSetLabel.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnSetLabel.Location = new System.Drawing.Point(35, 0);
            this.btnSetLabel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 5);
            this.btnSetLabel.Name = "btnSetLabel";
            this.btnSetLabel.Normal = null;
            this.btnSetLabel.Pressed = null;
            this.btnSetLabel.Rollover = null;
            this.btnSetLabel.Size = new System.Drawing.Size(158, 27);
            this.btnSetLabel.TabIndex = 0;
            this.btnSetLabel.TabStop = true;
            this.btnSetLabel.Tag = "";
            this.btnSetLabel.Text = "Set Label";
            this.btnSetLabel.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // btnSetSecurity
            // 
            this.btnSetSecurity.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSetSecurity.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnSetSecurity.Location = new System.Drawing.Point(35, 36);
            this.btnSetSecurity.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnSetSecurity.Name = "btnSetSecurity";
            this.btnSetSecurity.Normal = null;
            this.btnSetSecurity.Pressed = null;
            this.btnSetSecurity.Rollover = null;
            this.btnSetSecurity.Size = new System.Drawing.Size(158, 27);
            this.btnSetSecurity.TabIndex = 1;
            this.btnSetSecurity.Tag = "";
            this.btnSetSecurity.Text = "Set Security";
            this.btnSetSecurity.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnRegister.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnRegister.Location = new System.Drawing.Point(35, 72);
            this.btnRegister.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Normal = null;
            this.btnRegister.Pressed = null;
            this.btnRegister.Rollover = null;
            this.btnRegister.Size = new System.Drawing.Size(158, 27);
            this.btnRegister.TabIndex = 2;
            this.btnRegister.Tag = "";
            this.btnRegister.Text = "Register";
            this.btnRegister.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // btnDiagnostics
            // 
            this.btnDiagnostics.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnDiagnostics.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnDiagnostics.Location = new System.Drawing.Point(35, 108);
            this.btnDiagnostics.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnDiagnostics.Name = "btnDiagnostics";
            this.btnDiagnostics.Normal = null;
            this.btnDiagnostics.Pressed = null;
            this.btnDiagnostics.Rollover = null;
            this.btnDiagnostics.Size = new System.Drawing.Size(158, 27);
            this.btnDiagnostics.TabIndex = 3;
            this.btnDiagnostics.Text = "Diagnostics";
            this.btnDiagnostics.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // btnSleepTimer
            // 
            this.btnSleepTimer.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSleepTimer.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnSleepTimer.Location = new System.Drawing.Point(35, 144);
            this.btnSleepTimer.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnSleepTimer.Name = "btnSleepTimer";
            this.btnSleepTimer.Normal = null;
            this.btnSleepTimer.Pressed = null;
            this.btnSleepTimer.Rollover = null;
            this.btnSleepTimer.Size = new System.Drawing.Size(158, 27);
            this.btnSleepTimer.TabIndex = 4;
            this.btnSleepTimer.Text = "Set Sleeper Timer";
            this.btnSleepTimer.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // btnEraseDrive
            // 
            this.btnEraseDrive.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnEraseDrive.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnEraseDrive.Location = new System.Drawing.Point(35, 180);
            this.btnEraseDrive.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnEraseDrive.Name = "btnEraseDrive";
            this.btnEraseDrive.Normal = null;
            this.btnEraseDrive.Pressed = null;
            this.btnEraseDrive.Rollover = null;
            this.btnEraseDrive.Size = new System.Drawing.Size(158, 27);
            this.btnEraseDrive.TabIndex = 5;
            this.btnEraseDrive.Text = "Erase Drive";
            this.btnEraseDrive.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // lblTestrunTime
            // 
            this.lblTestrunTime.AutoSize = true;
            this.lblTestrunTime.Location = new System.Drawing.Point(490, 10);
            this.lblTestrunTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTestrunTime.Name = "lblTestrunTime";
            this.lblTestrunTime.Size = new System.Drawing.Size(97, 15);
            this.lblTestrunTime.TabIndex = 5;
            this.lblTestrunTime.Text = "Time remaining.";
            this.lblTestrunTime.Visible = false;
            // 
            // pbProgress
            // 
            this.pbProgress.Interval = 10;
            this.pbProgress.Location = new System.Drawing.Point(514, 11);
            this.pbProgress.Maximum = ((long)(100));
            this.pbProgress.Minimum = ((long)(0));
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(144, 11);
            this.pbProgress.Stepping = 2;
            this.pbProgress.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPollPulsing;
            this.pbProgress.TabIndex = 4;
            this.pbProgress.Value = ((long)(0));
            this.pbProgress.Visible = false;
            // 
            // ecoDrivePanel
            // 
            this.ecoDrivePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ecoDrivePanel.BackColor = System.Drawing.Color.Transparent;
            this.ecoDrivePanel.ColumnCount = 4;
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ecoDrivePanel.Controls.Add(this.panel2, 1, 0);
            this.ecoDrivePanel.Controls.Add(this.panel3, 3, 0);
            this.ecoDrivePanel.Location = new System.Drawing.Point(0, 0);
            this.ecoDrivePanel.Name = "ecoDrivePanel";
            this.ecoDrivePanel.RowCount = 1;
            this.ecoDrivePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ecoDrivePanel.Size = new System.Drawing.Size(526, 111);
            this.ecoDrivePanel.TabIndex = 52;
            // 
            // panel2
            // 
            this.panel2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.panel2.AutoSize = true;
            this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel2.Controls.Add(this.SystemDrive);
            this.panel2.Location = new System.Drawing.Point(38, 3);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(138, 105);
            this.panel2.TabIndex = 2;
            // 
            // SystemDrive
            // 
            this.SystemDrive.Checked = false;
            this.SystemDrive.DriveType = QuateLix.Pridetec.ValraVexTypes.Unknown;
            this.SystemDrive.Gauge = null;
            this.SystemDrive.Location = new System.Drawing.Point(0, 0);
            this.SystemDrive.Name = "SystemDrive";
            this.SystemDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("SystemDrive.NormalImage")));
            this.SystemDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Desktop;
            this.SystemDrive.SelectedImage = null;
            this.SystemDrive.Size = new System.Drawing.Size(138, 105);
            this.SystemDrive.TabIndex = 1;
            this.SystemDrive.Text = "System Drive";
            this.SystemDrive.UseVisualStyleBackColor = false;
            // 
            // panel3
            // 
            this.panel3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.panel3.AutoSize = true;
            this.panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel3.Controls.Add(this.ApolloDrive);
            this.panel3.Location = new System.Drawing.Point(379, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(138, 105);
            this.panel3.TabIndex = 3;
            // 
            // ApolloDrive
            // 
            this.ApolloDrive.Checked = false;
            this.ApolloDrive.DriveType = QuateLix.Pridetec.ValraVexTypes.Unknown;
            this.ApolloDrive.Gauge = null;
            this.ApolloDrive.Location = new System.Drawing.Point(0, 0);
            this.ApolloDrive.Name = "ecosystemDrive2";
            this.ApolloDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("ApolloDrive.NormalImage")));
            this.ApolloDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Drive;
            this.ApolloDrive.SelectedImage = null;
            this.ApolloDrive.Size = new System.Drawing.Size(138, 105);
            this.ApolloDrive.TabIndex = 2;
            this.ApolloDrive.Text = "Destination Drive";
            this.ApolloDrive.UseVisualStyleBackColor = false;
            // 
            // panelNavigation
            // 
            this.panelNavigation.AutoSize = true;
            this.panelNavigation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelNavigation.BackColor = System.Drawing.Color.Transparent;
            this.panelNavigation.ColumnCount = 2;
            this.panelNavigation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelNavigation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelNavigation.Controls.Add(this.btnSetLabel, 1, 0);
            this.panelNavigation.Controls.Add(this.btnSetSecurity, 1, 1);
            this.panelNavigation.Controls.Add(this.btnRegister, 1, 2);
            this.panelNavigation.Controls.Add(this.btnDiagnostics, 1, 3);
            this.panelNavigation.Controls.Add(this.btnSleepTimer, 1, 4);
            this.panelNavigation.Controls.Add(this.btnEraseDrive, 1, 5);
            this.panelNavigation.Controls.Add(this.registerOK, 0, 2);
            this.panelNavigation.Controls.Add(this.setSecurityOK, 0, 1);
            this.panelNavigation.Controls.Add(this.setLabelOK, 0, 0);
            this.panelNavigation.Controls.Add(this.panel1, 0, 5);
            this.panelNavigation.Controls.Add(this.btnVirtualCD, 1, 6);
            this.panelNavigation.Location = new System.Drawing.Point(0, 132);
            this.panelNavigation.Name = "panelNavigation";
            this.panelNavigation.RowCount = 7;
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panelNavigation.Size = new System.Drawing.Size(193, 248);
            this.panelNavigation.TabIndex = 57;
            // 
            // registerOK
            // 
            this.registerOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.registerOK.BackColor = System.Drawing.Color.Transparent;
            this.registerOK.Image = ((System.Drawing.Image)(resources.GetObject("registerOK.Image")));
            this.registerOK.Location = new System.Drawing.Point(0, 74);
            this.registerOK.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.registerOK.Name = "registerOK";
            this.registerOK.Size = new System.Drawing.Size(27, 24);
            this.registerOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.registerOK.TabIndex = 46;
            this.registerOK.TabStop = false;
            this.registerOK.Visible = false;
            // 
            // setSecurityOK
            // 
            this.setSecurityOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.setSecurityOK.BackColor = System.Drawing.Color.Transparent;
            this.setSecurityOK.Image = ((System.Drawing.Image)(resources.GetObject("setSecurityOK.Image")));
            this.setSecurityOK.Location = new System.Drawing.Point(0, 38);
            this.setSecurityOK.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.setSecurityOK.Name = "setSecurityOK";
            this.setSecurityOK.Size = new System.Drawing.Size(27, 24);
            this.setSecurityOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.setSecurityOK.TabIndex = 45;
            this.setSecurityOK.TabStop = false;
            this.setSecurityOK.Visible = false;
            // 
            // setLabelOK
            // 
            this.setLabelOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.setLabelOK.BackColor = System.Drawing.Color.Transparent;
            this.setLabelOK.Image = global::QuateLix.Properties.Resources.Checkmark;
            this.setLabelOK.Location = new System.Drawing.Point(0, 2);
            this.setLabelOK.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.setLabelOK.Name = "setLabelOK";
            this.setLabelOK.Size = new System.Drawing.Size(27, 24);
            this.setLabelOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.setLabelOK.TabIndex = 44;
            this.setLabelOK.TabStop = false;
            this.setLabelOK.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panel1.Location = new System.Drawing.Point(0, 182);
            this.panel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(27, 24);
            this.panel1.TabIndex = 47;
            // 
            // btnVirtualCD
            // 
            this.btnVirtualCD.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnVirtualCD.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnVirtualCD.Location = new System.Drawing.Point(35, 216);
            this.btnVirtualCD.Margin = new System.Windows.Forms.Padding(5, 3, 0, 3);
            this.btnVirtualCD.Name = "btnVirtualCD";
            this.btnVirtualCD.Normal = null;
            this.btnVirtualCD.Pressed = null;
            this.btnVirtualCD.Rollover = null;
            this.btnVirtualCD.Size = new System.Drawing.Size(158, 27);
            this.btnVirtualCD.TabIndex = 48;
            this.btnVirtualCD.Text = "Virtual CD";
            this.btnVirtualCD.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // panelDock
            // 
            this.panelDock.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDock.AutoSize = true;
            this.panelDock.BackColor = System.Drawing.Color.Transparent;
            this.panelDock.Location = new System.Drawing.Point(350, 132);
            this.panelDock.Name = "panelDock";
            this.panelDock.Size = new System.Drawing.Size(614, 483);
            this.panelDock.TabIndex = 59;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.Checkmark;
            this.pictureBox1.InitialImage = global::QuateLix.Properties.Resources.Checkmark;
            this.pictureBox1.Location = new System.Drawing.Point(454, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(27, 24);
            this.pictureBox1.TabIndex = 43;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // btnInfo
            // 
            this.btnInfo.BorderColor = System.Drawing.Color.DarkBlue;
            this.btnInfo.FocusRectangleEnabled = true;
            this.btnInfo.ForeColor = System.Drawing.Color.White;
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
            this.btnInfo.Location = new System.Drawing.Point(962, 6);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBox2.Controls.Add(this.flowLayoutPanel1);
            this.pictureBox2.Image = global::QuateLix.Properties.Resources.SP_Book_Best;
            this.pictureBox2.Location = new System.Drawing.Point(0, 132);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(325, 485);
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblAboutYourDrive);
            this.flowLayoutPanel1.Controls.Add(this.lblProductName);
            this.flowLayoutPanel1.Controls.Add(this.lblSerialNumber);
            this.flowLayoutPanel1.Controls.Add(this.lblSizeOfDrive);
            this.flowLayoutPanel1.Controls.Add(this.lblOS);
            this.flowLayoutPanel1.Controls.Add(this.lblFirmwareVersion);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 381);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(311, 98);
            this.flowLayoutPanel1.TabIndex = 48;
            // 
            // lblAboutYourDrive
            // 
            this.lblAboutYourDrive.AutoSize = true;
            this.lblAboutYourDrive.Location = new System.Drawing.Point(2, 2);
            this.lblAboutYourDrive.Margin = new System.Windows.Forms.Padding(2);
            this.lblAboutYourDrive.Name = "lblAboutYourDrive";
            this.lblAboutYourDrive.Size = new System.Drawing.Size(164, 14);
            this.lblAboutYourDrive.TabIndex = 49;
            this.lblAboutYourDrive.Text = "Information about your drive";
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Location = new System.Drawing.Point(2, 18);
            this.lblProductName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.ShowDimFont = false;
            this.lblProductName.Size = new System.Drawing.Size(77, 13);
            this.lblProductName.TabIndex = 50;
            this.lblProductName.Text = "Product Name:";
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.Location = new System.Drawing.Point(2, 31);
            this.lblSerialNumber.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.ShowDimFont = false;
            this.lblSerialNumber.Size = new System.Drawing.Size(78, 13);
            this.lblSerialNumber.TabIndex = 51;
            this.lblSerialNumber.Text = "Serial Number:";
            // 
            // lblSizeOfDrive
            // 
            this.lblSizeOfDrive.AutoSize = true;
            this.lblSizeOfDrive.Location = new System.Drawing.Point(2, 44);
            this.lblSizeOfDrive.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSizeOfDrive.Name = "lblSizeOfDrive";
            this.lblSizeOfDrive.ShowDimFont = false;
            this.lblSizeOfDrive.Size = new System.Drawing.Size(70, 13);
            this.lblSizeOfDrive.TabIndex = 52;
            this.lblSizeOfDrive.Text = "Size of Drive:";
            // 
            // lblOS
            // 
            this.lblOS.AutoEllipsis = true;
            this.lblOS.AutoSize = true;
            this.lblOS.Location = new System.Drawing.Point(2, 57);
            this.lblOS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOS.MaximumSize = new System.Drawing.Size(340, 0);
            this.lblOS.Name = "lblOS";
            this.lblOS.ShowDimFont = false;
            this.lblOS.Size = new System.Drawing.Size(94, 13);
            this.lblOS.TabIndex = 53;
            this.lblOS.Text = "Operating System:";
            // 
            // lblFirmwareVersion
            // 
            this.lblFirmwareVersion.AutoSize = true;
            this.lblFirmwareVersion.Location = new System.Drawing.Point(2, 70);
            this.lblFirmwareVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblFirmwareVersion.Name = "lblFirmwareVersion";
            this.lblFirmwareVersion.ShowDimFont = false;
            this.lblFirmwareVersion.Size = new System.Drawing.Size(96, 13);
            this.lblFirmwareVersion.TabIndex = 54;
            this.lblFirmwareVersion.Text = "Firmware Revision:";
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.AutoScroll = true;
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Controls.Add(this.panelLine);
            this.panel4.Controls.Add(this.panelDock);
            this.panel4.Controls.Add(this.panelNavigation);
            this.panel4.Controls.Add(this.ecoDrivePanel);
            this.panel4.Controls.Add(this.pictureBox2);
            this.panel4.Location = new System.Drawing.Point(3, 37);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(987, 622);
            this.panel4.TabIndex = 61;
            this.panel4.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScrollWorkArea);
            // 
            // panelLine
            // 
            this.panelLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelLine.BackColor = System.Drawing.Color.FromArgb(178, 178, 178);
            this.panelLine.Location = new System.Drawing.Point(337, 132);
            this.panelLine.Margin = new System.Windows.Forms.Padding(58, 0, 58, 0);
            this.panelLine.MaximumSize = new System.Drawing.Size(1, 0);
            this.panelLine.Name = "panelLine";
            this.panelLine.Size = new System.Drawing.Size(1, 478);
            this.panelLine.TabIndex = 60;
            // 
            // DriveSettingsPanel1
            // 
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.lblTestrunTime);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnInfo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DriveSettingsPanel1";
            this.Size = new System.Drawing.Size(998, 710);
            this.Enter += new System.EventHandler(this.DriveSettingsPanel1_Enter);
            this.ecoDrivePanel.ResumeLayout(false);
            this.ecoDrivePanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.registerOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.setSecurityOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.setLabelOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.pictureBox2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox2;
        private QuateLix.Controls.InfoButton btnInfo;
        private QuateLix.Controls.NotificationLabel lblStatus;
        private QuateLix.Controls.PrimaryButton btnBack;
        private QuateLix.Controls.ProgressBar pbProgress;
        private System.Windows.Forms.PictureBox pictureBox1;
        private QuateLix.Controls.BodyTextLabel lblTestrunTime;
        private QuateLix.Controls.PrimaryButton btnHome;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private QuateLix.Controls.SmallHeaderLabel lblAboutYourDrive;
        private QuateLix.Controls.SmallTextLabel lblProductName;
        private QuateLix.Controls.SmallTextLabel lblSerialNumber;
        private QuateLix.Controls.SmallTextLabel lblSizeOfDrive;
        private QuateLix.Controls.SmallTextLabel lblOS;
        private QuateLix.Controls.SmallTextLabel lblFirmwareVersion;
        private System.Windows.Forms.TableLayoutPanel ecoDrivePanel;
        private System.Windows.Forms.Panel panel2;
        private QuateLix.Controls.EcosystemDrive SystemDrive;
        private System.Windows.Forms.Panel panel3;
        private QuateLix.Controls.EcosystemDrive ApolloDrive;
        private System.Windows.Forms.PictureBox registerOK;
        private System.Windows.Forms.PictureBox setSecurityOK;
        private System.Windows.Forms.PictureBox setLabelOK;
        private System.Windows.Forms.TableLayoutPanel panelNavigation;
        private QuateLix.Controls.TertiaryNavigationButton btnSetLabel;
        private QuateLix.Controls.TertiaryNavigationButton btnSetSecurity;
        private QuateLix.Controls.TertiaryNavigationButton btnRegister;
        private QuateLix.Controls.TertiaryNavigationButton btnDiagnostics;
        private QuateLix.Controls.TertiaryNavigationButton btnSleepTimer;
        private QuateLix.Controls.TertiaryNavigationButton btnEraseDrive;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelDock;
        private QuateLix.Controls.TertiaryNavigationButton btnVirtualCD;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panelLine;
    }
}
