using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WDDM;

namespace QuateLix.Settings
{
    /// <summary>
    /// Interaction logic for SetupSelection.xaml: the choice between the software settings and
    /// the settings of the selected drive.
    /// </summary>
    public partial class SetupSelection : UserControl
    {
        public static readonly RoutedEvent SetupSoftwareClickEvent = EventManager.RegisterRoutedEvent("SetupSoftwareClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SetupSelection));
        public static readonly RoutedEvent SetupDeviceClickEvent = EventManager.RegisterRoutedEvent("SetupDeviceClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SetupSelection));

        public SetupSelection()
        {
            InitializeComponent();
        }

        [Category("Behavior")]
        public event RoutedEventHandler SetupSoftwareClick
        {
            add { AddHandler(SetupSoftwareClickEvent, value); }
            remove { RemoveHandler(SetupSoftwareClickEvent, value); }
        }

        [Category("Behavior")]
        public event RoutedEventHandler SetupDeviceClick
        {
            add { AddHandler(SetupDeviceClickEvent, value); }
            remove { RemoveHandler(SetupDeviceClickEvent, value); }
        }

        public SettingsNotification Information { get; set; }

        public ValraVex SelectedDrive { get; set; }

        private void OnSetupSoftwareClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(SetupSoftwareClickEvent));
        }

        private void OnSetupDeviceClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(SetupDeviceClickEvent));
        }
    }
}
