using QuateLix.Controls;
namespace QuateLix.Panels
{
    partial class VirtualCDChangePanel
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUnplugDevice = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblUnplugDevice);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(284, 500);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // lblUnplugDevice
            // 
            this.lblUnplugDevice.AutoSize = true;
            this.lblUnplugDevice.Location = new System.Drawing.Point(0, 0);
            this.lblUnplugDevice.Margin = new System.Windows.Forms.Padding(0, 0, 3, 16);
            this.lblUnplugDevice.Name = "lblEraseDrive";
            this.lblUnplugDevice.TabIndex = 2;
            this.lblUnplugDevice.Text = "Unplug Drive";
            // 
            // lblBlurb
            // 
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(0, 32);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(0, 0, 3, 20);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(218, 0);
            this.lblBlurb.Name = "bodyTextLabel1";
            this.lblBlurb.Size = new System.Drawing.Size(202, 90);
            this.lblBlurb.TabIndex = 3;
            this.lblBlurb.Text = "Your virtual CD-ROM changes have been made.\r\n\r\n Please unplug drive\'{0}\' from th" +
                "e computer and then reconnect it for your changes to take effect.";
            // 
            // VirtualCDChangePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "VirtualCDChangePanel";
            this.VisibleChanged += new System.EventHandler(this.VirtualCDChangePanel_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private QuateLix.Controls.HeaderLabel lblUnplugDevice;
        private QuateLix.Controls.BodyTextLabel lblBlurb;
    }
}
