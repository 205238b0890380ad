namespace QuateLix.Retrieve
{
    partial class Retrieval
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Retrieval));
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.ecoSystem = new System.Windows.Forms.Panel();
            this.panelRetrievalFlow = new System.Windows.Forms.Panel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBackupArrow = new System.Windows.Forms.PictureBox();
            this.panelDestination = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDestinationPartition = new QuateLix.Controls.EcosystemVolumeNameLabel();
            this.DestinationDrive = new QuateLix.Controls.EcosystemDrive();
            this.panelSystem = new System.Windows.Forms.Panel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSystemPartition = new QuateLix.Controls.EcosystemVolumeNameLabel();
            this.SystemDrive = new QuateLix.Controls.EcosystemDrive();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.retrieveProgress = new QuateLix.Controls.ProgressBar();
            this.pictureOK = new System.Windows.Forms.PictureBox();
            this.panel17 = new System.Windows.Forms.Panel();
            this.lblStatus = new QuateLix.Controls.NotificationLabel();
            this.pictureWarning = new System.Windows.Forms.PictureBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblWarning = new QuateLix.Controls.NotificationLabel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.lnkViewFiles = new QuateLix.Controls.Hyperlink();
            this.btnFlowBack = new QuateLix.Controls.PrimaryButton();
            this.btnFlowNext = new QuateLix.Controls.PrimaryButton();
            this.ecoSystem.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackupArrow)).BeginInit();
            this.panelDestination.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelSystem.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureOK)).BeginInit();
            this.panel17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).BeginInit();
            this.panel4.SuspendLayout();
            this.panel8.SuspendLayout();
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
            this.btnInfo.Location = new System.Drawing.Point(962, 6);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.OnInfo);
            // 
            // ecoSystem
            // 
            this.ecoSystem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ecoSystem.AutoScroll = true;
            this.ecoSystem.BackColor = System.Drawing.Color.Transparent;
            this.ecoSystem.Controls.Add(this.panelRetrievalFlow);
            this.ecoSystem.Controls.Add(this.panelTop);
            this.ecoSystem.Location = new System.Drawing.Point(0, 40);
            this.ecoSystem.Margin = new System.Windows.Forms.Padding(0);
            this.ecoSystem.Name = "ecoSystem";
            this.ecoSystem.Size = new System.Drawing.Size(998, 619);
            this.ecoSystem.TabIndex = 35;
            this.ecoSystem.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScrollWorkArea);
            // 
            // panelRetrievalFlow
            // 
            this.panelRetrievalFlow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelRetrievalFlow.Location = new System.Drawing.Point(0, 136);
            this.panelRetrievalFlow.Margin = new System.Windows.Forms.Padding(0);
            this.panelRetrievalFlow.Name = "panelRetrievalFlow";
            this.panelRetrievalFlow.Size = new System.Drawing.Size(997, 459);
            this.panelRetrievalFlow.TabIndex = 1;
            // 
            // panelTop
            // 
            this.panelTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTop.Controls.Add(this.tableLayoutPanel5);
            this.panelTop.Controls.Add(this.panelDestination);
            this.panelTop.Controls.Add(this.panelSystem);
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(100, 0, 100, 0);
            this.panelTop.Size = new System.Drawing.Size(998, 136);
            this.panelTop.TabIndex = 0;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.Controls.Add(this.pictureBackupArrow, 0, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(238, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 68.84058F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 31.15942F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(522, 136);
            this.tableLayoutPanel5.TabIndex = 52;
            // 
            // pictureBackupArrow
            // 
            this.pictureBackupArrow.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBackupArrow.Image = ((System.Drawing.Image)(resources.GetObject("pictureBackupArrow.Image")));
            this.pictureBackupArrow.Location = new System.Drawing.Point(3, 27);
            this.pictureBackupArrow.Name = "pictureBackupArrow";
            this.pictureBackupArrow.Size = new System.Drawing.Size(516, 38);
            this.pictureBackupArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBackupArrow.TabIndex = 50;
            this.pictureBackupArrow.TabStop = false;
            // 
            // panelDestination
            // 
            this.panelDestination.AutoSize = true;
            this.panelDestination.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelDestination.Controls.Add(this.tableLayoutPanel2);
            this.panelDestination.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDestination.Location = new System.Drawing.Point(760, 0);
            this.panelDestination.Name = "panelDestination";
            this.panelDestination.Size = new System.Drawing.Size(138, 136);
            this.panelDestination.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.lblDestinationPartition, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.DestinationDrive, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(138, 136);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // lblDestinationPartition
            // 
            this.lblDestinationPartition.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblDestinationPartition.AutoSize = true;
            this.lblDestinationPartition.Location = new System.Drawing.Point(57, 120);
            this.lblDestinationPartition.Margin = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.lblDestinationPartition.Name = "lblPartition";
            this.lblDestinationPartition.Size = new System.Drawing.Size(24, 16);
            this.lblDestinationPartition.TabIndex = 5;
            this.lblDestinationPartition.Text = "c:\\";
            this.lblDestinationPartition.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // DestinationDrive
            // 
            this.DestinationDrive.Checked = false;
            this.DestinationDrive.DriveType = QuateLix.Pridetec.ValraVexTypes.MyPassportElite;
            this.DestinationDrive.Gauge = null;
            this.DestinationDrive.Location = new System.Drawing.Point(0, 0);
            this.DestinationDrive.Name = "DestinationDrive";
            this.DestinationDrive.NormalImage = ((System.Drawing.Image)(resources.GetObject("DestinationDrive.NormalImage")));
            this.DestinationDrive.Picture = QuateLix.Controls.EcosystemDrive.PictureType.Drive;
            this.DestinationDrive.SelectedImage = ((System.Drawing.Image)(resources.GetObject("DestinationDrive.SelectedImage")));
            this.DestinationDrive.Size = new System.Drawing.Size(138, 104);
            this.DestinationDrive.TabIndex = 6;
            this.DestinationDrive.Text = "Destination Drive";
            this.DestinationDrive.UseVisualStyleBackColor = false;
            // 
            // panelSystem
            // 
            this.panelSystem.AutoSize = true;
            this.panelSystem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelSystem.Controls.Add(this.tableLayoutPanel4);
            this.panelSystem.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSystem.Location = new System.Drawing.Point(100, 0);
            this.panelSystem.Name = "panelSystem";
            this.panelSystem.Size = new System.Drawing.Size(138, 136);
            this.panelSystem.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.lblSystemPartition, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.SystemDrive, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(138, 136);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // lblSystemPartition
            // 
            this.lblSystemPartition.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSystemPartition.AutoSize = true;
            this.lblSystemPartition.Location = new System.Drawing.Point(57, 120);
            this.lblSystemPartition.Margin = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.lblSystemPartition.Name = "lblPartition";
            this.lblSystemPartition.Size = new System.Drawing.Size(24, 16);
            this.lblSystemPartition.TabIndex = 5;
            this.lblSystemPartition.Text = "c:\\";
            this.lblSystemPartition.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.SystemDrive.Size = new System.Drawing.Size(138, 104);
            this.SystemDrive.TabIndex = 6;
            this.SystemDrive.Text = "System Drive";
            this.SystemDrive.UseVisualStyleBackColor = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel3.Controls.Add(this.panel1);
            this.flowLayoutPanel3.Controls.Add(this.panel7);
            this.flowLayoutPanel3.Controls.Add(this.panel2);
            this.flowLayoutPanel3.Controls.Add(this.panel3);
            this.flowLayoutPanel3.Controls.Add(this.panel10);
            this.flowLayoutPanel3.Controls.Add(this.panel5);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(919, 31);
            this.flowLayoutPanel3.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 0;
            // 
            // panel7
            // 
            this.panel7.AutoSize = true;
            this.panel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel7.Location = new System.Drawing.Point(9, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(0, 0);
            this.panel7.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(15, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(0, 0);
            this.panel2.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(21, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(0, 0);
            this.panel3.TabIndex = 2;
            // 
            // panel10
            // 
            this.panel10.AutoSize = true;
            this.panel10.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel10.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel10.Location = new System.Drawing.Point(27, 3);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(0, 0);
            this.panel10.TabIndex = 8;
            // 
            // panel5
            // 
            this.panel5.AutoSize = true;
            this.panel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(33, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(0, 0);
            this.panel5.TabIndex = 10;
            // 
            // panel6
            // 
            this.panel6.AutoSize = true;
            this.panel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(0, 0);
            this.panel6.TabIndex = 11;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 1, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 1);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(925, 37);
            this.tableLayoutPanel3.TabIndex = 37;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.panel16);
            this.flowLayoutPanel2.Controls.Add(this.pictureOK);
            this.flowLayoutPanel2.Controls.Add(this.panel17);
            this.flowLayoutPanel2.Controls.Add(this.pictureWarning);
            this.flowLayoutPanel2.Controls.Add(this.panel4);
            this.flowLayoutPanel2.Controls.Add(this.panel8);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(2, 3);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(920, 31);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // panel16
            // 
            this.panel16.AutoSize = true;
            this.panel16.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel16.Controls.Add(this.retrieveProgress);
            this.panel16.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel16.Location = new System.Drawing.Point(3, 3);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(147, 25);
            this.panel16.TabIndex = 0;
            // 
            // retrieveProgress
            // 
            this.retrieveProgress.Interval = 50;
            this.retrieveProgress.Location = new System.Drawing.Point(0, 7);
            this.retrieveProgress.Maximum = ((long)(100));
            this.retrieveProgress.Minimum = ((long)(0));
            this.retrieveProgress.Name = "retrieveProgress";
            this.retrieveProgress.Size = new System.Drawing.Size(144, 11);
            this.retrieveProgress.Stepping = 2;
            this.retrieveProgress.Style = QuateLix.Controls.ProgressBar.ProgressBarStyle.BarberPoll;
            this.retrieveProgress.TabIndex = 28;
            this.retrieveProgress.Value = ((long)(0));
            this.retrieveProgress.Visible = false;
            // 
            // pictureOK
            // 
            this.pictureOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureOK.Image")));
            this.pictureOK.Location = new System.Drawing.Point(156, 3);
            this.pictureOK.Name = "pictureOK";
            this.pictureOK.Size = new System.Drawing.Size(27, 24);
            this.pictureOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureOK.TabIndex = 0;
            this.pictureOK.TabStop = false;
            this.pictureOK.Visible = false;
            // 
            // panel17
            // 
            this.panel17.AutoSize = true;
            this.panel17.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel17.Controls.Add(this.lblStatus);
            this.panel17.Location = new System.Drawing.Point(186, 3);
            this.panel17.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel17.Name = "panel17";
            this.panel17.Size = new System.Drawing.Size(20, 20);
            this.panel17.TabIndex = 4;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(0, 4);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(20, 16);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "...";
            // 
            // pictureWarning
            // 
            this.pictureWarning.Image = ((System.Drawing.Image)(resources.GetObject("pictureWarning.Image")));
            this.pictureWarning.Location = new System.Drawing.Point(212, 3);
            this.pictureWarning.Name = "pictureWarning";
            this.pictureWarning.Size = new System.Drawing.Size(28, 25);
            this.pictureWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureWarning.TabIndex = 6;
            this.pictureWarning.TabStop = false;
            this.pictureWarning.Visible = false;
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel4.Controls.Add(this.lblWarning);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.Location = new System.Drawing.Point(246, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(64, 25);
            this.panel4.TabIndex = 10;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(0, 4);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(61, 16);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = "Warning";
            // 
            // panel8
            // 
            this.panel8.AutoSize = true;
            this.panel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel8.Controls.Add(this.lnkViewFiles);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(316, 3);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(24, 25);
            this.panel8.TabIndex = 11;
            // 
            // lnkViewFiles
            // 
            this.lnkViewFiles.AutoSize = true;
            this.lnkViewFiles.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(143)))), ((int)(((byte)(187)))));
            this.lnkViewFiles.Location = new System.Drawing.Point(3, 4);
            this.lnkViewFiles.Name = "lnkViewFiles";
            this.lnkViewFiles.Size = new System.Drawing.Size(18, 17);
            this.lnkViewFiles.TabIndex = 13;
            this.lnkViewFiles.TabStop = true;
            this.lnkViewFiles.Text = "V";
            this.lnkViewFiles.Visible = false;
            this.lnkViewFiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnViewFilesLinkClicked);
            // 
            // btnFlowBack
            // 
            this.btnFlowBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFlowBack.AutoSize = true;
            this.btnFlowBack.Location = new System.Drawing.Point(14, 671);
            this.btnFlowBack.Name = "primaryButton1";
            this.btnFlowBack.Size = new System.Drawing.Size(200, 32);
            this.btnFlowBack.TabIndex = 39;
            this.btnFlowBack.Text = "Back";
            this.btnFlowBack.Click += new System.EventHandler(this.OnRetrivalFlowBack);
            // 
            // btnFlowNext
            // 
            this.btnFlowNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFlowNext.AutoSize = true;
            this.btnFlowNext.Location = new System.Drawing.Point(789, 671);
            this.btnFlowNext.Name = "primaryButton1";
            this.btnFlowNext.Size = new System.Drawing.Size(200, 32);
            this.btnFlowNext.TabIndex = 40;
            this.btnFlowNext.Text = "Next";
            this.btnFlowNext.Click += new System.EventHandler(this.OnRetrivalFlowNext);
            // 
            // Retrieval
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnFlowNext);
            this.Controls.Add(this.btnFlowBack);
            this.Controls.Add(this.tableLayoutPanel3);
            this.Controls.Add(this.ecoSystem);
            this.Controls.Add(this.btnInfo);
            this.Name = "Retrieval";
            this.Size = new System.Drawing.Size(998, 710);
            this.ecoSystem.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBackupArrow)).EndInit();
            this.panelDestination.ResumeLayout(false);
            this.panelDestination.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelSystem.ResumeLayout(false);
            this.panelSystem.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.panel16.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureOK)).EndInit();
            this.panel17.ResumeLayout(false);
            this.panel17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarning)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private QuateLix.Controls.InfoButton btnInfo;
        private System.Windows.Forms.Panel ecoSystem;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Panel panel16;
        private QuateLix.Controls.ProgressBar retrieveProgress;
        private System.Windows.Forms.PictureBox pictureOK;
        private System.Windows.Forms.Panel panel17;
        private QuateLix.Controls.NotificationLabel lblStatus;
        private System.Windows.Forms.PictureBox pictureWarning;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelDestination;
        private QuateLix.Controls.EcosystemVolumeNameLabel lblDestinationPartition;
        private System.Windows.Forms.Panel panelSystem;
        private QuateLix.Controls.EcosystemVolumeNameLabel lblSystemPartition;
        private System.Windows.Forms.Panel panelRetrievalFlow;
        private QuateLix.Controls.PrimaryButton btnFlowBack;
        private QuateLix.Controls.PrimaryButton btnFlowNext;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel8;
        private QuateLix.Controls.Hyperlink lnkViewFiles;
        private QuateLix.Controls.NotificationLabel lblWarning;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.PictureBox pictureBackupArrow;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private QuateLix.Controls.EcosystemDrive SystemDrive;
        private QuateLix.Controls.EcosystemDrive DestinationDrive;
    }
}
