namespace QuateLix.Controls
{
    partial class DiskGauge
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelDriveContents = new System.Windows.Forms.Panel();
            this.informationTable = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txtDriveMessage = new QuateLix.Controls.StandardTextLabel();
            this.txtLineFeed = new QuateLix.Controls.StandardTextLabel();
            this.txtAdditionalInfo = new QuateLix.Controls.StandardTextLabel();
            this.panelContents = new QuateLix.Controls.DiskGaugeContents();
            this.panelDrive = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblTotalCapacity = new QuateLix.Controls.SmallTextLabel();
            this.lblFreeSpace = new QuateLix.Controls.SmallTextLabel();
            this.toolTip = new QuateLix.Controls.DiskGaugeRollover();
            this.panelDriveContents.SuspendLayout();
            this.informationTable.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelDrive.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDriveContents
            // 
            this.panelDriveContents.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
            this.panelDriveContents.Controls.Add(this.informationTable);
            this.panelDriveContents.Controls.Add(this.panelContents);
            this.panelDriveContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDriveContents.Location = new System.Drawing.Point(6, 6);
            this.panelDriveContents.Name = "panelDriveContents";
            this.panelDriveContents.Size = new System.Drawing.Size(102, 344);
            this.panelDriveContents.TabIndex = 0;
            this.panelDriveContents.SizeChanged += new System.EventHandler(this.OnPanelDriveContentsHeightChanged);
            // 
            // informationTable
            // 
            this.informationTable.BackColor = System.Drawing.Color.Transparent;
            this.informationTable.ColumnCount = 1;
            this.informationTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.informationTable.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.informationTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.informationTable.Location = new System.Drawing.Point(0, 0);
            this.informationTable.Name = "informationTable";
            this.informationTable.RowCount = 1;
            this.informationTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.informationTable.Size = new System.Drawing.Size(102, 344);
            this.informationTable.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.txtDriveMessage, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.txtLineFeed, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.txtAdditionalInfo, 0, 2);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(34, 164);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(33, 15);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // txtDriveMessage
            // 
            this.txtDriveMessage.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtDriveMessage.AutoSize = true;
            this.txtDriveMessage.Location = new System.Drawing.Point(3, 0);
            this.txtDriveMessage.Name = "txtDriveMessage";
            this.txtDriveMessage.ShowDimFont = false;
            this.txtDriveMessage.Size = new System.Drawing.Size(27, 15);
            this.txtDriveMessage.TabIndex = 1;
            this.txtDriveMessage.Text = "Info";
            this.txtDriveMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtLineFeed
            // 
            this.txtLineFeed.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtLineFeed.AutoSize = true;
            this.txtLineFeed.Location = new System.Drawing.Point(40, 15);
            this.txtLineFeed.Name = "txtLineFeed";
            this.txtLineFeed.ShowDimFont = false;
            this.txtLineFeed.Size = new System.Drawing.Size(10, 15);
            this.txtLineFeed.TabIndex = 2;
            this.txtLineFeed.Text = " ";
            this.txtLineFeed.Visible = false;
            // 
            // txtAdditionalInfo
            // 
            this.txtAdditionalInfo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtAdditionalInfo.AutoSize = true;
            this.txtAdditionalInfo.Location = new System.Drawing.Point(3, 15);
            this.txtAdditionalInfo.Name = "txtAdditionalInfo";
            this.txtAdditionalInfo.ShowDimFont = false;
            this.txtAdditionalInfo.Size = new System.Drawing.Size(84, 15);
            this.txtAdditionalInfo.TabIndex = 3;
            this.txtAdditionalInfo.Text = "additional Info";
            this.txtAdditionalInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.txtAdditionalInfo.Visible = false;
            // 
            // panelContents
            // 
            this.panelContents.AutoSize = true;
            this.panelContents.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelContents.BackColor = System.Drawing.Color.Transparent;
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelContents.Location = new System.Drawing.Point(0, 344);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(102, 0);
            this.panelContents.TabIndex = 0;
            // 
            // panelDrive
            // 
            this.panelDrive.BackColor = System.Drawing.Color.Transparent;
            this.panelDrive.Controls.Add(this.panelDriveContents);
            this.panelDrive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDrive.Location = new System.Drawing.Point(3, 15);
            this.panelDrive.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panelDrive.Name = "panelDrive";
            this.panelDrive.Padding = new System.Windows.Forms.Padding(6);
            this.panelDrive.Size = new System.Drawing.Size(114, 356);
            this.panelDrive.TabIndex = 0;
            this.panelDrive.SizeChanged += new System.EventHandler(this.OnPanelDriveSizeChanged);
            this.panelDrive.ClientSizeChanged += new System.EventHandler(this.OnPanelDriveSizeChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblTotalCapacity, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelDrive, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblFreeSpace, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(120, 389);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // lblTotalCapacity
            // 
            this.lblTotalCapacity.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblTotalCapacity.AutoSize = true;
            this.lblTotalCapacity.Location = new System.Drawing.Point(27, 0);
            this.lblTotalCapacity.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.lblTotalCapacity.Name = "lblTotalCapacity";
            this.lblTotalCapacity.ShowDimFont = false;
            this.lblTotalCapacity.Size = new System.Drawing.Size(65, 13);
            this.lblTotalCapacity.TabIndex = 3;
            this.lblTotalCapacity.Text = "Total Space";
            this.lblTotalCapacity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFreeSpace
            // 
            this.lblFreeSpace.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblFreeSpace.AutoSize = true;
            this.lblFreeSpace.Location = new System.Drawing.Point(29, 376);
            this.lblFreeSpace.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lblFreeSpace.Name = "lblFreeSpace";
            this.lblFreeSpace.ShowDimFont = false;
            this.lblFreeSpace.Size = new System.Drawing.Size(61, 13);
            this.lblFreeSpace.TabIndex = 3;
            this.lblFreeSpace.Text = "Free Space";
            this.lblFreeSpace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = ((uint)(20000u));
            this.toolTip.InitialDelay = ((uint)(100u));
            this.toolTip.MaximumWidth = ((uint)(200u));
            // 
            // DiskGauge
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(25, 0, 25, 0);
            this.MinimumSize = new System.Drawing.Size(120, 389);
            this.Name = "DiskGauge";
            this.Size = new System.Drawing.Size(120, 389);
            this.panelDriveContents.ResumeLayout(false);
            this.panelDriveContents.PerformLayout();
            this.informationTable.ResumeLayout(false);
            this.informationTable.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelDrive.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelDriveContents;
        private DiskGaugeContents panelContents;
        private System.Windows.Forms.Panel panelDrive;
        private SmallTextLabel lblFreeSpace;
        private SmallTextLabel lblTotalCapacity;
        private StandardTextLabel txtDriveMessage;
		private DiskGaugeRollover toolTip;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel informationTable;
		private StandardTextLabel txtLineFeed;
		private StandardTextLabel txtAdditionalInfo;
    }
}
