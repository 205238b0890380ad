/*
 * Dialog asking whether to download and install an update, built on the base dialog's title,
 * blurb, two buttons and info button. The constructor fills these texts from localized resources
 * after the designer code runs. The right button closes the dialog with OK and the left with
 * Cancel, so the caller reads the choice from ShowDialog's result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using QuateLix.Utilities;
using QuateLix.Controls;


namespace QuateLix.Panels
{
	/// <summary>
	/// Dialog offering to download and install an available software update.
	/// </summary>
	public class UpdateSoftwareDlg : QuateLix.Panels.SmartWareDialog
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created with the components container, so it is disposed together with it.
		/// </summary>
		private QuateLix.Controls.LocaleMgrExtender localeMgrExtender1;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuateLix.Panels.UpdateSoftwareDlg));
            this.localeMgrExtender1 = new QuateLix.Controls.LocaleMgrExtender(this.components);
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
            // UpdateSoftwareDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(625, 265);
            this.Name = "UpdateSoftwareDlg";
            this.Text = "UpdateSoftwareDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public UpdateSoftwareDlg()
		{
			InitializeComponent();

			// Runs after InitializeComponent so these values replace any designer-assigned text.
			Title.Text = QuateLix.Utilities.LocaleMgr.LookupStringResource( "UPDATE_LABEL_UPDATEAVAILABLE" );
			Blurb.Text = QuateLix.Utilities.LocaleMgr.LookupStringResource( "UPDATE_LABEL_TODOWNLOADANDINSTALL" );
			RightButton.Text = QuateLix.Utilities.LocaleMgr.LookupStringResource( "UPDATE_BUTTON_UPDATE" );
			LeftButton.Text = QuateLix.Utilities.LocaleMgr.LookupStringResource( "UPDATE_BUTTON_DONTUPDATE" );

			RightButton.DialogResult = DialogResult.OK;
			LeftButton.DialogResult = DialogResult.Cancel;

			HelpURL   = "UPDATE_INFO_URL_UPDT";
			HelpTopic = "UPDATE_INFO_TOPIC_UPDT";
		}

		#region Button Event Handlers

		/// <summary>
		/// Opens the base dialog's info window.
		/// </summary>
		private void btnInfo_Click(object sender, EventArgs e)
		{
			DisplayInfoWindow();
		}

		#endregion
	}
}
