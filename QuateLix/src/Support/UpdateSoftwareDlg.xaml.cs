using System.Windows;
using WDLocale;
using QuateLix.Dialogs;

namespace QuateLix.Support
{
    /// <summary>
    /// Interaction logic for UpdateSoftwareDlg.xaml: offers the software update that the
    /// version check found. Update closes it with true, the other button with false.
    /// </summary>
    public partial class UpdateSoftwareDlg : DialogWindow
    {
        public UpdateSoftwareDlg()
        {
            InitializeComponent();
            PART_Title.Text = LocaleMgr.Instance.LookupString("UPDATE_LABEL_UPDATEAVAILABLE");
            PART_Blurb.Text = LocaleMgr.Instance.LookupString("UPDATE_LABEL_TODOWNLOADANDINSTALL");
            PART_Update.Content = LocaleMgr.Instance.LookupString("UPDATE_BUTTON_UPDATE");
            PART_DontUpdate.Content = LocaleMgr.Instance.LookupString("UPDATE_BUTTON_DONTUPDATE");
        }

        private void OnUpdate(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
