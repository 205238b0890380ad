using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuateLix.Controls
{
    /// <summary>
    /// What a NotificationArea shows: the text and its brush, the progress bar, the success,
    /// warning and help marks, and the help topic. Each setter raises a change, so the area
    /// follows the object once ApplyBindings has tied them.
    /// </summary>
    public class NotificationInformation : INotifyPropertyChanged
    {
        #region Brushes

        public static readonly Brush TextBrush = Brushes.Black;
        public static readonly Brush WarningBrush = Brushes.Red;

        #endregion Brushes

        #region Fields

        private string _notification = string.Empty;
        private Brush _notificationForground = TextBrush;
        private Visibility _progressBarVisiblity = Visibility.Collapsed;
        private Visibility _barberPoleVisiblity = Visibility.Collapsed;
        private Visibility _successVisiblity = Visibility.Collapsed;
        private Visibility _warningVisiblity = Visibility.Collapsed;
        private Visibility _helpVisiblity = Visibility.Visible;
        private long _progressBarMaximum = 100;
        private long _progressBarValue;
        private string _helpSource;
        private int _notificationAutomationId;
        private string _notificationAutomationName;

        #endregion Fields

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

        #endregion INotifyPropertyChanged

        #region Properties

        public string Notification
        {
            get { return _notification; }
            set { _notification = value; OnPropertyChanged("Notification"); }
        }

        public Brush NotificationForground
        {
            get { return _notificationForground; }
            set { _notificationForground = value; OnPropertyChanged("NotificationForground"); }
        }

        public Visibility ProgressBarVisiblity
        {
            get { return _progressBarVisiblity; }
            set { _progressBarVisiblity = value; OnPropertyChanged("ProgressBarVisiblity"); }
        }

        public Visibility BarberPoleVisiblity
        {
            get { return _barberPoleVisiblity; }
            set { _barberPoleVisiblity = value; OnPropertyChanged("BarberPoleVisiblity"); }
        }

        public Visibility SuccessVisiblity
        {
            get { return _successVisiblity; }
            set { _successVisiblity = value; OnPropertyChanged("SuccessVisiblity"); }
        }

        public Visibility WarningVisiblity
        {
            get { return _warningVisiblity; }
            set { _warningVisiblity = value; OnPropertyChanged("WarningVisiblity"); }
        }

        public Visibility HelpVisiblity
        {
            get { return _helpVisiblity; }
            set { _helpVisiblity = value; OnPropertyChanged("HelpVisiblity"); }
        }

        public long ProgressBarMaximum
        {
            get { return _progressBarMaximum; }
            set { _progressBarMaximum = value; OnPropertyChanged("ProgressBarMaximum"); }
        }

        public long ProgressBarValue
        {
            get { return _progressBarValue; }
            set { _progressBarValue = value; OnPropertyChanged("ProgressBarValue"); }
        }

        /// <summary>
        /// The help topic key of what is shown. Setting it also makes it the topic of the
        /// application's Help command, which F1 and the help button open.
        /// </summary>
        public string HelpSource
        {
            get { return _helpSource; }
            set
            {
                _helpSource = value;
                if (value != null)
                {
                    ApplicationCommands.Help.Text = value;
                }
                OnPropertyChanged("HelpSource");
            }
        }

        public int NotificationAutomationId
        {
            get { return _notificationAutomationId; }
            set { _notificationAutomationId = value; OnPropertyChanged("NotificationAutomationId"); }
        }

        public string NotificationAutomationName
        {
            get { return _notificationAutomationName; }
            set { _notificationAutomationName = value; OnPropertyChanged("NotificationAutomationName"); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Ties the parts of the area to this object's properties.
        /// </summary>
        public void ApplyBindings(NotificationArea area)
        {
            area.ApplyTemplate();

            Bind(area.Notification, TextBlock.TextProperty, "Notification");
            Bind(area.Notification, TextBlock.ForegroundProperty, "NotificationForground");
            Bind(area.Notification, AutomationProperties.AutomationIdProperty, "NotificationAutomationId");
            Bind(area.Notification, AutomationProperties.NameProperty, "NotificationAutomationName");

            Bind(area.ProgressBar, UIElement.VisibilityProperty, "ProgressBarVisiblity");
            Bind(area.ProgressBar, ProgressBar.MaximumProperty, "ProgressBarMaximum");
            Bind(area.ProgressBar, ProgressBar.ValueProperty, "ProgressBarValue");

            area.ProgressBar.ApplyTemplate();
            Rectangle pole = area.ProgressBar.Template.FindName("PART_BarberPole", area.ProgressBar) as Rectangle;
            Bind(pole, UIElement.VisibilityProperty, "BarberPoleVisiblity");

            Bind(area.Success, UIElement.VisibilityProperty, "SuccessVisiblity");
            Bind(area.Warning, UIElement.VisibilityProperty, "WarningVisiblity");

            Bind(area.HelpButton, FrameworkElement.TagProperty, "HelpSource");
            Bind(area.HelpButton, UIElement.VisibilityProperty, "HelpVisiblity");
        }

        private void Bind(FrameworkElement target, DependencyProperty property, string path)
        {
            Binding binding = new Binding(path);
            binding.Source = this;
            binding.Mode = BindingMode.OneWay;
            target.SetBinding(property, binding);
        }

        #endregion Methods
    }
}
