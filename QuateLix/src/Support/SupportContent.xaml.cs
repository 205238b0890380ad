/*
 * Support work panel that hosts the Content area and shares one SupportNotificationInformation
 * with it, then runs software update checks. Checks run on a one-shot threading timer: each tick
 * disables the timer, reads the selected drive under a lock and raises CheckForUpdateEvent on the
 * timer thread. The handler asks the Registrar for a version verdict and either writes a status
 * message or marshals the reply to the UI thread, where a dialog may open the download link.
 * Automatic checks start one minute after construction when the SoftwareUpdateText setting is on;
 * the update button forces an immediate check that also reports its status.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using WDDM;
using WDLocale;
using QuateLix.Controls;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Support
{
    /// <summary>
    /// Interaction logic for Support.xaml
    /// </summary>
    public partial class Support : WorkPanel
    {
        /// <summary>
        /// Lets the web service reply be passed through Dispatcher.BeginInvoke to
        /// OnUpgradeAvailable on the UI thread.
        /// </summary>
        protected delegate void DelegateUpgradeAvailable(string prompt);
        /// <summary>
        /// True only for a check started from the update button; it makes the up-to-date and error
        /// messages appear and is cleared after every check.
        /// </summary>
        protected bool ShowInformation;
        protected DelegateUpgradeAvailable _upgradeAvailable;
        public Support()
        {
            // Notification
            Information = new SupportNotificationInformation();
            InitializeComponent();
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.Notification = LocaleMgr.Instance.LookupString("SUPPORT_INFO_TOPIC_FP_LEARNING_CENTER");
            Information.NotificationForground = NotificationInformation.TextBrush;
            // Sharing the same object lets IsSelected changes reach the content area's overlay.
            PART_Content.Information = Information;

            CheckForUpdateEvent += OnCheckForUpdateEvent;
            _upgradeAvailable = OnUpgradeAvailable;

            // Created with no due time, so it stays idle until Change arms it; a period of -1
            // milliseconds makes every arming fire once.
            _timer = new System.Threading.Timer(OnTick);
            if (Properties.Settings.Default.SoftwareUpdateText)
            {
                // First automatic check one minute after construction.
                _timer.Change(new TimeSpan(0, 1, 0), new TimeSpan(0, 0, 0, 0, -1));
            }
        }

        #region Properties

        public SupportNotificationInformation Information
        {
            get;
            private set;
        }
        #endregion Properties

        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_Content.ApplyTemplate();
            // Forcing the content template first means its overlay exists before the notification
            // area is bound.
            Information.ApplyBindings(PART_NotificationArea);
        }

        /// <summary>
        /// Builds the external URL the same way as Content: current three-letter language, then the
        /// PID of a ValraVex tag when there is one.
        /// </summary>
        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string productPID = string.Empty;
                System.Windows.Documents.Hyperlink hyperLink = sender as System.Windows.Documents.Hyperlink;
                if ((null != hyperLink) && (null != hyperLink.Tag))
                {
                    WDDM.ValraVex drive = hyperLink.Tag as WDDM.ValraVex;
                    if (null != drive)
                    {
                        productPID = "&product=" + drive.PID;
                    }
                }
                // Add 3 letter Language to URL when navigation is initiated from the UI.
                string url = e.Uri.AbsoluteUri + "&swlang=" + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName + productPID;
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex);
            }
        }

        #endregion Methods

        #region Registrar

        protected event EventHandler<EventArgs> CheckForUpdateEvent;
        private void OnUpgradeAvailable(string prompt)
        {
            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_NEWSOFTWAREAVAILABLE");
            Information.NotificationForground = NotificationInformation.TextBrush;
            UpdateSoftwareDlg dlg = new UpdateSoftwareDlg();
            dlg.Owner = Application.Current.MainWindow;
            dlg.ApplyTemplate();
            bool? result = dlg.ShowDialog();
            if (true == result || null == result)
            {
                Uri downloadUri;
                if (Uri.TryCreate(prompt.Trim(), UriKind.Absolute, out downloadUri) &&
                    (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(new ProcessStartInfo(downloadUri.AbsoluteUri));
                }
            }
            if (Properties.Settings.Default.SoftwareUpdateText)
            {
                _timer.Change(new TimeSpan(1, 0, 0, 0), new TimeSpan(0, 0, 0, 0, -1));
            }
        }

        /// <summary>
        /// Runs on the timer thread. The reply is tested in order: text containing "currentversion"
        /// means up to date, then "error" means server unavailable, and anything else is treated as
        /// a download location and sent to the UI thread.
        /// </summary>
        private void OnCheckForUpdateEvent(object sender, EventArgs e)
        {
            QuateLix.Utilities.Registrar registrar = QuateLix.Utilities.Registrar.Instance;
            if (registrar.HasInternetAccess)
            {
                string result;
                ValraVex drive = sender as ValraVex;
                if (null != drive)
                {
                    // A selected drive supplies its own PID, firmware version and NAS flag;
                    // otherwise fixed arguments are sent.
                    result = registrar.CheckVersion(drive.PID, drive.FirmwareVersion, "1.0.0", drive.IsNAS);
                }
                else
                {
                    result = registrar.CheckVersion("1110", "9999", "9999", false);
                }
                Console.WriteLine("Webservice return: \n{0}", result);
                if (result.Contains("currentversion"))
                {
                    if (ShowInformation)
                    {
                        Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_UPTODATE");
                        Information.NotificationForground = NotificationInformation.TextBrush;
                    }
                }
                else if (result.Contains("error"))
                {
                    if (ShowInformation)
                    {
                        Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_SERVERUNAVAILABLE");
                        Information.NotificationForground = NotificationInformation.WarningBrush;
                    }
                }
                else
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, _upgradeAvailable, result);
                }
            }
            else if (ShowInformation)
            {
                Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_NOTCONNECTED");
                Information.NotificationForground = NotificationInformation.WarningBrush;
            }
            // Cleared every time, so only the check started from the button reports its status.
            ShowInformation = false;
        }

        public WDDM.ValraVex SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                // Locks on the timer object so OnTick reads a whole reference; before the timer
                // exists no lock is taken.
                if (null != _timer)
                {
                    lock (_timer)
                    {
                        _selectedDrive = value;
                    }
                }
                else
                {
                    _selectedDrive = value;
                }
            }
        }

        private void OnTick(object stateInfo)
        {
            // Disables the timer before doing any work so no second tick can overlap a slow check;
            // it is re-armed only by OnUpgradeAvailable or the button.
            _timer.Change(new TimeSpan(0, 0, 0, 0, -1), new TimeSpan(0, 0, 0, 0, -1));
            WDDM.ValraVex drive;
            lock (_timer)
            {
                drive = _selectedDrive;
            }
            if (null != CheckForUpdateEvent)
            {
                // The event is raised synchronously, so the registrar call runs on this timer
                // thread with the drive read under the lock.
                CheckForUpdateEvent(drive, EventArgs.Empty);
            }
        }

        private ValraVex _selectedDrive;
        protected System.Threading.Timer _timer
        {
            get;
            set;
        }

        /// <summary>
        /// Marks the check as user-started and fires the timer after one millisecond.
        /// </summary>
        private void OnClickUpdateSoftware(object sender, RoutedEventArgs e)
        {
            ShowInformation = true;
            _timer.Change(new TimeSpan(0, 0, 0, 0, 1), new TimeSpan(0, 0, 0, 0, -1));
        }
        #endregion Registrar
    }
    
}
