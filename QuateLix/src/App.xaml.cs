using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using WDDM;
using QuateLix.Backup;
using QuateLix.Statistics;
using QuateLix.Utilities;

namespace QuateLix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged
    {
        #region Data Members
        /// <summary>
        /// The single-instance mutexes that FrontParlor and OnBording own once they are shown.
        /// </summary>
        private const string FrontParlorMutex_NAME = "BravoVel";
        private const string OnBordingMutex_NAME = "PribeTroApplication";

        /// <summary>
        /// The handle of the window that is shown, set by FrontParlor and OnBording.
        /// </summary>
        public static HwndSource HwndMainWindow;

        /// <summary>
        /// Manual-reset events: exit is signalled when the program ends, not-suspended is
        /// signalled while the system runs, retrieve-incomplete is signalled when a retrieve
        /// loses its drive.
        /// </summary>
        public static IntPtr hExitEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, string.Empty);
        public static IntPtr hNotSuspendedEvent = WinApi.CreateEvent(IntPtr.Zero, true, true, string.Empty);
        public static IntPtr hRetrieveIncompleteEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, string.Empty);

        /// <summary>
        /// The help viewer; one is shown at a time.
        /// </summary>
        private static InfoWindow _infoWindow;
        #endregion Data Members

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region Properties

        public AppSettings AppSettings { get; private set; }

        private ValraVex _selectedDevice;
        /// <summary>
        /// The drive chosen on Home (or given to the onboarding). The Backup and Retrieve tabs
        /// bind to IsDeviceSelected, so both changes are raised.
        /// </summary>
        public ValraVex SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
                OnPropertyChanged("IsDeviceSelected");
            }
        }

        public bool IsDeviceSelected
        {
            get { return null != _selectedDevice; }
        }

        /// <summary>
        /// The volume root of the partition backed up, e.g. "\\?\Volume{...}\".
        /// </summary>
        public string SelectedSourcePartition { get; set; }

        /// <summary>
        /// The folder files are retrieved to, the one RulesEngineProxy.SetRetrieveContentsFolder
        /// registers.
        /// </summary>
        public string RetrieveLocation
        {
            get { return QuateLix.Properties.Settings.Default.DesiredRetrieveFolder; }
        }

        #endregion Properties

        #region Start and Exit

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Another instance holds the main window's or the onboarding's mutex: it goes on alone.
            if (IsRunning(FrontParlorMutex_NAME) || IsRunning(OnBordingMutex_NAME))
            {
                Shutdown();
                return;
            }

            AppSettings = AppSettings.Load();
            SystemEvents.PowerModeChanged += OnPowerModeChanged;

            // The folders the backup can't read are gathered once, for the file/folder plan.
            Task.Factory.StartNew(() => ExcludedFolderScanner.GetScanner().StartScan());

            // TASK=PREBACKUP|BACKUP|SETTINGS (with DRIVE=<letter>) starts the onboarding.
            if (string.IsNullOrEmpty(CommandLineArgumentsMgr.Lookup("TASK", "")))
            {
                ShowFrontParlor();
            }
            else
            {
                OnBording onBording = new OnBording();
                onBording.ContinueToHomeClick += OnContinueToHomeClick;
                MainWindow = onBording;
                onBording.Show();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The worker loops of Home, Backup and the folder scan end on this event.
            WinApi.SetEvent(hExitEvent);
            GaugeStatistics.StopTallies();
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            base.OnExit(e);
        }

        private static bool IsRunning(string name)
        {
            try
            {
                Mutex mutex;
                if (!Mutex.TryOpenExisting(name, out mutex))
                    return false;
                mutex.Dispose();
            }
            catch (UnauthorizedAccessException)
            {
                // Only a mutex that exists can refuse access.
            }
            return true;
        }

        private void ShowFrontParlor()
        {
            FrontParlor frontParlor = new FrontParlor();
            MainWindow = frontParlor;
            frontParlor.Show();
        }

        /// <summary>
        /// The main window takes over before the onboarding closes, so the program goes on.
        /// </summary>
        private void OnContinueToHomeClick(object sender, RoutedEventArgs e)
        {
            Window onBording = MainWindow;
            ShowFrontParlor();
            onBording.Close();
        }

        /// <summary>
        /// FrontParlor resets the not-suspended event when the system suspends; it is set again
        /// on resume, so the waiting loops go on.
        /// </summary>
        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (PowerModes.Resume == e.Mode)
            {
                WinApi.SetEvent(hNotSuspendedEvent);
            }
        }

        #endregion Start and Exit

        #region Help

        /// <summary>
        /// Shows the help topic in the help viewer. The topic is the key the command carries
        /// (a help button's tag), else the help key of the view on show.
        /// </summary>
        public static void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string topic = e.Parameter as string;
            if (string.IsNullOrEmpty(topic))
            {
                topic = ApplicationCommands.Help.Text;
            }

            if (null == _infoWindow)
            {
                _infoWindow = new InfoWindow();
                _infoWindow.Owner = Current.MainWindow;
                _infoWindow.Closed += (s, a) => _infoWindow = null;
                _infoWindow.Show();
            }
            else
            {
                _infoWindow.Activate();
            }
            _infoWindow.TopicContent(topic);
            e.Handled = true;
        }

        public static void HelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion Help
    }
}
