/*
 * Modal dialog that asks for a user name and hands it back through the static User field.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuateLix.Dialogs
{
    /// <summary>
    /// Interaction logic for UserCredentials.xaml
    /// </summary>
    public partial class UserCredentials : DialogWindow
    {
        /// <summary>
        /// Both the constructor and OK overwrite User, so it holds the last confirmed name until
        /// the next dialog is constructed.
        /// </summary>
        public static string User = "";
        public UserCredentials()
        {
            InitializeComponent();
            PART_UserName.Text = "";
            User = "";
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            User = PART_UserName.Text;
            this.DialogResult = true;
        }
    }
}
