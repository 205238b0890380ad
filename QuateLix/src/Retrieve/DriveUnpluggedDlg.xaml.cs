/*
 * Dialog whose apply handler sets a true DialogResult, which closes it and makes the caller's
 * ShowDialog return true.
 */
using System.Windows;
using System.Windows.Controls;
using WDLocale;
using QuateLix.Dialogs;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for DriveUnpluggedDlg.xaml
    /// </summary>
    public partial class DriveUnpluggedDlg : DialogWindow
    {
        public DriveUnpluggedDlg()
        {
            InitializeComponent();
        }


        private void OnApply(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
