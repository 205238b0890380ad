/*
 * Shows the available standby-timer choices for a drive and applies the chosen one. The
 * constructor copies the loaded SleeperTimeInfo list into Times for binding. Assigning
 * SelectedDrive reads the drive's current timer, rounds it up to one of five ceilings and
 * preselects the matching entry. The set button sends the selected entry's ActualTime to the drive
 * and reports success or failure through Information.
 */
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using WDLocale;
using WDDM;
using QuateLix.Collections;
using QuateLix.Controls;
using QuateLix.Model;
using QuateLix.Settings.Device;
using QuateLix.Utilities;

namespace QuateLix.Settings.Device 
{
    public partial class SleepTimer : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        ObservableCollection<SleeperTimeInfo> _times = new ObservableCollection<SleeperTimeInfo>();

        private int _selectedIndex;
        #endregion

        #region Constructors

        public SleepTimer()
        {
            this.InitializeComponent();
            
            
            // The loaded collection is copied item by item into the observable Times, so the bound
            // list gets change notifications; the loaded collection is not kept.
            SleeperTimeInfoCollection times = new SleeperTimeInfoCollection();
            //Load all the times 
            times.Load();
            //Copy all the times in our observable collection for binding duty
            foreach (SleeperTimeInfo t in times)
            {
                this._times.Add(t);
            }
            // -1 leaves the list with no selection until a drive is assigned.
            this.SelectedIndex = -1;
        } 
        #endregion

        #region Properties
       
        public bool IsOnBoarding { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        private ValraVex _selectedDrive;
        public ValraVex SelectedDrive
        {
            get { return _selectedDrive; }

            set
            {
                // The new value must not be null, because the setter calls GetStandByTimer on it
                // right away.
                _selectedDrive = value;
                // uint.MaxValue remains the lookup key when the current setting is 0 or above
                // 54000, since no bucket below matches.
                uint maxValue = uint.MaxValue;

                uint currentTimerSetting = SelectedDrive.GetStandByTimer();

                // Rounds the current setting up to the nearest ceiling among 6000, 9000, 18000,
                // 27000 and 54000. For example, 7200 falls in the second range, so 9000 is looked
                // up; exactly 9000 also gives 9000.
                if (currentTimerSetting > 0 && currentTimerSetting <= 6000)
                {
                    maxValue = 6000;
                }
                else if (currentTimerSetting > 6000 && currentTimerSetting <= 9000)
                {
                    maxValue = 9000;
                }
                else if (currentTimerSetting > 9000 && currentTimerSetting <= 18000)
                {
                    maxValue = 18000;
                }
                else if (currentTimerSetting > 18000 && currentTimerSetting <= 27000)
                {
                    maxValue = 27000;
                }
                else if (currentTimerSetting > 27000 && currentTimerSetting <= 54000)
                {
                    maxValue = 54000;
                }

               
                // A fresh collection is loaded for the lookup, and the index it returns is applied
                // to Times. This relies on Load producing the same order as the copy made in the
                // constructor.
                SleeperTimeInfoCollection results = new SleeperTimeInfoCollection();
                //Load all the times 
                results.Load();
                SelectedIndex = results.FindItem(maxValue);
            }
        }

        public ObservableCollection<SleeperTimeInfo> Times
        {
            get { return _times; }
            private set { _times = value; }
        }
        #endregion



        #region property changed
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region Information Binding

        private SettingsNotification _information;
        public SettingsNotification Information
        {
            get { return _information; }
            set
            {
                _information = value;
                Information.ProgressBarVisiblity = System.Windows.Visibility.Hidden;
                Information.BarberPoleVisiblity = System.Windows.Visibility.Hidden;
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SLEEPTIMER");
                Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4E";
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
        #endregion

        #region Setting Sleep Times

        private void OnSetSleepTimerclicked(object sender, RoutedEventArgs e)
        {
            if (SelectedDrive != null)
            {
                // Uses the entry at SelectedIndex; this expects a valid selection, since -1 is
                // outside the collection.
                SleeperTimeInfo setting = Times[SelectedIndex];
                // SetStandByTimer's boolean result chooses between the confirmation text in the
                // normal colour and the error text in the warning colour.
                if (SelectedDrive.SetStandByTimer(setting.ActualTime))
                {
                    Information.NotificationForground = NotificationInformation.TextBrush;
                    Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_TIMERHASBEENSET");
                }
                else
                {
                    Information.NotificationForground = NotificationInformation.WarningBrush;
                    Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_PROBLEMSETTINGSLEEPTIMER");
                }
            }
        }
        #endregion
    }
}
