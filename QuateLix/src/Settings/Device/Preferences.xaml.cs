/*
 * Backs the software-preferences page. It binds the update-check option straight to the
 * application's saved settings, sets the page's default notification text, and handles the control
 * that enables backup retrieval. That handler sends a window message to the main window and then
 * sets IsDriveSettingsOnly to false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Interop;
using WDUtilities;
using WDIO;
using QuateLix.Controls;
using WDLocale;

namespace QuateLix.Settings.Device
{
   /// <summary>
   /// Interaction logic for Preferences.xaml
   /// </summary>
   public partial class Preferences : UserControl, INotifyPropertyChanged
   {
      SettingsNotification _information = null;
      public Preferences()
      {
         InitializeComponent();
      }
      #region propertychanged event handling
      public event PropertyChangedEventHandler PropertyChanged;
      protected void OnPropertyChanged(string name)
      {
         PropertyChangedEventHandler handler = PropertyChanged;
         if (null != handler)
         {
            handler(this, new PropertyChangedEventArgs(name));
         }
      }
      #endregion
      #region binding
      public bool IsCheckForUpdatesChecked
      {
         // Reads and writes the SoftwareUpdateText application setting rather than a field of this
         // control.
         get { return QuateLix.Properties.Settings.Default.SoftwareUpdateText; }
         set
         {
            QuateLix.Properties.Settings.Default.SoftwareUpdateText = value;
            // Saves on every change, so the choice persists without a separate save step.
            QuateLix.Properties.Settings.Default.Save();
            OnPropertyChanged("IsCheckForUpdatesChecked");
         }
      }
      #endregion
      #region IPageItem Members

      public SettingsNotification Information
      {
         get { return this._information; }
         set
         {
            // Resets the shared notification to this page's default text and help topic, with the
            // progress indicators hidden.
            this._information = value;
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.NotificationForground = NotificationInformation.TextBrush;
            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_ADVANCEDSOFTWARESETTINGS_PREFERENCES");
            Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS2E";
            Information.ProgressBarMaximum = 100;
            Information.ProgressBarValue = 100;
         }
      }
      #endregion
      public bool IsOnBoarding { get; set; }
      private void OnEnableBackupRetrieve(object sender, RoutedEventArgs e)
      {
         // Uses the main window's native handle so the message reaches the window procedure of
         // that window.
         var wnd = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
         if (IntPtr.Zero != wnd.Handle)
            WinApi.SendMessage(wnd.Handle, 0x800C, IntPtr.Zero, IntPtr.Zero);
         // Cleared even when no message was sent because the handle was zero.
         Information.IsDriveSettingsOnly = false;
      }
   }
}
