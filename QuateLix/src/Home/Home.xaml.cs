using System.ComponentModel;
using System.Windows;
using WDLocale;
using QuateLix.Controls;

namespace QuateLix.Home
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : WorkPanel, INotifyPropertyChanged
    {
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

        /// <summary>
        /// Information must exist before PART_Content receives it. The content subscribes
        /// first, so App holds the new drive and source before the window hears of them.
        /// </summary>
        public Home()
        {
            Information = new HomeNotificationInformation();
            InitializeComponent();
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.Notification = LocaleMgr.Instance.LookupString("HOME_INFO_TOPIC_FP_HOME");
            Information.NotificationForground = NotificationInformation.TextBrush;
            PART_Content.Information = Information;
            Information.PropertyChanged += OnInformationPropertyChanged;
        }

        public HomeNotificationInformation Information
        {
            get;
            private set;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Information.ApplyBindings(PART_NotificationArea);
        }

        private void OnInformationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedDrive":
                case "Source":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }
    }
}
