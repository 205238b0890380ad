/*
 * Asks the user what to do when a file being retrieved already exists. The three buttons are
 * Overwrite on the right, Skip in the middle and Cancel retrieving on the left, and a checkbox
 * lets the user apply the choice to later duplicates. The caller sets FileName before showing the
 * dialog, then reads the DialogResult and UseSelectionForAll.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
	internal class ConfirmFileOverwriteDlg : SmartWareDialog
	{
		private IContainer components;

		private PictureBox pictureBox1;

		private PrimaryButton MiddleButton;

		private ThemedCheckBox chkDuplicateFiles;

		/// <summary>
		/// Write-only: each set rebuilds the blurb by passing the name into the localized template,
		/// replacing the empty-name text the constructor puts there.
		/// </summary>
		public string FileName
		{
			set
			{
				base.Blurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_FILEALREADYEXISTS", new object[] { value });
			}
		}

		/// <summary>
		/// Reads the checkbox directly, so it is meaningful only once the dialog has closed.
		/// </summary>
		public bool UseSelectionForAll
		{
			get
			{
				return this.chkDuplicateFiles.Checked;
			}
		}

		public ConfirmFileOverwriteDlg()
		{
			// Localized strings must come after InitializeComponent, which assigns placeholder
			// text that these lines overwrite.
			this.InitializeComponent();
			base.HelpURL = "RETRIEVE_INFO_URL_FP_RTRV5B";
			base.HelpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV5B";
			base.Title.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_CONFIRMFILEOVERWRITE");
			base.Blurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_FILEALREADYEXISTS", new object[] { string.Empty });
			base.RightButton.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_OVERWRITE");
			this.MiddleButton.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SKIP");
			base.LeftButton.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_CANCELRETRIEVING");
			base.LeftButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.chkDuplicateFiles.Text = LocaleMgr.LookupStringResource("RETRIEVE_CHECKBOX_USETHISCHOICE");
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ConfirmFileOverwriteDlg));
			this.MiddleButton = new PrimaryButton();
			this.chkDuplicateFiles = new ThemedCheckBox();
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			base.SuspendLayout();
			base.LeftButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			base.btnInfo.BorderColor = Color.DarkBlue;
			base.btnInfo.FocusRectangleEnabled = true;
			base.btnInfo.ForeColor = Color.White;
			base.btnInfo.Image = null;
			base.btnInfo.ImageBorderColor = Color.Chocolate;
			base.btnInfo.ImageBorderEnabled = true;
			base.btnInfo.ImageDropShadow = false;
			base.btnInfo.ImageFocused = null;
			base.btnInfo.ImageInactive = null;
			base.btnInfo.ImageMouseOver = (Image)componentResourceManager.GetObject("btnInfo.ImageMouseOver");
			base.btnInfo.ImageNormal = (Image)componentResourceManager.GetObject("btnInfo.ImageNormal");
			base.btnInfo.ImagePressed = (Image)componentResourceManager.GetObject("btnInfo.ImagePressed");
			base.btnInfo.InnerBorderColor = Color.LightGray;
			base.btnInfo.InnerBorderColor_Focus = Color.LightBlue;
			base.btnInfo.InnerBorderColor_MouseOver = Color.Gold;
			base.btnInfo.Location = new System.Drawing.Point(578, 46);
			base.btnInfo.OffsetPressedContent = true;
			base.btnInfo.Padding = new System.Windows.Forms.Padding(4);
			base.btnInfo.StretchImage = false;
			base.btnInfo.TextDropShadow = true;
			this.MiddleButton.AutoSize = true;
			this.MiddleButton.DialogResult = System.Windows.Forms.DialogResult.No;
			this.MiddleButton.Location = new System.Drawing.Point(233, 220);
			this.MiddleButton.MaximumSize = new System.Drawing.Size(158, 32);
			this.MiddleButton.Name = "btnYes";
			this.MiddleButton.Size = new System.Drawing.Size(158, 32);
			this.MiddleButton.TabIndex = 25;
			this.MiddleButton.Text = "Button 3";
			this.chkDuplicateFiles.AutoSize = true;
			this.chkDuplicateFiles.CheckAlign = ContentAlignment.TopLeft;
			this.chkDuplicateFiles.Location = new System.Drawing.Point(23, 188);
			this.chkDuplicateFiles.Name = "chkDuplicateFiles";
			this.chkDuplicateFiles.Size = new System.Drawing.Size(251, 16);
			this.chkDuplicateFiles.TabIndex = 9;
			this.chkDuplicateFiles.Text = "Use this choice for all other duplicate files.";
			this.chkDuplicateFiles.TextAlign = ContentAlignment.TopLeft;
			this.chkDuplicateFiles.UseVisualStyleBackColor = true;
			this.pictureBox1.BackColor = Color.Transparent;
			this.pictureBox1.Image = Resources.warning;
			this.pictureBox1.Location = new System.Drawing.Point(23, 91);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(28, 25);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			base.AcceptButton = this.MiddleButton;
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.BackgroundImage = (Image)componentResourceManager.GetObject("$this.BackgroundImage");
			base.CancelButton = this.MiddleButton;
			base.ClientSize = new System.Drawing.Size(625, 265);
			base.ControlBox = false;
			base.Controls.Add(this.MiddleButton);
			base.Controls.Add(this.pictureBox1);
			base.Controls.Add(this.chkDuplicateFiles);
			base.Name = "ConfirmFileOverwriteDlg";
			base.Padding = new System.Windows.Forms.Padding(9);
			this.Text = "ConfirmFileOverwriteDlg";
			base.Controls.SetChildIndex(this.chkDuplicateFiles, 0);
			base.Controls.SetChildIndex(base.btnInfo, 0);
			base.Controls.SetChildIndex(this.pictureBox1, 0);
			base.Controls.SetChildIndex(this.MiddleButton, 0);
			base.Controls.SetChildIndex(base.RightButton, 0);
			base.Controls.SetChildIndex(base.LeftButton, 0);
			base.Controls.SetChildIndex(base.Title, 0);
			base.Controls.SetChildIndex(base.CaptionButtons, 0);
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
