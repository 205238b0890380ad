/*
 * Asks whether retrieved content goes back to its original place or into a retrieve folder. Both
 * Select buttons share OnLocationSelected, which enables OK while either is checked.
 * RestoreLocation returns the folder path when the retrieve-folder option is checked and an empty
 * string otherwise. DesiredRetrieveFolder falls back to a folder under the user's Personal folder
 * when no folder is set, and OnLoad writes that path into the description. The same radius shapes
 * both the rounded window region and the painted border.
 */
namespace QuateLix.Panels
{
    using Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    [Obsolete]
    public class RetrievedContentPanel : BorderlessDialog
    {
        protected float _radius = 5f;
        private IContainer components;
        private PrimaryButton btnCancel;
        private PrimaryButton btnOK;
        private StandardTextLabel lblTitle;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private StandardTextLabel lblOriginalLocationTitle;
        private StandardTextLabel lblRetrievedContentLocationTitle;
        private StandardTextLabel lblOriginalLocationBlurb;
        private StandardTextLabel lblRetrievedContentLocationBlurb;
        private TertiaryNavigationButton btnSelectOriginalLocation;
        private TertiaryNavigationButton btnSelectRetrievedContentLocation;
        private LocaleMgrExtender localeMgrExtender1;
        private System.Windows.Forms.Panel panel1;

        public RetrievedContentPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuateLix.Panels.RetrievedContentPanel));
            this.btnCancel = new QuateLix.Controls.PrimaryButton();
            this.btnOK = new QuateLix.Controls.PrimaryButton();
            this.lblTitle = new QuateLix.Controls.StandardTextLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblOriginalLocationTitle = new QuateLix.Controls.StandardTextLabel();
            this.lblRetrievedContentLocationTitle = new QuateLix.Controls.StandardTextLabel();
            this.lblOriginalLocationBlurb = new QuateLix.Controls.StandardTextLabel();
            this.lblRetrievedContentLocationBlurb = new QuateLix.Controls.StandardTextLabel();
            this.btnSelectOriginalLocation = new QuateLix.Controls.TertiaryNavigationButton();
            this.btnSelectRetrievedContentLocation = new QuateLix.Controls.TertiaryNavigationButton();
            this.localeMgrExtender1 = new QuateLix.Controls.LocaleMgrExtender(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.localeMgrExtender1.SetLocaleID(this.btnCancel, "GENERIC_BUTTON_CANCEL");
            this.btnCancel.Location = new System.Drawing.Point(24, 212);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(136, 26);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.localeMgrExtender1.SetLocaleID(this.btnOK, "GENERIC_BUTTON_OK");
            this.btnOK.Location = new System.Drawing.Point(420, 212);
            this.btnOK.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(136, 26);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            // 
            // lblTitle
            // 
            this.localeMgrExtender1.SetLocaleID(this.lblTitle, "RETRIEVE_NOTIFICATION_STORERETRIEVEDCONTENT");
            this.lblTitle.Location = new System.Drawing.Point(23, 14);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.ShowDimFont = false;
            this.lblTitle.Size = new System.Drawing.Size(514, 17);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Where should the retrieved content be stored?";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(311, 68);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(68, 59);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(35, 68);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(63, 59);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            // 
            // lblOriginalLocationTitle
            // 
            this.localeMgrExtender1.SetLocaleID(this.lblOriginalLocationTitle, "RETRIEVE_LABEL_ORIGINALPLACE");
            this.lblOriginalLocationTitle.Location = new System.Drawing.Point(94, 58);
            this.lblOriginalLocationTitle.Name = "lblOriginalLocationTitle";
            this.lblOriginalLocationTitle.ShowDimFont = false;
            this.lblOriginalLocationTitle.Size = new System.Drawing.Size(184, 16);
            this.lblOriginalLocationTitle.TabIndex = 1;
            this.lblOriginalLocationTitle.Text = "Original Title";
            // 
            // lblRetrievedContentLocationTitle
            // 
            this.localeMgrExtender1.SetLocaleID(this.lblRetrievedContentLocationTitle, "RETRIEVE_LABEL_RETRIEVECONTENT");
            this.lblRetrievedContentLocationTitle.Location = new System.Drawing.Point(375, 58);
            this.lblRetrievedContentLocationTitle.Name = "lblRetrievedContentLocationTitle";
            this.lblRetrievedContentLocationTitle.ShowDimFont = false;
            this.lblRetrievedContentLocationTitle.Size = new System.Drawing.Size(184, 16);
            this.lblRetrievedContentLocationTitle.TabIndex = 3;
            this.lblRetrievedContentLocationTitle.Text = "Retrieved Content Title";
            // 
            // lblOriginalLocationBlurb
            // 
            this.localeMgrExtender1.SetLocaleID(this.lblOriginalLocationBlurb, "RETRIEVE_LABEL_ORIGINALPLACEDESCRIPTION");
            this.lblOriginalLocationBlurb.Location = new System.Drawing.Point(94, 74);
            this.lblOriginalLocationBlurb.Name = "lblOriginalLocationBlurb";
            this.lblOriginalLocationBlurb.ShowDimFont = false;
            this.lblOriginalLocationBlurb.Size = new System.Drawing.Size(184, 69);
            this.lblOriginalLocationBlurb.TabIndex = 2;
            this.lblOriginalLocationBlurb.Text = "Original Blurb";
            // 
            // lblRetrievedContentLocationBlurb
            // 
            this.lblRetrievedContentLocationBlurb.AutoEllipsis = true;
            this.lblRetrievedContentLocationBlurb.Location = new System.Drawing.Point(375, 74);
            this.lblRetrievedContentLocationBlurb.Name = "lblRetrievedContentLocationBlurb";
            this.lblRetrievedContentLocationBlurb.ShowDimFont = false;
            this.lblRetrievedContentLocationBlurb.Size = new System.Drawing.Size(184, 69);
            this.lblRetrievedContentLocationBlurb.TabIndex = 4;
            this.lblRetrievedContentLocationBlurb.Text = "Retrieved Content Blurb";
            // 
            // btnSelectOriginalLocation
            // 
            this.btnSelectOriginalLocation.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.localeMgrExtender1.SetLocaleID(this.btnSelectOriginalLocation, "RETRIEVE_BUTTON_SELECT");
            this.btnSelectOriginalLocation.Location = new System.Drawing.Point(85, 0);
            this.btnSelectOriginalLocation.Name = "btnSelectOriginalLocation";
            this.btnSelectOriginalLocation.Normal = null;
            this.btnSelectOriginalLocation.Pressed = null;
            this.btnSelectOriginalLocation.Rollover = null;
            this.btnSelectOriginalLocation.Size = new System.Drawing.Size(88, 26);
            this.btnSelectOriginalLocation.TabIndex = 0;
            this.btnSelectOriginalLocation.TabStop = true;
            this.btnSelectOriginalLocation.Text = "Select";
            this.btnSelectOriginalLocation.CheckedChanged += new System.EventHandler(this.OnLocationSelected);
            // 
            // btnSelectRetrievedContentLocation
            // 
            this.btnSelectRetrievedContentLocation.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.localeMgrExtender1.SetLocaleID(this.btnSelectRetrievedContentLocation, "RETRIEVE_BUTTON_SELECT");
            this.btnSelectRetrievedContentLocation.Location = new System.Drawing.Point(357, 0);
            this.btnSelectRetrievedContentLocation.Name = "btnSelectRetrievedContentLocation";
            this.btnSelectRetrievedContentLocation.Normal = null;
            this.btnSelectRetrievedContentLocation.Pressed = null;
            this.btnSelectRetrievedContentLocation.Rollover = null;
            this.btnSelectRetrievedContentLocation.Size = new System.Drawing.Size(88, 26);
            this.btnSelectRetrievedContentLocation.TabIndex = 1;
            this.btnSelectRetrievedContentLocation.Text = "Select";
            this.btnSelectRetrievedContentLocation.CheckedChanged += new System.EventHandler(this.OnLocationSelected);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.btnSelectOriginalLocation);
            this.panel1.Controls.Add(this.btnSelectRetrievedContentLocation);
            this.panel1.Location = new System.Drawing.Point(22, 162);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(538, 33);
            this.panel1.TabIndex = 7;
            // 
            // RetrievedContentPanel
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(582, 258);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblRetrievedContentLocationBlurb);
            this.Controls.Add(this.lblOriginalLocationBlurb);
            this.Controls.Add(this.lblRetrievedContentLocationTitle);
            this.Controls.Add(this.lblOriginalLocationTitle);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "RetrievedContentPanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RetrievedContentPanel";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
		}

        private void OnLocationSelected(object sender, EventArgs e)
        {
            // The OK button is enabled only while one of the two choices is checked. The state is
            // re-evaluated on every change to either button.
            this.btnOK.Enabled = this.btnSelectOriginalLocation.Checked || this.btnSelectRetrievedContentLocation.Checked;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This runs at load rather than in the constructor, so the description shows the
            // folder setting as it stands when the dialog opens.
            this.lblRetrievedContentLocationBlurb.Text = string.Format(Utilities.LocaleMgr.LookupStringResource("RETRIEVE_LABEL_RETRIEVEDCONTENTDESCRIPTION"), this.DesiredRetrieveFolder);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Rectangle bounds = new Rectangle(0, 0, base.Width, base.Height);
            // The outer rounded shape is filled with the border colour first, and the inner fill
            // then covers all but its edge.
            using (GraphicsPath roundPath = GraphicsUtilities.GetRoundPath(bounds, this._radius))
            {
                e.Graphics.FillPath(new SolidBrush(ControlColors.TertiaryPressed.SolidColor), roundPath);
            }
            // Shrinking by 2 on each side leaves a 2-pixel ring of border colour. For example, a
            // 582x258 form gives inner bounds of (2,2,578,254).
            bounds.Inflate(-2, -2);
            using (GraphicsPath path2 = GraphicsUtilities.GetRoundPath(bounds, this._radius))
            {
                e.Graphics.FillPath(new SolidBrush(this.BackColor), path2);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Rectangle bounds = new Rectangle(0, 0, base.Width, base.Height);
            using (GraphicsPath roundPath = GraphicsUtilities.GetRoundPath(bounds, this._radius))
            {
                // The region limits both drawing and mouse hits to the rounded shape. It is
                // rebuilt on every resize so it matches the new size.
                base.Region = new System.Drawing.Region(roundPath);
            }
        }

        protected string RetrievedContentsFolder
        {
            get
            {
                return "Retrieved Contents";
            }
        }

        public float Radius
        {
            get
            {
                return this._radius;
            }
            set
            {
                // Values below 1 are clamped to 1, so 0 or -3 both become 1. Invalidate then
                // repaints the border with the new radius.
                this._radius = Math.Max(1f, value);
                this.Invalidate();
            }
        }

        public string DesiredRetrieveFolder
        {
            get
            {
                string path = string.Empty;
                path = Properties.Settings.Default.DesiredRetrieveFolder;
                if (string.IsNullOrEmpty(path))
                {
                    // When the setting is null or empty, the path becomes the Personal special
                    // folder combined with "Retrieved Contents", for example
                    // ...\Documents\Retrieved Contents.
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), this.RetrievedContentsFolder);
                }
                return path;
            }
        }

        public string RestoreLocation
        {
            get
            {
                string desiredRetrieveFolder = string.Empty;
                // An empty result stands for the original-location choice, and it is also returned
                // when neither option is checked.
                if (this.btnSelectRetrievedContentLocation.Checked)
                {
                    desiredRetrieveFolder = this.DesiredRetrieveFolder;
                }
                return desiredRetrieveFolder;
            }
        }
    }
}
