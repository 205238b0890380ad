using System.Windows.Controls;

namespace QuateLix.Settings.Software
{
    /// <summary>
    /// Interaction logic for SoftwareSettings.xaml: the software settings page, which holds the
    /// software preferences.
    /// </summary>
    public partial class SoftwareSettings : UserControl
    {
        private SettingsNotification _information;

        public SoftwareSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new preferences view reads the saved preferences each time the page is shown.
        /// </summary>
        public void Initialize()
        {
            PART_Content.Content = new Preferences();
        }

        public SettingsNotification Information
        {
            get { return _information; }
            set
            {
                _information = value;
                Preferences preferences = PART_Content.Content as Preferences;
                if (null != preferences)
                {
                    preferences.Information = value;
                }
            }
        }
    }
}
