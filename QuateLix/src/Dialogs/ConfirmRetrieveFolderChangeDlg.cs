/*
 * Confirms a change of the retrieval folder. The constructor fills the title, blurb and both
 * button captions from localized resource keys. The button DialogResults make ShowDialog return OK
 * for continue and Cancel for cancel.
 */
namespace QuateLix.Dialogs
{
    using System.ComponentModel;
    using QuateLix.Panels;
    using QuateLix.Utilities;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Dialog to confirm change in retrieval folder.
    /// </summary>
    public class ConfirmRetrieveFolderChangeDlg : SmartWareDialog
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// QuateLix.Dialogs.ConfirmRetrieveFolderChangeDlg class.
        /// </summary>
        public ConfirmRetrieveFolderChangeDlg()
        {
            this.Title.Text = LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_CHANGERETRIEVEFOLDER");
            this.Blurb.Text = LocaleMgr.LookupStringResource("SETTINGS_LABEL_CHANGINGRETRIEVEFOLDER");
            this.RightButton.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_CONTINUECHANGE");
            this.LeftButton.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_CANCELCHANGE");
            this.RightButton.DialogResult = DialogResult.OK;
            this.LeftButton.DialogResult = DialogResult.Cancel;
            this.HelpURL = "SETTINGS_INFO_URL_FP_SETS2F";
            this.HelpTopic = "SETTINGS_INFO_TOPIC_FP_SETS2F";
        }

        /// <summary>
        /// Sets a 625×265 client area and takes the background image from the class's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmRetrieveFolderChangeDlg));
            this.SuspendLayout();
            // 
            // ConfirmRetrieveFolderChangeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(625, 265);
            this.Name = "ConfirmRetrieveFolderChangeDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
