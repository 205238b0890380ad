/*
 * Code-behind for a confirmation dialog whose only own behaviour is OnApply setting DialogResult
 * to true, which reports acceptance to the code that opened it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using QuateLix.Dialogs;
using WDLocale;
using QuateLix.Controls;

namespace QuateLix.Backup
{
    /// <summary>
    /// Interaction logic for ChangingPreferedBackupPlanDlg.xaml
    /// </summary>
    public partial class ChangingPeferredBackupPlanDlg : DialogWindow
    {
        public ChangingPeferredBackupPlanDlg()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();           
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// This handler is the only place in the class that sets DialogResult.
        /// </summary>
        private void OnApply(Object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
