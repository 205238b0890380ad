using System;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// The retrieve flow's step "Select Destination" (RTRV_3A): the files go back to their original
    /// place, or to the retrieve folder. RestoreLocationChanged carries an empty location for the
    /// original place and the folder otherwise, as RetrievedContentPanel's RestoreLocation did. The
    /// original place is offered only for a backup of this computer.
    /// </summary>
    public class SelectDestination : UserControl
    {
        public event EventHandler<RestoreLocationEventArgs> RestoreLocationChanged;

        public SelectDestination(bool originalLocation, bool originalPlace)
        {
            InitializeComponent();

            lblOriginalLocationTitle.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_ORIGINALPLACE");
            lblOriginalLocationBlurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_ORIGINALPLACEDESCRIPTION");
            lblRetrievedContentLocationTitle.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_RETRIEVECONTENT");
            lblRetrievedContentLocationBlurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_RETRIEVEDCONTENTDESCRIPTION",
                                                                                   BackupEngine.Instance.RetrieveContentFolder);
            btnSelectOriginalLocation.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SELECT");
            btnSelectRetrievedContentLocation.Text = LocaleMgr.LookupStringResource("RETRIEVE_BUTTON_SELECT");

            btnSelectOriginalLocation.Enabled = originalPlace;

            // The choice already made is shown checked; the flow holds its location already.
            if (originalLocation)
                btnSelectOriginalLocation.Checked = true;
            else
                btnSelectRetrievedContentLocation.Checked = true;

            btnSelectOriginalLocation.CheckedChanged += new EventHandler(OnLocationSelected);
            btnSelectRetrievedContentLocation.CheckedChanged += new EventHandler(OnLocationSelected);
        }

        private void OnLocationSelected(object sender, EventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button != null && button.Checked && RestoreLocationChanged != null)
            {
                RestoreLocationChanged(this, new RestoreLocationEventArgs(button == btnSelectOriginalLocation
                                                                          ? string.Empty
                                                                          : BackupEngine.Instance.RetrieveContentFolder));
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblOriginalLocationTitle = new QuateLix.Controls.StandardTextLabel();
            this.lblOriginalLocationBlurb = new QuateLix.Controls.StandardTextLabel();
            this.btnSelectOriginalLocation = new QuateLix.Controls.TertiaryNavigationButton();
            this.lblRetrievedContentLocationTitle = new QuateLix.Controls.StandardTextLabel();
            this.lblRetrievedContentLocationBlurb = new QuateLix.Controls.StandardTextLabel();
            this.btnSelectRetrievedContentLocation = new QuateLix.Controls.TertiaryNavigationButton();
            this.SuspendLayout();
            // 
            // lblOriginalLocationTitle, lblOriginalLocationBlurb, btnSelectOriginalLocation
            // 
            this.lblOriginalLocationTitle.Location = new System.Drawing.Point(100, 40);
            this.lblOriginalLocationTitle.Name = "lblOriginalLocationTitle";
            this.lblOriginalLocationTitle.Size = new System.Drawing.Size(300, 16);
            this.lblOriginalLocationBlurb.Location = new System.Drawing.Point(100, 60);
            this.lblOriginalLocationBlurb.Name = "lblOriginalLocationBlurb";
            this.lblOriginalLocationBlurb.Size = new System.Drawing.Size(300, 69);
            this.btnSelectOriginalLocation.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnSelectOriginalLocation.Location = new System.Drawing.Point(100, 140);
            this.btnSelectOriginalLocation.Name = "btnSelectOriginalLocation";
            this.btnSelectOriginalLocation.Size = new System.Drawing.Size(88, 26);
            this.btnSelectOriginalLocation.TabIndex = 0;
            // 
            // lblRetrievedContentLocationTitle, lblRetrievedContentLocationBlurb, btnSelectRetrievedContentLocation
            // 
            this.lblRetrievedContentLocationTitle.Location = new System.Drawing.Point(520, 40);
            this.lblRetrievedContentLocationTitle.Name = "lblRetrievedContentLocationTitle";
            this.lblRetrievedContentLocationTitle.Size = new System.Drawing.Size(300, 16);
            this.lblRetrievedContentLocationBlurb.AutoEllipsis = true;
            this.lblRetrievedContentLocationBlurb.Location = new System.Drawing.Point(520, 60);
            this.lblRetrievedContentLocationBlurb.Name = "lblRetrievedContentLocationBlurb";
            this.lblRetrievedContentLocationBlurb.Size = new System.Drawing.Size(300, 69);
            this.btnSelectRetrievedContentLocation.BorderStyle = QuateLix.Controls.TertiaryNavigationButton.ButtonBorderStyle.Rounded;
            this.btnSelectRetrievedContentLocation.Location = new System.Drawing.Point(520, 140);
            this.btnSelectRetrievedContentLocation.Name = "btnSelectRetrievedContentLocation";
            this.btnSelectRetrievedContentLocation.Size = new System.Drawing.Size(88, 26);
            this.btnSelectRetrievedContentLocation.TabIndex = 1;
            // 
            // SelectDestination
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblOriginalLocationTitle);
            this.Controls.Add(this.lblOriginalLocationBlurb);
            this.Controls.Add(this.btnSelectOriginalLocation);
            this.Controls.Add(this.lblRetrievedContentLocationTitle);
            this.Controls.Add(this.lblRetrievedContentLocationBlurb);
            this.Controls.Add(this.btnSelectRetrievedContentLocation);
            this.MinimumSize = new System.Drawing.Size(0, 200);
            this.Name = "SelectDestination";
            this.Size = new System.Drawing.Size(984, 200);
            this.ResumeLayout(false);
        }

        #endregion

        private QuateLix.Controls.StandardTextLabel lblOriginalLocationTitle;
        private QuateLix.Controls.StandardTextLabel lblOriginalLocationBlurb;
        private QuateLix.Controls.TertiaryNavigationButton btnSelectOriginalLocation;
        private QuateLix.Controls.StandardTextLabel lblRetrievedContentLocationTitle;
        private QuateLix.Controls.StandardTextLabel lblRetrievedContentLocationBlurb;
        private QuateLix.Controls.TertiaryNavigationButton btnSelectRetrievedContentLocation;
    }
}
