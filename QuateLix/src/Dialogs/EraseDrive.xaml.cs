/*
 * A drive-erase dialog whose title and body text are chosen by drive type. Construction clears any
 * stored password and prepares a one-second timer. OnFormat deletes the drive's destination rules,
 * shows a progress bar and countdown, and starts DriveErase; its callback, OnDriveEraseCallback,
 * restores the controls and shows the result. _formatComplete decides whether OnTick writes the
 * countdown, and a window hook presses Cancel when a device removal leaves the drive with the
 * letter '?'.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using WDDM;
using WDLocale;
using QuateLix.Utilities;

namespace QuateLix.Dialogs
{
    /// <summary>
    /// Interaction logic for EraseDrive.xaml
    /// </summary>
    public partial class EraseDrive : DialogWindow
    {
        ValraVex _drive;

        DispatcherTimer _timer;
        TimeSpan _timeRemaining;

        bool _formatComplete;

        Cursor _oldCursor;

        public EraseDrive(ValraVex drive)
            : base()
        {
            _drive = drive;
            InitializeComponent();

            // The countdown starts at 59 seconds, and OnFormat resets it to the same value before
            // each erase.
            _timeRemaining = new TimeSpan(0, 0, 59);

            _drive = drive;
            if (drive.HasStoredPassword(false))
                drive.RemoveEncryptedPassword(false);
            // Starting as complete keeps OnTick from writing the countdown until OnFormat clears
            // the flag.
            _formatComplete = true;

            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 1);            
            _timer.Tick += new EventHandler(OnTick);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            // The hook needs the window's native handle, which exists only from
            // OnSourceInitialized on, not in the constructor.
            source.AddHook(new HwndSourceHook(WndProc));
        }

        IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WinApi.WM_DEVICECHANGE:
                    {
                        int value = wParam.ToInt32();
                        if (value == (int)WinApi.WindowsDeviceDetectEvent.DBT_DEVICEREMOVECOMPLETE)
                        {
                            // After a removal completes, the drive counts as gone when its letter
                            // reads '?'. The Cancel button is then invoked through UI Automation,
                            // which raises its Click just as a user press would.
                            if (_drive.DriveLetter == '?')
                            {
                                Button btnCancel = FindName("PART_Cancel") as Button;
                                ButtonAutomationPeer buttonPeer = new ButtonAutomationPeer(btnCancel);
                                IInvokeProvider invokeProv = buttonPeer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                                invokeProv.Invoke();
                            }
                        }
                    }
                    break;
            }
            // Returning zero without setting handled lets every message continue to normal
            // processing.
            return (IntPtr.Zero);
        }

        void OnProgressBarLoaded(object sender, RoutedEventArgs e)
        {
            ProgressBar progressBar = FindName("PART_ProgressBar") as ProgressBar;
            // ApplyTemplate builds the template's visual tree so that Template.FindName can return
            // PART_BarberPole.
            progressBar.ApplyTemplate();
            Rectangle pole = progressBar.Template.FindName("PART_BarberPole", progressBar) as Rectangle;
            pole.Visibility = Visibility.Visible;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            string blurb = string.Empty;
            TextBlock title = FindName("PART_Title") as TextBlock;
            title.Text = string.Format(LocaleMgr.Instance.LookupString("UNLOCK_NOTIFICATION_TOOMANYATTEMPTS"), _drive.ToShortString());

            // Only the listed drive types get a body text; any other type leaves the prompt empty.
            switch (_drive.DriveType)
            {
                case DriveRadioButtonTypes.DasDrive:
                case DriveRadioButtonTypes.MyBook:
                case DriveRadioButtonTypes.MyBookAlu:
                    blurb = LocaleMgr.Instance.LookupString("UNLOCK_LABEL_TOOMANYATTEMPTSBLURB_MYBOOK");
                    break;

                case DriveRadioButtonTypes.HID:
                case DriveRadioButtonTypes.MyPassport:
                case DriveRadioButtonTypes.MyPassportUltraOrEssential:
                case DriveRadioButtonTypes.MyBookStudio:
                    blurb = LocaleMgr.Instance.LookupString("UNLOCK_LABEL_TOOMANYATTEMPTSBLURB_MYPASSPORT");
                    break;
            }

            TextBlock prompt = FindName("PART_Prompt") as TextBlock;
            prompt.Text = blurb;
        }

        private bool ProgressBarVisible
        {
            set
            {
                ProgressBar pb = FindName("PART_ProgressBar") as ProgressBar;
                pb.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        void OnDriveEraseCallback(bool bSuccess)
        {
            _formatComplete = true;

            PART_Format.IsEnabled = true;
            ProgressBarVisible = false;
            _timer.Stop();
            Cursor = _oldCursor;

            // Clearing the agreement box makes the user confirm again before another erase.
            PART_IAgree.IsChecked = false;

            if (!bSuccess)
                PART_Title.Text = LocaleMgr.Instance.LookupString("GENERIC_ERROR_ERASEDRIVE");
            else
            {
                PART_Title.Text = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_DRIVEISERASED");

                // SendMessage is synchronous, so the main window handles the volume-name change
                // before the controls below are hidden.
                HwndSource hwndSource = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
                if (hwndSource.Handle != IntPtr.Zero)
                {
                    WinApi.SendMessage(hwndSource.Handle, WinApi.WM_APP_DRIVEVOLUMENAMECHANGED, IntPtr.Zero, IntPtr.Zero);
                }

                PART_Format.Visibility = PART_DockPanel1.Visibility = PART_DockPanel2.Visibility = PART_VerticalSeparator.Visibility = Visibility.Hidden;
                PART_ResetSecurity.Visibility = Visibility.Visible;
                if (_drive != null)
                {
                    switch (_drive.DriveType)
                    {
                        case DriveRadioButtonTypes.MyBookStudio:
                            _drive.DisableCDROM = true;
                            break;
                    }
                }
            }
        }

        void OnTick(object sender, EventArgs e)
        {
            // The count drops by one second per tick whatever the erase progress, so the first
            // tick shows 00:00:58; the title changes only while _formatComplete is false.
            TimeSpan elapsed = TimeSpan.FromSeconds(1);
            _timeRemaining = _timeRemaining.Subtract(elapsed);

            if (!_formatComplete)
            {
                string message = string.Format(LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ERASINGDRIVE"), _timeRemaining.ToString());
                TextBlock title = FindName("PART_Title") as TextBlock;
                title.Text = message;
            }
        }

        void OnFormat(object sender, RoutedEventArgs e)
        {
            try
            {
                _timeRemaining = new TimeSpan(0, 0, 59);

                // Delete any destination rules before we attempt to erase the drive.
                foreach (string guid in _drive.VolumeGUIDs.ToArray())
                {
                    try
                    {
                        RulesEngineProxy proxy = new RulesEngineProxy();
                        proxy.DeleteDestinationRules(guid);
                    }
                    catch (Exception ex)
                    {
                        ApplicationLog.Instance.LogEvent(ex.ToString());
                    }
                }

                // The cursor is saved here so the callback can restore it.
                _oldCursor = Cursor;
                Cursor = Cursors.Wait;
                ProgressBarVisible = true;
                PART_Format.IsEnabled = false;
                _timer.Start();

                TextBlock title = FindName("PART_Title") as TextBlock;
                title.Text = string.Format(LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ERASINGDRIVE"), _timeRemaining.ToString());
                // The flag is cleared just before the erase starts, so ticks from the running
                // timer begin updating the title from now on.
                _formatComplete = false;
                // OnDriveEraseCallback later sets the flag again, stops the timer and restores the
                // cursor, whether the erase reports success or failure.
                _drive.DriveErase(Dispatcher, 1000 * 120, OnDriveEraseCallback);
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex);
                // Any exception while starting is logged, and the dialog closes with a false
                // result.
                DialogResult = false;
            }
        }
    }
}
