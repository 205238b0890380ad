/*
 * Runs an onboarding window that moves the user between a pre-backup page, a backup page and
 * device settings. The constructor matches the DRIVE command-line argument to a drive letter of an
 * available device and keeps that device as SelectedDrive. When the content host loads, the TASK
 * argument picks the first page. Backup and settings controls are each built once, then swapped
 * into OnBoardingContent, and their button events route back here to change pages, raise
 * ContinueToHomeClick or close. Once the window becomes visible, a 350 ms timer polls until a
 * static named mutex is created and the main window is brought to the front.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Windows.Controls;
using System.Windows.Interop;
using WDIO;
using QuateLix.Utilities;
using WDDM;
using System.Windows.Input;
using QuateLix.Controls;
using WDLocale;
using QuateLix.Backup;
using QuateLix.Settings;
using QuateLix.Properties;
using WDUtilities;

namespace QuateLix
{
    // NOTE: This class's namespace should be QuateLix
    public partial class OnBording : BorderlessWindow
    {

        public OnBording()
        {
            InitializeComponent();
            SetFontFamily();

            // The value is upper-cased and compared case-insensitively with each single drive
            // letter. When DRIVE is absent the empty default matches no letter, so SelectedDrive
            // stays null.
            string Drive = CommandLineArgumentsMgr.Lookup("DRIVE", "").ToUpper();

            // determine which supported device is selected
            try
            {
                // Available is filled only for this search and cleared again below; any exception
                // is logged and construction goes on with whatever SelectedDrive holds.
                ValraVexCollection.InitAvailable(this.Dispatcher, false);
                foreach (ValraVex valraVex in ValraVexCollection.Available)
                {
                    foreach (char drive in valraVex.DriveLetters)
                    {
                        if (string.Compare(Drive, drive.ToString(), true) == 0)
                        {
                            // found drive
                            SelectedDrive = valraVex;
                            // For letter E this formats "E:\" on Windows before resolving the
                            // volume root.
                            SelectedDrive.MountPointWin32 = VolumeInfo.RootFromPath(string.Format("{0}{1}{2}", drive, Path.VolumeSeparatorChar, Path.DirectorySeparatorChar));
                            break;
                        }
                    }
                    // The inner break only leaves the letter loop, so this check stops the device
                    // loop at the first match.
                    if (SelectedDrive != null)
                        // found SelectedDrive, break out of ValraVexCollection.Available loop
                        break;
                }
                ValraVexCollection.Clear(this.Dispatcher);
            }
            catch (System.Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
            }

            // The timer is only created here; OnIsVisibleChanged starts it.
            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 350);
            _timer.Tick += this.OnTick;
        }

        // required to support custom minimize/maximize
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window's HwndSource is published on App, and the Help command is bound here.
            // InvalidateRequerySuggested makes WPF re-check CanExecute at once rather than on the
            // next input.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            App.HwndMainWindow = hwndSource;
            // To support specific UI via help command
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, App.HelpExecuted, App.HelpCanExecute));
            CommandManager.InvalidateRequerySuggested();
        }

        // the selected device displayed in the UI
        public ValraVex SelectedDrive { get; private set; }

        // The Backup based control displayed in UI
        public Backup.Backup Backup { get; private set; }
        public Backup.PreBackup PreBackup { get; private set; }

        // The Settings based control displayed in UI
        public Settings.Settings Settings { get; private set; }

        /// <summary>
        /// Hands SelectedDrive to the App and sets the source partition to the drive whose name
        /// prefixes the system directory, e.g. "C:\" for "C:\Windows\system32". If no drive
        /// matches, the partition is left as it was.
        /// </summary>
        private void SetBackupSourceAndDestination()
        {
            App app = Application.Current as App;
            app.SelectedDevice = SelectedDrive;

            DriveInfo[] drives = DriveInfo.GetDrives();
            if (drives.Length > 0)
            {
                foreach (DriveInfo di in DriveInfo.GetDrives())
                {
                    if (Environment.SystemDirectory.StartsWith(di.Name))
                        // found system drive
                        app.SelectedSourcePartition = VolumeInfo.RootFromPath(di.Name);
                }
            }
        }

        private void OnStopBackupClick(object sender, RoutedEventArgs e)
        { 
            // Nothing to do here.
        }

        /// <summary>
        /// Settings are shown only for a device that supports them; otherwise the window raises
        /// ContinueToHomeClick. MinHeight is pinned to the current height before the page swap.
        /// </summary>
        private void OnSkipBackupClick(object sender, RoutedEventArgs e)
        {
            if (SelectedDrive != null && SelectedDrive.SupportsDriveSettings)
            {
                MinHeight = ActualHeight;
                ShowDeviceSettings();
            }
            else
            {
                OnContinueToHomeClick(sender, e);
            }
        }

        private void OnStartBackupClick(object sender, RoutedEventArgs e)
        { 
            // Nothing to do here.
        }

        private void OnContinueToSettingsClick(object sender, RoutedEventArgs e)
        {
            if (SelectedDrive != null && SelectedDrive.SupportsDriveSettings)
            {
                MinHeight = ActualHeight;
                ShowDeviceSettings();
            }
            else
            {
                OnContinueToHomeClick(sender, e);
            }
        }

        [System.ComponentModel.Category("Behavior")]
        public event RoutedEventHandler ContinueToHomeClick
        {
            // add and remove methods
            add { AddHandler(ContinueToHomeClickEvent, value); }
            remove { RemoveHandler(ContinueToHomeClickEvent, value); }
        }

        /// <summary>
        /// The bubbling event is raised on this window itself, so handlers added through
        /// ContinueToHomeClick receive it.
        /// </summary>
        public static readonly RoutedEvent ContinueToHomeClickEvent =
        EventManager.RegisterRoutedEvent("ContinueToHomeClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OnBording));

        /// <summary>
        /// Also attached to Settings.ContinueToHomeClick, so the settings control's request is
        /// re-raised as this window's event.
        /// </summary>
        private void OnContinueToHomeClick(object sender, RoutedEventArgs e)
        {   
            // raise event on click
            RoutedEventArgs newEventArgs = new RoutedEventArgs(OnBording.ContinueToHomeClickEvent);
            RaiseEvent(newEventArgs);
        }

        private void OnBackToBackupClick(object sender, RoutedEventArgs e)
        {
            ShowBackup();
        }

        /// <summary>
        /// Saves the pre-backup checkbox state to user settings before moving on to the backup
        /// page.
        /// </summary>
        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.FileFolderMode = PreBackup.PART_FileFolderBackup.IsChecked.Value;
            Properties.Settings.Default.Save();
            ShowBackup();
        }

        private void OnFinishClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public string BackupHelpText { get; private set; }
        public string SettingsHelpText { get; private set; }

        /// <summary>
        /// Works with ShowDeviceSettings to keep one Help text per page. Leaving settings saves the
        /// current text as SettingsHelpText. BackupHelpText is captured once, after the backup
        /// control is built, and is restored on every later visit.
        /// </summary>
        private void ShowBackup()
        {
            Title = LocaleMgr.Instance.LookupString("GENERIC_TAB_BACKUP");
            SettingsHelpText = ApplicationCommands.Help.Text;

            if (Backup == null)
            {
                Backup = new Backup.Backup();
                Backup.ApplyTemplate();
                Backup.IsOnBoarding = true;
                Backup.BackupToggleButtonsVisibility = Visibility.Collapsed;
                Backup.Focusable = false;
                Backup.StartBackupClick += new RoutedEventHandler(OnStartBackupClick);
                Backup.StopBackupClick += new RoutedEventHandler(OnStopBackupClick);
                Backup.SkipBackupClick += new RoutedEventHandler(OnSkipBackupClick);
                Backup.ContinueToSettingsClick += new RoutedEventHandler(OnContinueToSettingsClick);
                BackupHelpText = ApplicationCommands.Help.Text;                
            }
            // Source and destination are refreshed each time the backup page is shown, not only on
            // first creation.
            SetBackupSourceAndDestination();
            ApplicationCommands.Help.Text = BackupHelpText;
            OnBoardingContent.Content = Backup;
            Backup.Focus();
            // Opens the backup control on its Information item.
            Backup.PART_Content.Information.IsSelected = true;
        }

        /// <summary>
        /// The mirror of ShowBackup: it saves the backup page's Help text and restores the settings
        /// text. On first creation, SelectedDrive and IsOnBoarding are set before the template is
        /// applied.
        /// </summary>
        private void ShowDeviceSettings()
        {
            Title = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ADVANCEDDRIVESETTINGS");
            BackupHelpText = ApplicationCommands.Help.Text;

            if (Settings == null)
            {
                Settings = new Settings.Settings();
                Settings.SelectedDrive = SelectedDrive;
                Settings.IsOnBoarding = true;
                Settings.ApplyTemplate();
                Settings.Focusable = false;
                Settings.BackClick += new RoutedEventHandler(OnBackToBackupClick);
                Settings.ContinueToHomeClick += new RoutedEventHandler(OnContinueToHomeClick);
                Settings.FinishClick += new RoutedEventHandler(OnFinishClick);
                SettingsHelpText = ApplicationCommands.Help.Text;                
            }
            ApplicationCommands.Help.Text = SettingsHelpText;
            OnBoardingContent.Content = Settings;
            Settings.Focus();
        }

        public ContentControl OnBoardingContent { get; private set; }
        /// <summary>
        /// Loaded handler for the content host. The page methods write into OnBoardingContent, so
        /// they only run from here or from button events raised after this.
        /// </summary>
        private void OnContentControlLoaded(object sender, RoutedEventArgs e)
        {

            OnBoardingContent = sender as ContentControl;

            // MaxHeight is the smaller of 738 and the work area height: with a 700 px work area it
            // becomes 700, with a 1040 px one it is 738.
            const double golden = 738;

            //Get the WorkArea.
            Rect WorkingArea = SystemParameters.WorkArea;

            // Maximize window height for OnBoarding, limited to the working area.
            MaxHeight = Math.Min(golden, WorkingArea.Height);

            // An unrecognised task leaves the content host empty.
            string Task = CommandLineArgumentsMgr.Lookup("TASK");

            // determine which dialog to launch.
            switch (Task.ToUpper())
            {
                case "PREBACKUP":
                    {
                        Title = LocaleMgr.Instance.LookupString("SELECTBACKUPPLAN_LABEL_TITLE");
                        PreBackup = new PreBackup();
                        PreBackup.ApplyTemplate();
                        OnBoardingContent.Content = PreBackup;
                        PreBackup.Focus();
                        // The destination is SelectedDrive, which is null when DRIVE matched no
                        // device. The Next button leads to OnNextClick.
                        PreBackup.SetDestination(SelectedDrive);
                        PreBackup.PART_Next.Click += new RoutedEventHandler(this.OnNextClick);
                        break;
                    }
                case "BACKUP":
                    {
                        ShowBackup();
                        break;
                    }
                case "SETTINGS":
                    {
                        // The settings task fixes the width at 629 by setting the minimum and
                        // maximum to the same value.
                        MinWidth = 629;
                        MaxWidth = 629;
                        ShowDeviceSettings();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

        }

        /// <summary>
        /// Runs once, while the static syncMutex is null, and asks for initial ownership. If
        /// UnauthorizedAccessException is thrown the field stays null, but the main window is still
        /// brought forward, activated, and Topmost is cleared.
        /// </summary>
        private void CreateSyncMutex()
        {
            // create mutex and bring the main window to the foreground
            if (syncMutex == null)
            {
                try
                {
                    syncMutex = new System.Threading.Mutex(true, Mutex_NAME);
                }
                catch (UnauthorizedAccessException)
                { }
                HwndSource hwndSource = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
                // SetForegroundWindow is called only when the main window has a native handle.
                if (hwndSource.Handle != IntPtr.Zero)
                { WinApi.SetForegroundWindow(hwndSource.Handle); }
                Application.Current.MainWindow.Activate();
                Topmost = false;
            }
        }

        private const string Mutex_NAME = "PribeTroApplication";
        private static System.Threading.Mutex syncMutex = null;
        private DispatcherTimer _timer;

        /// <summary>
        /// The timer is stopped before CreateSyncMutex, so each start gives at most one attempt. If
        /// that attempt leaves syncMutex null, polling resumes only on the next visibility change.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            if (syncMutex == null)
            {
                _timer.Stop();
                this.CreateSyncMutex();
            }
        }

        /// <summary>
        /// Fires on both showing and hiding; either starts polling while no mutex exists.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // start polling
            if (syncMutex == null)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Pulls the window back inside the screen. For example, with a work area height of 1040,
        /// ActualHeight 738 and Top 400, the bottom at 1138 is too low, so Top becomes 302. The
        /// horizontal check uses the virtual screen width instead.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {

            if (Top + ActualHeight > SystemParameters.WorkArea.Height)
                Top = SystemParameters.WorkArea.Height - ActualHeight;
            if (Left + ActualWidth > SystemParameters.VirtualScreenWidth)
                Left = SystemParameters.VirtualScreenWidth - ActualWidth;
        }

    }
}
