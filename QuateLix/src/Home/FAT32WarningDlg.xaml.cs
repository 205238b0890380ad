/*
 * FAT32 warning dialog whose "don't show again" checkbox edits a user setting through a two-way
 * binding. Unlike a plain save-on-close, OnClosed keeps the edit only when the dialog ends with a
 * true result. A false result discards it, and OnApply is the path that produces true.
 */
namespace QuateLix.Home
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
    /// Interaction logic for FAT32WarningDlg.xaml
    /// </summary>
    public partial class FAT32WarningDlg : DialogWindow
    {
        public FAT32WarningDlg()
            : base()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // IsChecked binds two-way by default, so ticking the box changes Settings.Default in
            // memory at once; only OnClosed decides whether that change is kept.
            var dontShowCheckBox = this.FindName("PART_DontShow") as CheckBox;
            var binding = new Binding();
            binding.Source = Settings.Default;
            binding.Path = new PropertyPath("DontShowFAT32WarningDialog");
            dontShowCheckBox.SetBinding(CheckBox.IsCheckedProperty, binding);
        }

        /// <summary>
        /// rollbck the value in dialog
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // With no result set, neither branch runs and the in-memory value is left as the
            // checkbox set it.
            if (this.DialogResult != null)
            {
                if (this.DialogResult.Value == true)
                {
                    Settings.Default.Save();
                }
                else
                {
                    // Reload drops the unsaved change and restores the last saved value.
                    Settings.Default.Reload();
                }
            }

            base.OnClosed(e);
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, leading into OnClosed with a true
            // result.
            this.DialogResult = true;
        }
    }
}
