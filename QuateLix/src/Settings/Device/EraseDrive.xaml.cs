using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using WDDM;
using WDLocale;
using QuateLix.Utilities;
using QuateLix.Utilities.IO;
using QuateLix.Controls;
using System.Diagnostics;
using System.ComponentModel;

namespace QuateLix.Settings.Device
{
    /// <summary>
    /// Interaction logic for EraseDrive.xaml
    /// </summary>
    public partial class EraseDrive : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EraseDrive"/> class.
        /// </summary>
        public EraseDrive()
        {
            InitializeComponent();

            Timer = new DispatcherTimer();
            Timer.Tick += new EventHandler(OnTick);
            // The one-second interval must match the one second that OnTick subtracts.
            Timer.Interval = new TimeSpan(0, 0, 1);

            // Initialize checkbox state
            IsIUnderstandChecked = false;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is on boarding.(Setup show)
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is on boarding; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnBoarding { get; set; }

        #region Methods
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            // Clears the confirmation, so each call requires it to be ticked again.
            IsIUnderstandChecked = false;
        }
        #endregion Methods

        #region Properties
        private bool _isIUnderstandChecked;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is I understand checked.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is I understand checked; otherwise, <c>false</c>.
        /// </value>
        public bool IsIUnderstandChecked
        {
            set
            {
                _isIUnderstandChecked = value;
                OnPropertyChanged("IsIUnderstandChecked");
            }
            get
            {
                return this._isIUnderstandChecked;
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="name">The name.</param>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Gets or sets the erase drive process.
        /// </summary>
        /// <value>The erase drive process.</value>
        private Process EraseDriveProcess { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [format complete].
        /// </summary>
        /// <value><c>true</c> if [format complete]; otherwise, <c>false</c>.</value>
        private bool FormatComplete { get; set; }

        /// <summary>
        /// Gets or sets the timer.
        /// </summary>
        /// <value>The timer.</value>
        private DispatcherTimer Timer { get; set; }
        /// <summary>
        /// Gets or sets the time span.
        /// </summary>
        /// <value>The time span.</value>
        private TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Gets or sets the selected drive.
        /// </summary>
        /// <value>The selected drive.</value>
        public ValraVex SelectedDrive { get; set; }

        /// <summary>
        /// Gets or sets the info.
        /// </summary>
        /// <value>The info.</value>
        public SettingsNotification Information
        {
            get
            {
                return _information;
            }

            set
            {
                _information = value;
                Information.ProgressBarVisiblity = Visibility.Collapsed;
                Information.BarberPoleVisiblity = Visibility.Collapsed;
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_ERASE");
                // SelectedDrive is dereferenced here, so it must be assigned before Information.
                // Otherwise assigning Information throws NullReferenceException.
                Information.HelpSource = ((bool)SelectedDrive.DriveSecurity() ? "SETTINGS_INFO_URL_FP_SETS4F" : "SETTINGS_INFO_URL_FP_SETS4F_NOENCR");
                // Maximum and value are both 100, so the bar is full whenever it is shown.
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
        private SettingsNotification _information;
        #endregion Properties

        #region Event Handler
        /// <summary>
        /// Called when [tick].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnTick(object sender, EventArgs e)
        {
            // Update the TimeSpan.
            TimeSpan = TimeSpan.Subtract(new TimeSpan(0, 0, 1));

            // Each tick removes exactly one second, whatever the real gap between ticks was.
            if (FormatComplete)
            {
                // When you want to switch back to timer "tick" events,
                // stop it then start it.
                Timer.Stop();
            }
            else
            {
                Information.NotificationForground = NotificationInformation.TextBrush;
                // TimeSpan.ToString gives hh:mm:ss, for example "00:00:58" after the first tick.
                Information.Notification = String.Format(LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ERASINGDRIVE"), TimeSpan.ToString());
            }
        }

        /// <summary>
        /// This runs when the erase ends and touches WPF controls directly. It must therefore run
        /// on the UI thread, because WPF controls throw when used from another thread.
        /// </summary>
        private void OnDriveEraseCallback(bool bSuccess)
        {
            // Stop ticks
            FormatComplete = true;

            // The checkbox is re-enabled and cleared, so another erase needs a fresh confirmation.
            PART_CheckboxIUnderstand.IsEnabled = true;
            PART_CheckboxIUnderstand.IsChecked = false;

            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            if (!bSuccess)
            {
                // Display Error
                Information.NotificationForground = NotificationInformation.WarningBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_ERROR_ERASEDRIVE");
            }
            else
            {
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_DRIVEISERASED");
                //Check if drives letter has been assigned after erase (remap)
                HwndSource source = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
                IntPtr messageParam = IntPtr.Zero;
                IntPtr updateParam = IntPtr.Zero;
                if (source.Handle != IntPtr.Zero)
                {
                    // SendMessage is synchronous, so the main window handles this app-defined
                    // message before the erase result is finished here. Both parameters are zero.
                    WinApi.SendMessage(source.Handle, WinApi.WM_APP_DRIVEVOLUMENAMECHANGED, messageParam, updateParam);
                }
                //Deals with DISC02182 (Disabling CDROM)
                if (SelectedDrive != null)
                {
                    // Only NAS drive types get DisableCDROM set, and only after a successful
                    // erase. Other types keep their current value.
                    switch (SelectedDrive.DriveType)
                    {
                        case DriveRadioButtonTypes.NAS:
                            SelectedDrive.DisableCDROM = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Called when [erase clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnEraseClicked(object sender, RoutedEventArgs e)
        {
            // With no drive selected, the click does nothing and shows no message.
            if (SelectedDrive != null)
            {
                try
                {
                    char driveLetter = SelectedDrive.DriveLetter;
                    // A valid handle only shows that the volume could be locked and dismounted.
                    // The handle is closed again before the erase starts.
                    System.Runtime.InteropServices.SafeHandle handle = IOWrapper.LockAndDismountVolume(driveLetter);
                    if (handle != null && !handle.IsInvalid)
                    {
                        handle.Close();

                        Information.ProgressBarVisiblity = Visibility.Visible;
                        Information.BarberPoleVisiblity = Visibility.Visible;

                        // ToArray takes a snapshot of the GUIDs before the loop. A fresh proxy is
                        // created for each GUID. A failure for one GUID is logged, and the
                        // remaining GUIDs are still processed.
                        string[] volumeGUIDs = SelectedDrive.VolumeGUIDs.ToArray();
                        RulesEngineProxy rulesEngine;
                        foreach (string s in volumeGUIDs)
                        {
                            try
                            {
                                rulesEngine = new RulesEngineProxy();
                                rulesEngine.DeleteDestinationRules(s);
                            }
                            catch (Exception ex)
                            {
                                ApplicationLog.Instance.LogEvent(ex.ToString());
                            }
                        }

                        // Initialize variables
                        FormatComplete = false;
                        // The countdown starts at 59 seconds, shown as "00:00:59". Nothing holds
                        // it at zero, so an erase that runs longer shows negative values such as
                        // "-00:00:03".
                        TimeSpan = new TimeSpan(0, 0, 59);

                        Information.NotificationForground = NotificationInformation.TextBrush;
                        Information.Notification = String.Format(LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ERASINGDRIVE"), TimeSpan.ToString());
                        Information.ProgressBarVisiblity = Visibility.Visible;
                        Information.BarberPoleVisiblity = Visibility.Visible;
                        Timer.Start();

                        // The checkbox stays disabled until OnDriveEraseCallback re-enables it.
                        PART_CheckboxIUnderstand.IsEnabled = false;

                        // The timeout is 2 * 60 * 1000 = 120000 ms, which is two minutes and twice
                        // the on-screen countdown.
                        SelectedDrive.DriveErase(this.Dispatcher, 2 * 60 * 1000, OnDriveEraseCallback);
                    }
                    else
                    {
                        ApplicationLog.Instance.LogEvent("Unable to unmount drive: " + SelectedDrive.DeviceUniqueIdTrimmed);
                        Information.NotificationForground = NotificationInformation.WarningBrush;
                        Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_ERROR_ERASEDRIVE_DRIVEINUSE");

                        // Stopping a DispatcherTimer that is not running has no effect.
                        Timer.Stop();

                        Information.ProgressBarVisiblity = Visibility.Collapsed;
                        Information.BarberPoleVisiblity = Visibility.Collapsed;
                    }
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex);
                    Timer.Stop();
                    PART_CheckboxIUnderstand.IsEnabled = true;
                    Information.NotificationForground = NotificationInformation.WarningBrush;
                    Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_ERROR_ERASEDRIVE");

                    Information.ProgressBarVisiblity = Visibility.Collapsed;
                    Information.BarberPoleVisiblity = Visibility.Collapsed;
                }
            }
        }
        #endregion Event Handler
    }
}
