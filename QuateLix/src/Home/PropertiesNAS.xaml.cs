/*
 * A drive-properties dialog that labels its manufacturer and model fields from the locale table
 * and opens hyperlinks externally.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Interop;
using WDDM;
using WDLocale;
using QuateLix.Dialogs;
using QuateLix.Utilities;
using System.Diagnostics;

namespace QuateLix.Home
{
    /// <summary>
    /// Interaction logic for PropertiesNAS.xaml
    /// </summary>
    public partial class PropertiesNAS : DialogWindow
    {
        public PropertiesNAS(ValraVex device)
        {
            Device = device;
            InitializeComponent();
            PART_Manufacture.Text = LocaleMgr.Instance.LookupString("NAS_MANUFACTURER_LABEL");
            PART_Model.Text = LocaleMgr.Instance.LookupString("NAS_MODEL_LABEL");
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Sets a 300 minimum width.
            MinWidth = 300;
        }

        public ValraVex Device { get; private set; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each column gets the other's width as its minimum. At 120 and 90, troubleshooting
            // gets minimum 120 and details gets 90, because ActualWidth is not updated until the
            // next layout pass.
            PART_TroubleshootingColumn1.MinWidth = PART_DeviceDetailsColumn1.ActualWidth;
            PART_DeviceDetailsColumn1.MinWidth = PART_TroubleshootingColumn1.ActualWidth;
        }

        private void OnRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the link's absolute URI through ProcessStartInfo; on failure it is logged
                // and the event is left unhandled.
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex);
            }
        }
    }
}
