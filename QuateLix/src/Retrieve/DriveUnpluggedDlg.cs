using System.Windows.Forms;
using QuateLix.Panels;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Tells the user that the drive was unplugged before the retrieve finished (Retrieval shows it
    /// once, when the destination goes away while a retrieve is not completed).
    /// </summary>
    public class DriveUnpluggedDlg : SmartWareDialog
    {
        public DriveUnpluggedDlg()
        {
            Title.Text = LocaleMgr.LookupStringResource("RETRIEVE_NOTIFICATION_DRIVEUNPLUGGED");
            Blurb.Text = LocaleMgr.LookupStringResource("RETRIEVE_LABEL_DRIVEUNPLUGGEDBLURB");

            LeftButton.Visible = false;
            RightButton.Text = LocaleMgr.LookupStringResource("GENERIC_BUTTON_OK");
            RightButton.DialogResult = DialogResult.OK;
            AcceptButton = RightButton;
            CancelButton = RightButton;

            HelpURL = "RETRIEVE_INFO_URL_FP_RTRV4A";
            HelpTopic = "RETRIEVE_INFO_TOPIC_FP_RTRV4A";
        }
    }
}
