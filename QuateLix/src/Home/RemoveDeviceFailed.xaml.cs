/*
 * Error dialog naming a device that could not be stopped, using a localized format string.
 */
namespace QuateLix.Home
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using QuateLix.Dialogs;
    using WDLocale;

    /// <summary>
    /// failed to remove the device
    /// </summary>
    public partial class RemoveDeviceFailed : DialogWindow
    {
        public RemoveDeviceFailed(string device)
            : base()
        {
            InitializeComponent();

            var strFormat = LocaleMgr.Instance.LookupString("IDS_STOP_FAIL");
            // The localized string uses a printf-style %s. Each %s becomes the .NET placeholder
            // {0}, so "X %s" with device "D" shows "X D".
            PART_STOPFAIL.Text = string.Format(strFormat.Replace("%s", "{0}"), device);
        }

        private void OnApply(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
