namespace QuateLix.Controls
{
    partial class OnlinePanel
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lnkUserManual = new QuateLix.Controls.Hyperlink();
            this.btnUpdateSoftware = new QuateLix.Controls.TertiaryNavigationButton();
            this.lblVersion = new QuateLix.Controls.BodyTextLabel();
            this.lblAppName = new QuateLix.Controls.BodyTextLabel();
            this.lnkContactUs = new QuateLix.Controls.Hyperlink();
            this.lnkSupport = new QuateLix.Controls.Hyperlink();
            this.lnkObvoVik = new QuateLix.Controls.Hyperlink();
            this.lblOnline = new QuateLix.Controls.HeaderLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::QuateLix.Properties.Resources.home_watermark;
            this.pictureBox1.Location = new System.Drawing.Point(23, 177);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(143, 151);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // lnkUserManual
            // 
            this.lnkUserManual.AutoSize = true;
            this.lnkUserManual.LinkColor = System.Drawing.Color.FromArgb(9, 143, 187);
            this.lnkUserManual.Location = new System.Drawing.Point(6, 94);
            this.lnkUserManual.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lnkUserManual.Name = "lnkUserManual";
            this.lnkUserManual.Size = new System.Drawing.Size(105, 17);
            this.lnkUserManual.TabIndex = 8;
            this.lnkUserManual.TabStop = true;
            this.lnkUserManual.Text = "Online User Manual";
            // 
            // btnUpdateSoftware
            // 
            this.btnUpdateSoftware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdateSoftware.AutoSize = true;
            this.btnUpdateSoftware.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnUpdateSoftware.Location = new System.Drawing.Point(10, 410);
            this.btnUpdateSoftware.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnUpdateSoftware.MaximumSize = new System.Drawing.Size(154, 33);
            this.btnUpdateSoftware.MinimumSize = new System.Drawing.Size(142, 33);
            this.btnUpdateSoftware.Name = "btnUpdateSoftware";
            this.btnUpdateSoftware.Normal = null;
            this.btnUpdateSoftware.Pressed = null;
            this.btnUpdateSoftware.Rollover = null;
            this.btnUpdateSoftware.Size = new System.Drawing.Size(142, 33);
            this.btnUpdateSoftware.TabIndex = 7;
            this.btnUpdateSoftware.Text = "Update Software...";
            this.btnUpdateSoftware.Click += new System.EventHandler(this.btnUpdateSoftware_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(8, 388);
            this.lblVersion.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(89, 15);
            this.lblVersion.TabIndex = 6;
            this.lblVersion.Text = "Version: 1.0.12";
            // 
            // lblAppName
            // 
            this.lblAppName.AutoSize = true;
            this.lblAppName.Location = new System.Drawing.Point(8, 368);
            this.lblAppName.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblAppName.Name = "bodyTextLabel1";
            this.lblAppName.Size = new System.Drawing.Size(92, 15);
            this.lblAppName.TabIndex = 5;
            this.lblAppName.Text = "SmartWare";
            // 
            // lnkContactUs
            // 
            this.lnkContactUs.AutoSize = true;
            this.lnkContactUs.LinkColor = System.Drawing.Color.FromArgb(9, 143, 187);
            this.lnkContactUs.Location = new System.Drawing.Point(6, 74);
            this.lnkContactUs.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lnkContactUs.Name = "lnkContactUs";
            this.lnkContactUs.Size = new System.Drawing.Size(61, 17);
            this.lnkContactUs.TabIndex = 3;
            this.lnkContactUs.TabStop = true;
            this.lnkContactUs.Text = "Contact Us";
            // 
            // lnkSupport
            // 
            this.lnkSupport.AutoSize = true;
            this.lnkSupport.LinkColor = System.Drawing.Color.FromArgb(9, 143, 187);
            this.lnkSupport.Location = new System.Drawing.Point(6, 54);
            this.lnkSupport.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lnkSupport.Name = "lnkSupport";
            this.lnkSupport.Size = new System.Drawing.Size(48, 17);
            this.lnkSupport.TabIndex = 2;
            this.lnkSupport.TabStop = true;
            this.lnkSupport.Text = "Support";
            // 
            // lnkObvoVik
            // 
            this.lnkObvoVik.AutoSize = true;
            this.lnkObvoVik.LinkColor = System.Drawing.Color.FromArgb(9, 143, 187);
            this.lnkObvoVik.Location = new System.Drawing.Point(6, 34);
            this.lnkObvoVik.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lnkObvoVik.Name = "lnkObvoVik";
            this.lnkObvoVik.Size = new System.Drawing.Size(55, 17);
            this.lnkObvoVik.TabIndex = 1;
            this.lnkObvoVik.TabStop = true;
            this.lnkObvoVik.Text = "Vendor Store";
            // 
            // lblOnline
            // 
            this.lblOnline.AutoSize = true;
            this.lblOnline.Location = new System.Drawing.Point(5, 5);
            this.lblOnline.Name = "lblOnline";
            this.lblOnline.Size = new System.Drawing.Size(81, 16);
            this.lblOnline.TabIndex = 0;
            this.lblOnline.Text = "Vendor Online";
            // 
            // OnlinePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lnkUserManual);
            this.Controls.Add(this.btnUpdateSoftware);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lnkContactUs);
            this.Controls.Add(this.lnkSupport);
            this.Controls.Add(this.lnkObvoVik);
            this.Controls.Add(this.lblOnline);
            this.Name = "OnlinePanel";
            this.Size = new System.Drawing.Size(174, 455);
            this.Load += new System.EventHandler(this.OnlinePanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private HeaderLabel lblOnline;
        private Hyperlink lnkObvoVik;
        private Hyperlink lnkSupport;
        private Hyperlink lnkContactUs;
        private System.Windows.Forms.PictureBox pictureBox1;
        private BodyTextLabel lblAppName;
        private BodyTextLabel lblVersion;
        private TertiaryNavigationButton btnUpdateSoftware;
        private Hyperlink lnkUserManual;
    }
}
