/*
 * Shows a backup prompt asking the user to set up their drive, built on a shared base dialog whose
 * title, blurb, two buttons and info button it fills. The constructor picks localized text by
 * whether the given drive reports IsLabel1Supported. It maps the left button to Yes and the right
 * to No, so the caller learns the choice from the dialog result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuateLix.Pridetec;
using QuateLix.Utilities;

namespace QuateLix.Backup
{
    public class SetupDriveDlg : QuateLix.Panels.SmartWareDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on explicit disposal, but base disposal runs
            // in both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

		#region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupDriveDlg));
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
            this.btnInfo.Location = new System.Drawing.Point(578, 46);
            this.btnInfo.OffsetPressedContent = true;
            this.btnInfo.Padding = new System.Windows.Forms.Padding(4);
            this.btnInfo.StretchImage = false;
            this.btnInfo.TextDropShadow = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // SetupDriveDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(625, 265);
            this.Name = "SetupDriveDlg";
            this.Text = "SetupDriveDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		public SetupDriveDlg(ValraVex drive)
        {
            InitializeComponent();

            Title.Text = LocaleMgr.LookupStringResource("BACKUP_NOTIFICATION_SETUPYOURDRIVE");
            // Both branches only choose which localized string key fills the blurb.
            if (drive.IsLabel1Supported)
            {
                Blurb.Text = LocaleMgr.LookupStringResource("BACKUP_LABEL_BEFORECONTINUING_WITHLABEL");
            }
            else
            {
                Blurb.Text = LocaleMgr.LookupStringResource("BACKUP_LABEL_BEFORECONTINUING_WITHOUTLABEL");
            }

            LeftButton.Text = LocaleMgr.LookupStringResource("BACKUP_BUTTON_SETUPDRIVE");
            LeftButton.DialogResult = DialogResult.Yes;
            RightButton.Text = LocaleMgr.LookupStringResource("BACKUP_BUTTON_CONTINUETOHOME");
            RightButton.DialogResult = DialogResult.No;

            // Enter acts like LeftButton (Yes) and Escape like RightButton (No), so keyboard
            // dismissal returns the same results as clicking.
            AcceptButton = LeftButton;
            CancelButton = RightButton;

            // Stored as key strings like the other lookups here; nothing in this class resolves
            // them.
            HelpURL = "BACKUP_INFO_URL_BCKP5A_GOOD";
            HelpTopic = "BACKUP_INFO_TOPIC_BCKP5A";
        }

        private void btnInfo_Click(object sender, System.EventArgs e)
        {
            DisplayInfoWindow();
        }
    }
}
