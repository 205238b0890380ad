namespace QuateLix.Panels
{
    partial class SmartWareDialog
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
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartWareDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.Blurb = new QuateLix.Controls.StandardTextLabel();
            this.CaptionButtons = new QuateLix.Controls.AppControlButtons();
            this.Title = new QuateLix.Controls.NotificationLabel();
            this.LeftButton = new QuateLix.Controls.PrimaryButton();
            this.RightButton = new QuateLix.Controls.PrimaryButton();
            this.btnInfo = new QuateLix.Controls.InfoButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.Blurb, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(54, 91);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(502, 95);
            this.tableLayoutPanel1.TabIndex = 17;
            // 
            // Blurb
            // 
            this.Blurb.AutoSize = true;
            this.Blurb.Location = new System.Drawing.Point(3, 0);
            this.Blurb.Name = "lblFilename";
            this.Blurb.ShowDimFont = false;
            this.Blurb.Size = new System.Drawing.Size(36, 15);
            this.Blurb.TabIndex = 0;
            this.Blurb.Text = "Blurb";
            // 
            // CaptionButtons
            // 
            this.CaptionButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CaptionButtons.BackColor = System.Drawing.Color.Transparent;
            this.CaptionButtons.CloseButtonEnable = true;
            this.CaptionButtons.Location = new System.Drawing.Point(568, 6);
            this.CaptionButtons.Margin = new System.Windows.Forms.Padding(4);
            this.CaptionButtons.MaximizeButtonEnable = false;
            this.CaptionButtons.MinimizeButtonEnable = false;
            this.CaptionButtons.Name = "CaptionButtons";
            this.CaptionButtons.Size = new System.Drawing.Size(49, 15);
            this.CaptionButtons.TabIndex = 0;
            this.CaptionButtons.RaiseClickEvent += new System.EventHandler<QuateLix.Controls.AppControlButtonsEventArgs>(this.OnRaiseClickEvent);
            // 
            // Title
            // 
            this.Title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Title.AutoSize = true;
            this.Title.Location = new System.Drawing.Point(20, 46);
            this.Title.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Title.Name = "lblTitle";
            this.Title.Size = new System.Drawing.Size(35, 16);
            this.Title.TabIndex = 1;
            this.Title.Text = "Title";
            // 
            // LeftButton
            // 
            this.LeftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LeftButton.AutoSize = true;
            this.LeftButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.LeftButton.Location = new System.Drawing.Point(23, 220);
            this.LeftButton.MinimumSize = new System.Drawing.Size(158, 32);
            this.LeftButton.Name = "LeftButton";
            this.LeftButton.Size = new System.Drawing.Size(158, 32);
            this.LeftButton.TabIndex = 30;
            this.LeftButton.Text = "Button 1";
            // 
            // RightButton
            // 
            this.RightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RightButton.AutoSize = true;
            this.RightButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.RightButton.Location = new System.Drawing.Point(444, 220);
            this.RightButton.MinimumSize = new System.Drawing.Size(158, 32);
            this.RightButton.Name = "RightButton";
            this.RightButton.Size = new System.Drawing.Size(158, 32);
            this.RightButton.TabIndex = 20;
            this.RightButton.Text = "Button 2";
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
            this.btnInfo.Location = new System.Drawing.Point(578, 46);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.OnInfo);
            // 
            // SmartWareDialog
            // 
            this.AcceptButton = this.RightButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this.LeftButton;
            this.ClientSize = new System.Drawing.Size(625, 265);
            this.Controls.Add(this.CaptionButtons);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.Title);
            this.Controls.Add(this.LeftButton);
            this.Controls.Add(this.RightButton);
            this.Controls.Add(this.btnInfo);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(625, 734);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(625, 265);
            this.Name = "SmartWareDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALMEVIA SmartWare";
            this.Deactivate += new System.EventHandler(this.OnDeactivated);
            this.Activated += new System.EventHandler(this.OnActivated);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Drawing.Bitmap _bitmapActive;
        protected System.Drawing.Bitmap _bitmapInactive;
        protected bool _active = false;

        public QuateLix.Controls.NotificationLabel Title;
        public QuateLix.Controls.StandardTextLabel Blurb;
        public QuateLix.Controls.AppControlButtons CaptionButtons;
        public QuateLix.Controls.PrimaryButton LeftButton;
        public QuateLix.Controls.PrimaryButton RightButton;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public QuateLix.Controls.InfoButton btnInfo;
        protected System.Drawing.Color[] topRuleLineColors = new System.Drawing.Color[] {
			System.Drawing.Color.FromArgb(191, 191, 191),
			System.Drawing.Color.FromArgb(255, 255, 255)
		};
        protected System.Drawing.Color[] bottomRuleLineColors = new System.Drawing.Color[] {
			System.Drawing.Color.FromArgb(165, 167, 170),
			System.Drawing.Color.FromArgb(186, 188, 190),
			System.Drawing.Color.FromArgb(207, 208, 210),
			System.Drawing.Color.FromArgb(228, 228, 230)
		};
    }
}
