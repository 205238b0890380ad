/*
 * A confirmation dialog that shows a given description and returns true from OK.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Interop;
using QuateLix.Dialogs;

namespace QuateLix.Home
{
    /// <summary>
    /// Interaction logic for ShutDownDlg.xaml
    /// </summary>
    public partial class ShutDownDlg : DialogWindow
    {
        public ShutDownDlg(string name)
        {
            Description = name;
            InitializeComponent();
        }

        public string Description { get; private set; }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, which then returns true.
            DialogResult = true;
        }
    }
}
