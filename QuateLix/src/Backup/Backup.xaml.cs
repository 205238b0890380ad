/*
 * Hosts the backup work panel. Once its template is applied, it finds the content and notification
 * parts, binds the backup start, pause and mode-toggle commands to handlers on the content, and
 * listens for the content's start and stop events. Those events are re-raised as bubbling routed
 * events so that ancestor elements can react. They also switch the onboarding buttons between a
 * "start or skip" pair and a "stop or continue" pair. IsOnBoarding is copied into the content
 * whenever the content exists, and each visibility property raises PropertyChanged so XAML
 * bindings refresh.
 */
using System;
using System.Windows;
using QuateLix.Controls;
using QuateLix.Utilities;
using WDUtilities;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WDLocale;

namespace QuateLix.Backup
{
    /// <summary>
    /// Interaction logic for Backup.xaml
    /// </summary>
    public partial class Backup : WorkPanel, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// All four events use bubble routing, so a handler attached on any ancestor of this panel
        /// receives them after the panel raises them.
        /// </summary>
        public static readonly RoutedEvent StopBackupClickEvent = EventManager.RegisterRoutedEvent("StopBackupClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Backup));
        public static readonly RoutedEvent SkipBackupClickEvent = EventManager.RegisterRoutedEvent("SkipBackupClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Backup));
        public static readonly RoutedEvent StartBackupClickEvent = EventManager.RegisterRoutedEvent("StartBackupClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Backup));
        public static readonly RoutedEvent ContinueToSettingsClickEvent = EventManager.RegisterRoutedEvent("ContinueToSettingsClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Backup));

        /// <summary>
        /// Wraps the routed event in a CLR event so handlers can be attached from XAML or code; add
        /// and remove forward to the element's routed handler store, not to a delegate field.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler StopBackupClick
        {
            add { AddHandler(StopBackupClickEvent, value); }
            remove { RemoveHandler(StopBackupClickEvent, value); }
        }

        /// <summary>
        /// Runs when the content reports that backup stopped, through the subscription made in
        /// OnApplyTemplate. It raises StopBackupClick first, then restores the constructor's button
        /// layout: start and skip shown, stop and continue hidden.
        /// </summary>
        void OnStopBackupClick(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(StopBackupClickEvent);
            RaiseEvent(newEventArgs);

            //change the buttons on the onboarding panel
            OnBoardingContinueToSettingsVisibility = Visibility.Collapsed;
            // The stop value is stored even when not onboarding, but its getter reports Collapsed
            // unless IsOnBoarding is true.
            OnBoardingStopBackupVisibility = Visibility.Collapsed;
            OnBoardingStartBackupVisibility = Visibility.Visible;
            OnBoardingSkipBackupVisibility = Visibility.Visible;
            
        }

        [Category("Behavior")]
        public event RoutedEventHandler SkipBackupClick
        {
            add { AddHandler(SkipBackupClickEvent, value); }
            remove { RemoveHandler(SkipBackupClickEvent, value); }
        }

        /// <summary>
        /// Only forwards the click as a routed event; unlike the start and stop handlers it changes
        /// no button visibility.
        /// </summary>
        void OnSkipBackupClick(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(SkipBackupClickEvent);
            RaiseEvent(newEventArgs);

        }

        [Category("Behavior")]
        public event RoutedEventHandler StartBackupClick
        {
            add { AddHandler(StartBackupClickEvent, value); }
            remove { RemoveHandler(StartBackupClickEvent, value); }
        }

        /// <summary>
        /// Runs when the content reports that backup started. It raises StartBackupClick, adjusts
        /// the continue text, and then mirrors OnStopBackupClick: continue and stop shown, start
        /// and skip hidden.
        /// </summary>
        void OnStartBackupClick(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(StartBackupClickEvent);
            RaiseEvent(newEventArgs);

            //Make sure we show the correct text for drives without drive settings
            if (Application.Current.MainWindow is OnBording && !((OnBording)Application.Current.MainWindow).SelectedDrive.SupportsDriveSettings)
            {
                // Reached only when the main window is an OnBording whose selected drive does not
                // support drive settings. For any other main window the "is" test fails before the
                // cast, so the text keeps its XAML value.
                PART_Continue.Text = LocaleMgr.Instance.LookupString("SETTINGS_BUTTON_CONTINUETOHOME");
            }

            //change the buttons on the onboarding panel
            OnBoardingContinueToSettingsVisibility = Visibility.Visible;
            OnBoardingStopBackupVisibility = Visibility.Visible;
            OnBoardingStartBackupVisibility = Visibility.Collapsed;
            OnBoardingSkipBackupVisibility = Visibility.Collapsed;

        }


        [Category("Behavior")]
        public event RoutedEventHandler ContinueToSettingsClick
        {
            add { AddHandler(ContinueToSettingsClickEvent, value); }
            remove { RemoveHandler(ContinueToSettingsClickEvent, value); }
        }

        void OnContinueToSettingsClick(Object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ContinueToSettingsClickEvent);
            RaiseEvent(newEventArgs);
        }

        #endregion Events

        #region Member Variables

        /// <summary>
        /// Backing store for IsOnBoarding; starts false, so the stop button's getter reads
        /// Collapsed until onboarding is switched on.
        /// </summary>
        bool _isOnBoarding = false;

        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// Sets the default button layout before any template exists: toggle buttons, skip and
        /// start visible, stop and continue collapsed.
        /// </summary>
        public Backup()
        {
            InitializeComponent();
            BackupToggleButtonsVisibility = Visibility.Visible;
            OnBoardingSkipBackupVisibility = Visibility.Visible;
            OnBoardingStartBackupVisibility = Visibility.Visible;
            OnBoardingStopBackupVisibility = Visibility.Collapsed;
            OnBoardingContinueToSettingsVisibility = Visibility.Collapsed;
            // Content is still null here, so the setter only stores the value and notifies;
            // OnApplyTemplate later copies it into the content.
            IsOnBoarding = false;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before the null test, so a handler removed between the
        /// test and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public override void SetHelpSource()
        {
            //Set the help source.
            if (content != null)
            {
                content.Information.HelpSource = content.Information.HelpSource;
            }
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Set only in OnApplyTemplate, and null until then; the private setter keeps outside code
        /// from replacing it.
        /// </summary>
        public NotificationArea notify
        {
            get;
            private set;
        }

        public Content content
        {
            get;
            private set;
        }

        /// <summary>
        /// Content, notify, the command bindings and the start/stop subscriptions are all created
        /// here, so none of them work until the template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Applies the content's template right away, before its onboarding flag, bindings and
            // handlers are used in the steps below.
            content = FindName("PART_Content") as Content;
            content.ApplyTemplate();

            notify = FindName("PART_Notification") as NotificationArea;

            //make sure the onboarding information is enabled
            content.IsOnBoarding = IsOnBoarding;            

            // Needs both parts, so it must follow both FindName lookups.
            DoBindings();

            // Each binding routes a CommandLibrary command to Executed and CanExecute handlers on
            // the content, so controls inside this panel that use these commands are enabled and
            // run according to the content.
            CommandBinding cmdBindingBackupStart = new CommandBinding(CommandLibrary.StartBackup, content.StartBackupExecuted, content.StartBackupCanExecute);
            CommandBindings.Add(cmdBindingBackupStart);

            CommandBinding cmdBindingBackupPause = new CommandBinding(CommandLibrary.PauseBackup, content.PauseBackupExecuted, content.PauseBackupCanExecute);
            CommandBindings.Add(cmdBindingBackupPause);

            CommandBinding cmdBindingToggleBackupMode = new CommandBinding(CommandLibrary.ToggleBackupMode, content.ToggleBackupModeExecuted, content.ToggleBackupModeCanExecute);
            CommandBindings.Add(cmdBindingToggleBackupMode);

            //Event subscriptions
            content.StartBackup += OnStartBackupClick;
            // These two subscriptions drive the start and stop handlers above, which re-raise the
            // routed events and swap the onboarding buttons.
            content.StopBackup += OnStopBackupClick;
     
        }

        #endregion Properties

        #region Public Methods

        #region More INotifyPropertyChanged stuff
        /// <summary>
        /// Setting this notifies every time, even for an unchanged value, and copies the value into
        /// the content only once the template has supplied it.
        /// </summary>
        public Boolean IsOnBoarding
        {
            get { return _isOnBoarding; }

            set
            {
                _isOnBoarding = value;

                //set the content onboarding state
                if (content != null)
                {
                    content.IsOnBoarding = IsOnBoarding;
                }

                OnPropertyChanged("IsOnBoarding");
            }
        }

        /// <summary>
        /// Read-only negation of IsOnBoarding, for bindings that need the opposite flag.
        /// </summary>
        public Boolean IsOnBoarding_Inverse
        {
            get { return !_isOnBoarding; }
        }


        Visibility _backupToggleButtonsVisibility = Visibility.Collapsed;

        public Visibility BackupToggleButtonsVisibility
        {
            get { return _backupToggleButtonsVisibility; }

            set
            {
                _backupToggleButtonsVisibility = value;
                OnPropertyChanged("BackupToggleButtonsVisibility");
            }
        }

        Visibility _onBoardingStopBackupVisibility = Visibility.Collapsed;
        /// <summary>
        /// Unlike the other onboarding visibilities, this getter masks the stored value with
        /// IsOnBoarding. For example, a stored Visible with IsOnBoarding false reads as Collapsed.
        /// </summary>
        public Visibility OnBoardingStopBackupVisibility
        {
            get 
            {
                if (IsOnBoarding)
                {
                    return _onBoardingStopBackupVisibility;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }

            set
            {
                _onBoardingStopBackupVisibility = value;
                OnPropertyChanged("OnBoardingStopBackupVisibility");
            }
        }

        Visibility _onBoardingSkipBackupVisibility = Visibility.Collapsed;
        public Visibility OnBoardingSkipBackupVisibility
        {
            get { return _onBoardingSkipBackupVisibility; }

            set
            {
                _onBoardingSkipBackupVisibility = value;
                OnPropertyChanged("OnBoardingSkipBackupVisibility");
            }
        }

        Visibility _onBoardingStartBackupVisibility = Visibility.Collapsed;
        public Visibility OnBoardingStartBackupVisibility
        {
            get { return _onBoardingStartBackupVisibility; }

            set
            {
                _onBoardingStartBackupVisibility = value;
                OnPropertyChanged("OnBoardingStartBackupVisibility");
            }
        }

        Visibility _onBoardingContinueToSettingsVisibility = Visibility.Collapsed;
        public Visibility OnBoardingContinueToSettingsVisibility
        {
            get { return _onBoardingContinueToSettingsVisibility; }

            set
            {
                _onBoardingContinueToSettingsVisibility = value;
                OnPropertyChanged("OnBoardingContinueToSettingsVisibility");
            }
        }

        #endregion


        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Links the content information's bindings to the notification area; it does nothing if
        /// either part was not found.
        /// </summary>
        private void DoBindings()
        {
            if (notify != null && content != null)
            {
                content.Information.ApplyBindings(notify);
            }
        }

        #endregion Private Methods
    }
}
