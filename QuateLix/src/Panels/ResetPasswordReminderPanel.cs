/*
 * A settings sub-panel that shows a header and a body text stacked top-down in a flow layout; both
 * texts are replaced at construction with localized strings.
 */
using System.ComponentModel;
using System.Windows.Forms;

using QuateLix.Collections;
using QuateLix.Controls;
using QuateLix.Panels;
using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Panels 
{
    public class ResetPasswordReminderPanel : QuateLix.Panels.BaseSubPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private QuateLix.Controls.HeaderLabel lblEraseDrive;
        private QuateLix.Controls.BodyTextLabel lblBlurb;

        /// <summary>
        /// The two keys go to BaseSubPanel, info URL first and topic second. InitializeComponent
        /// must run first, because the localized lookups below overwrite the texts it sets.
        /// </summary>
        public ResetPasswordReminderPanel() : base("SETTINGS_INFO_URL_FP_SETS4F", "SETTINGS_INFO_TOPIC_FP_SETS4F") {
            // this call is required by the Windows Form Designer.
            InitializeComponent();

            // initialize control text
            lblEraseDrive.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETNEWPASSWORD");
            lblBlurb.Text  = LocaleMgr.LookupStringResource("SETTINGS_LABEL_SETNEWPASSWORDSECURITY");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.lblEraseDrive = new QuateLix.Controls.HeaderLabel();
            this.lblBlurb = new QuateLix.Controls.BodyTextLabel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblEraseDrive);
            this.flowLayoutPanel1.Controls.Add(this.lblBlurb);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(300, 289);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // lblEraseDrive
            // 
            this.lblEraseDrive.AutoSize = true;
            this.lblEraseDrive.Location = new System.Drawing.Point(0, 0);
            this.lblEraseDrive.Margin = new System.Windows.Forms.Padding(0, 0, 3, 16);
            this.lblEraseDrive.Name = "lblEraseDrive";
            this.lblEraseDrive.Size = new System.Drawing.Size(159, 16);
            this.lblEraseDrive.TabIndex = 1;
            this.lblEraseDrive.Text = "Reset Your Password";
            // 
            // lblBlurb
            // 
            this.lblBlurb.AutoSize = true;
            this.lblBlurb.Location = new System.Drawing.Point(0, 32);
            this.lblBlurb.Margin = new System.Windows.Forms.Padding(0, 0, 3, 20);
            this.lblBlurb.MaximumSize = new System.Drawing.Size(218, 0);
            this.lblBlurb.Name = "bodyTextLabel1";
            this.lblBlurb.Size = new System.Drawing.Size(215, 105);
            this.lblBlurb.TabIndex = 2;
            this.lblBlurb.Text = "Your drive has been successfully erased.\r\n\r\n Please create a new password by c" +
                "licking Security and following the onscreen instructions to create a new passwo" +
                "rd and secure your drive. ";
            // 
            // ResetPasswordReminderPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ResetPasswordReminderPanel";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
