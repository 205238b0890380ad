/*
 * A confirmation dialog whose don't-show checkbox is bound to a user setting. The setting is
 * written to disk when the window closes, and Apply closes the dialog with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using QuateLix.Dialogs;

namespace QuateLix.Backup
{
    /// <summary>
    /// Interaction logic for StopBackupDlg.xaml
    /// </summary>
    public partial class StopBackupDlg : DialogWindow
    {
        public StopBackupDlg() : base()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            // Set up required dependency properties
            base.OnApplyTemplate();
            // IsChecked binds two-way by default, so toggling the box writes
            // DontShowStopBackupDialog straight into the settings object; it is only persisted
            // when OnClosed calls Save.
            CheckBox dontShow = FindName("PART_DontShow") as CheckBox;
            dontShow.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding() { Source = Properties.Settings.Default, Path = new PropertyPath("DontShowStopBackupDialog") } );
        }

        protected override void OnClosed(EventArgs e)
        {
            Properties.Settings.Default.Save();

            base.OnClosed(e);
        }

        void OnApply(Object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
