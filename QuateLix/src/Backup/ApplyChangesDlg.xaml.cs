using System.Windows;
using QuateLix.Dialogs;

namespace QuateLix.Backup
{
    /// <summary>
    /// Interaction logic for ApplyChangesDlg.xaml
    /// </summary>
    public partial class ApplyChangesDlg : DialogWindow
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the ApplyChangesDlg class.
        /// </summary>        
        public ApplyChangesDlg()
        {
            InitializeComponent();
        }

        #endregion Ctor

        #region Event Handlers

        /// <summary>
        /// Setting DialogResult closes the modal dialog, and ShowDialog then returns true. Cancel,
        /// through IsCancel, returns false.
        /// </summary>
        private void OnApply(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #endregion Event Handlers
    }
}
