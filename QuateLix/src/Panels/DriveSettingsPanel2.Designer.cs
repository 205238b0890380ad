namespace  QuateLix.Panels
{
    partial class DriveSettingsPanel2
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


        private  QuateLix.Controls.InfoButton  btnInfo;
        private  QuateLix.Controls.HeaderLabel  lblSoftwareSettings;
        private  QuateLix.Controls.HeaderLabel  lblDriveSettings;
        private  QuateLix.Controls.BodyTextLabel  lblSoftwareBlurb;
        private  QuateLix.Controls.BodyTextLabel  lblDriveBlurb;
        private  QuateLix.Controls.WelcomeButton  btnSetupSoftware;
        private  QuateLix.Controls.WelcomeButton  btnSetupDrive;
        private System.Windows.Forms.TableLayoutPanel ecoDrivePanel;
        private  QuateLix.Controls.EcosystemDrive  SystemDrive;
        private  QuateLix.Controls.EcosystemDrive  ApolloDrive;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelLine;
        
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveSettingsPanel2));
            this.btnInfo = new  QuateLix.Controls.InfoButton ();
            this.lblSoftwareSettings = new  QuateLix.Controls.HeaderLabel ();
            this.lblDriveSettings = new  QuateLix.Controls.HeaderLabel ();
            this.lblSoftwareBlurb = new  QuateLix.Controls.BodyTextLabel ();
            this.lblDriveBlurb = new  QuateLix.Controls.BodyTextLabel ();
            this.btnSetupSoftware = new  QuateLix.Controls.WelcomeButton ();
            this.btnSetupDrive = new  QuateLix.Controls.WelcomeButton ();
            this.ecoDrivePanel = new System.Windows.Forms.TableLayoutPanel();
            this.SystemDrive = new QuateLix.Controls.EcosystemDrive();
            this.ApolloDrive = new QuateLix.Controls.EcosystemDrive();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelLine = new System.Windows.Forms.Panel();
            this.ecoDrivePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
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
            this.btnInfo.Location = new System.Drawing.Point(958, 6);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // lblSoftwareSettings
            // 
            this.lblSoftwareSettings.AutoSize = true;
            this.lblSoftwareSettings.Location = new System.Drawing.Point(66, 149);
            this.lblSoftwareSettings.MaximumSize = new System.Drawing.Size(201, 0);
            this.lblSoftwareSettings.MinimumSize = new System.Drawing.Size( 201, 0);
            this.lblSoftwareSettings.Name = "headerLabel1";
            this.lblSoftwareSettings.Size = new System.Drawing.Size(201, 16);
            this.lblSoftwareSettings.TabIndex = 5;
            this.lblSoftwareSettings.Text = "Software Settings";
            this.lblSoftwareSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDriveSettings
            // 
            this.lblDriveSettings.AutoSize = true;
            this.lblDriveSettings.Location = new System.Drawing.Point(586, 149);
            this.lblDriveSettings.MaximumSize = new System.Drawing.Size(201, 0);
            this.lblDriveSettings.MinimumSize = new System.Drawing.Size( 201, 0);
            this.lblDriveSettings.Name = "lblDriveSettings";
            this.lblDriveSettings.Size = new System.Drawing.Size(201, 16);
            this.lblDriveSettings.TabIndex = 7;
            this.lblDriveSettings.Text = "Drive Settings";
            this.lblDriveSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSoftwareBlurb
            // 
            this.lblSoftwareBlurb.AutoSize = true;
            this.lblSoftwareBlurb.Location = new System.Drawing.Point(40, 180);
            this.lblSoftwareBlurb.MaximumSize = new System.Drawing.Size(260, 0);
            this.lblSoftwareBlurb.MinimumSize = new System.Drawing.Size(201, 0);
            this.lblSoftwareBlurb.Name = "lblSoftwareBlurb";
            this.lblSoftwareBlurb.Size = new System.Drawing.Size(253, 90);            
            this.lblSoftwareBlurb.TabIndex = 9;
            this.lblSoftwareBlurb.Text = resources.GetString("lblSoftwareBlurb.Text");
            this.lblSoftwareBlurb.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDriveBlurb
            // 
            this.lblDriveBlurb.AutoSize = true;
            this.lblDriveBlurb.Location = new System.Drawing.Point(586, 180);
            this.lblDriveBlurb.MaximumSize = new System.Drawing.Size(201, 0);
            this.lblDriveBlurb.MinimumSize = new System.Drawing.Size( 201, 0);
            this.lblDriveBlurb.Name = "lblDriveBlurb";
            this.lblDriveBlurb.Size = new System.Drawing.Size(201, 60);
            this.lblDriveBlurb.TabIndex = 11;
            this.lblDriveBlurb.Text = "Drive Settings options let you secure and register your drive, run diagnostics, set a sleep timer, and erase your drive.";
            this.lblDriveBlurb.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnSetupSoftware
            // 
            this.btnSetupSoftware.AutoSize = true;
            this.btnSetupSoftware.Location = new System.Drawing.Point(90, 270);
            this.btnSetupSoftware.Name = "btnSetupSoftware";
            this.btnSetupSoftware.Size = new System.Drawing.Size(152, 66);            
            this.btnSetupSoftware.TabIndex = 13;
            this.btnSetupSoftware.Text = "Set Up Software";
            this.btnSetupSoftware.Click += new System.EventHandler(this.btnSetupSoftware_Click);
            // 
            // btnSetupDrive
            // 
            this.btnSetupDrive.AutoSize = true;
            this.btnSetupDrive.Location = new System.Drawing.Point(612, 270);            
            this.btnSetupDrive.Name = "btnSetupDrive";
            this.btnSetupDrive.Size = new System.Drawing.Size(152, 66);
            this.btnSetupDrive.TabIndex = 14;
            this.btnSetupDrive.Text = "Set Up Drive";
            this.btnSetupDrive.Click += new System.EventHandler(this.btnSetupDrive_Click);
            // 
            // ecoDrivePanel
            // 
            this.ecoDrivePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ecoDrivePanel.BackColor = System.Drawing.Color.Transparent;
            this.ecoDrivePanel.ColumnCount = 3;
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 320F));
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 144F));
            this.ecoDrivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ecoDrivePanel.Controls.Add(this.SystemDrive, 0, 0);
            this.ecoDrivePanel.Controls.Add(this.ApolloDrive, 2, 0);
            this.ecoDrivePanel.Location = new System.Drawing.Point(0, 0);
            this.ecoDrivePanel.Name = "ecoDrivePanel";
            this.ecoDrivePanel.RowCount = 1;
            this.ecoDrivePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ecoDrivePanel.Size = new System.Drawing.Size(897, 111);            
            this.ecoDrivePanel.TabIndex = 53;
            // 
            // SystemDrive
            // 
            this.SystemDrive.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SystemDrive.Checked = false;
            this.SystemDrive.DriveType = QuateLix.Pridetec.ValraVexTypes.Unknown;
            this.SystemDrive.Gauge = null;
            this.SystemDrive.Location = new System.Drawing.Point(91, 3);
            this.SystemDrive.Name = "SystemDrive";
            this.SystemDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("SystemDrive.NormalImage")));
            this.SystemDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Desktop;
            this.SystemDrive.SelectedImage = null;
            this.SystemDrive.Size = new System.Drawing.Size(138, 105);
            this.SystemDrive.TabIndex = 1;
            this.SystemDrive.Text = "System Drive";
            this.SystemDrive.UseVisualStyleBackColor = false;
            // 
            // ApolloDrive
            // 
            this.ApolloDrive.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ApolloDrive.Checked = false;
            this.ApolloDrive.DriveType = QuateLix.Pridetec.ValraVexTypes.Unknown;
            this.ApolloDrive.Gauge = null;
            this.ApolloDrive.Location = new System.Drawing.Point(611, 3);            
            this.ApolloDrive.Name = "ecosystemDrive2";
            this.ApolloDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("ApolloDrive.NormalImage")));
            this.ApolloDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Drive;
            this.ApolloDrive.SelectedImage = null;
            this.ApolloDrive.Size = new System.Drawing.Size(138, 105);
            this.ApolloDrive.TabIndex = 2;
            this.ApolloDrive.Text = "Destination Drive";
            this.ApolloDrive.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                |System.Windows.Forms.AnchorStyles.Left) 
                |System.Windows.Forms.AnchorStyles.Right);
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.panelLine);
            this.panel1.Controls.Add(this.ecoDrivePanel);
            this.panel1.Controls.Add(this.btnSetupDrive);
            this.panel1.Controls.Add(this.lblSoftwareSettings);
            this.panel1.Controls.Add(this.btnSetupSoftware);
            this.panel1.Controls.Add(this.lblDriveSettings);
            this.panel1.Controls.Add(this.lblDriveBlurb);
            this.panel1.Controls.Add(this.lblSoftwareBlurb);
            this.panel1.Location = new System.Drawing.Point(3, 37);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(992, 621);
            this.panel1.TabIndex = 55;
            this.panel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScrollWorkArea);
            // 
            // panelLine
            // 
            this.panelLine.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                |System.Windows.Forms.AnchorStyles.Left));
            this.panelLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(178)))), ((int)(((byte)(178))))); 
            this.panelLine.Location = new System.Drawing.Point(426, 149);
            this.panelLine.Margin = new System.Windows.Forms.Padding(58, 0, 58, 0);
            this.panelLine.MaximumSize = new System.Drawing.Size(1, 0);
            this.panelLine.Name = "panelLine";
            this.panelLine.Size = new System.Drawing.Size(1, 449);
            this.panelLine.TabIndex = 61;
            // 
            // DriveSettingsPanel2
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnInfo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DriveSettingsPanel2";
            this.Size = new System.Drawing.Size(998, 710);
            this.Load += new System.EventHandler(this.DriveSettingsPanel2_Load);
            this.ecoDrivePanel.ResumeLayout(false);
            this.ecoDrivePanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
