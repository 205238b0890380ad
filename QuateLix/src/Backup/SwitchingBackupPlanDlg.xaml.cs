/*
 * Backup-plan switch notice whose "don't show again" checkbox is bound two-way to a user setting.
 * The binding is made once the template is applied. Settings are written to disk whenever the
 * dialog closes, so a checkbox change persists whether or not the user applies.
 */
namespace QuateLix.Backup
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using QuateLix.Dialogs;
    using QuateLix.Properties;

    /// <summary>
    /// Interaction logic for SwitchingBackupPlanDlg.xaml
    /// </summary>
    public partial class SwitchingBackupPlanDlg : DialogWindow
    {
        public SwitchingBackupPlanDlg()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// sync the value 
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a CheckBox named PART_DontShow; otherwise FindName gives
            // null and SetBinding throws.
            var dontShowCheckBox = this.FindName("PART_DontShow") as CheckBox;
            var binding = new Binding();
            binding.Source = Settings.Default;
            binding.Path = new PropertyPath("DontShowSwitchingBackupPlanDialog");
            dontShowCheckBox.SetBinding(CheckBox.IsCheckedProperty, binding);
        }

        /// <summary>
        /// save settings
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Runs on every close path, including cancel, so any checkbox change made through the
            // binding is stored.
            Settings.Default.Save();
            base.OnClosed(e);
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            // Saving here and then setting DialogResult closes the modal dialog, so OnClosed saves
            // a second time.
            Settings.Default.Save();
            this.DialogResult = true;
        }
    }    
}
