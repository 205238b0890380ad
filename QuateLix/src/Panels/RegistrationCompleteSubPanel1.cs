/*
 * Shows a localized heading and a thank-you message once registration finishes, passing its help
 * URL and topic keys to BaseSubPanel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    public class RegistrationCompleteSubPanel1 : BaseSubPanel
    {
        private IContainer components;
        private HeaderLabel lblRegistrationComplete;
        private BodyTextLabel lblThankYou;

        public RegistrationCompleteSubPanel1()
            : base("SETTINGS_INFO_URL_SETS2C", "SETTINGS_INFO_TOPIC_SETS2C")
        {
            // Must run first, because it creates both labels and gives them default English text
            // that the next two lines replace with localized strings.
            this.InitializeComponent();
            this.lblRegistrationComplete.Text = LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_REGISTRATIONCOMPLETE");
            this.lblThankYou.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_THANKSFORREGISTERING");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblRegistrationComplete = new QuateLix.Controls.HeaderLabel();
            this.lblThankYou = new QuateLix.Controls.BodyTextLabel();
            base.SuspendLayout();
            this.lblRegistrationComplete.AutoSize = true;
            this.lblRegistrationComplete.Location = new System.Drawing.Point(0, 0);
            this.lblRegistrationComplete.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.lblRegistrationComplete.Name = "lblRegistrationComplete";
            this.lblRegistrationComplete.Size = new System.Drawing.Size(179, 16);
            this.lblRegistrationComplete.TabIndex = 0;
            this.lblRegistrationComplete.Text = "Registration is complete";
            this.lblThankYou.AutoSize = true;
            this.lblThankYou.Location = new System.Drawing.Point(4, 40);
            this.lblThankYou.MaximumSize = new System.Drawing.Size(220, 0);
            this.lblThankYou.Name = "lblThankYou";
            this.lblThankYou.Size = new System.Drawing.Size(213, 60);
            this.lblThankYou.TabIndex = 1;
            this.lblThankYou.Text = "Thank you for registering your DALMEVIA product. Now you can receive product update notifications and use DALMEVIA Support.";
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblThankYou);
            this.Controls.Add(this.lblRegistrationComplete);
            base.Margin = new System.Windows.Forms.Padding(4);
            base.Name = "RegistrationCompleteSubPanel1";
            base.Size = new System.Drawing.Size(320, 500);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
