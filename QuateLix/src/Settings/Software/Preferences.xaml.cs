/*
 * A WPF preferences panel that exposes one persisted update-check flag and fills in a notification
 * object when one is assigned. The flag reads and writes the application's default settings, saves
 * at once and raises change notification so bindings refresh.
 */
using System.Windows;
using System.Windows.Controls;
using WDIO;
using WDDM;
using WDLocale;
using QuateLix.Properties;
using QuateLix.Controls;
using System.ComponentModel;

namespace QuateLix.Settings.Software
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list, even if a subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
        public Preferences()
        {
            InitializeComponent();
        }

        public bool IsCheckForUpdatesChecked
        {
            get
            {
                return Properties.Settings.Default.SoftwareUpdateText;
            }
            set
            {
                Properties.Settings.Default.SoftwareUpdateText = value;
                // Save writes the user settings store on every set, so each toggle persists
                // immediately.
                Properties.Settings.Default.Save();
                OnPropertyChanged("IsCheckForUpdatesChecked");
            }
        }

        private SettingsNotification _information;

        public SettingsNotification Information
        {
            get { return _information; }
            set
            {
                _information = value;
                // Each assignment overwrites all of these members, replacing whatever another
                // panel set on the same object.
                Information.ProgressBarVisiblity = Visibility.Collapsed;
                Information.BarberPoleVisiblity = Visibility.Collapsed;
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_ADVANCEDSOFTWARESETTINGS_PREFERENCES");
                Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS2E";
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
    }
}
