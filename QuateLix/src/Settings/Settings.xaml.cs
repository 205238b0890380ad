/*
 * Switches the panel's scrollable content between three reused child views: setup selection,
 * software settings and device settings. Which view is shown depends on the selected drive, the
 * onboarding flag and the application's IsDriveSettingsOnly setting. One SettingsNotification is
 * created here and handed to every child view, so they all write to the notification area it is
 * bound to in OnApplyTemplate. Child views are created on first use and kept in private
 * properties. Back, finish and continue clicks are re-raised as bubbling routed events for the
 * hosting element to handle.
 */
using System.Windows;
using System.Windows.Controls;

using QuateLix.Settings.Device;
using System.ComponentModel;
using WDDM;
using QuateLix.Controls;
using System.Diagnostics;

namespace QuateLix.Settings
{
	/// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : WorkPanel, INotifyPropertyChanged
    {
        #region Constructor
        public Settings()
        {
            // Assigned before InitializeComponent, so the notification object already exists while
            // the markup loads.
            Information = new SettingsNotification();

            InitializeComponent();

            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.Notification = string.Empty;
            Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS1A";
            Information.ProgressBarMaximum = 100;
            Information.ProgressBarValue = 100;
            Information.NotificationForground = NotificationInformation.TextBrush;

            // Handled by OnPropertyChanged below, which reacts only to IsDriveSettingsOnly.
            Information.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDriveSettingsOnly":
                    // Unsubscribes on the first IsDriveSettingsOnly change, so the back button is
                    // forced visible once and later changes are ignored. A newly built delegate
                    // removes the original one because delegates compare equal by target and
                    // method.
                    Information.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    this.BackButtonVisibility = Visibility.Visible;
                    break;

                default:
                    break;
            }
        }
        #endregion Constructor

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is on boarding.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is on boarding; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnBoarding { get; set; }

        private ScrollableArea _cc;
        /// <summary>
        /// Gets the content control.
        /// </summary>
        /// <value>The content control.</value>
        public ScrollableArea ContentControl
        {
            get
            {
                // Looked up on the first read and then cached. The template is applied right away
                // so the area is ready before any view is placed in it.
                if (null == _cc)
                {
                    _cc = this.FindName("PART_Content") as ScrollableArea;
                    _cc.ApplyTemplate();
                }
                return _cc;
            }
        }
        #endregion Properties

        #region Methods
         public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // Binds the shared notification object to the named notification area once this
            // control's own template is in place.
            NotificationArea na = this.FindName("PART_NotificationArea") as NotificationArea;
            Information.ApplyBindings(na);
            // During onboarding the content area loses its divider and horizontal scrolling and
            // opens straight on device settings. Outside onboarding, content is only replaced when
            // there is no App or the app is in drive-settings-only mode.
            if (IsOnBoarding)
            {
                ContentControl.DrawEcoSystemDivider = false;
                ContentControl.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                ShowDeviceSettings();
            }
            else
            {
                App app = Application.Current as App;
                if (app == null || app.AppSettings.IsDriveSettingsOnly)
                {
                    this.BackButtonVisibility = Visibility.Collapsed;
                    this.ShowSoftwareSettings();
                }
            }
        }
        #endregion Methods

        #region Routed Events
        /// <summary>
        /// Occurs when [back click].
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler BackClick
        {
            add
            {
                AddHandler(BackClickEvent, value);
            }
            remove
            {
                RemoveHandler(BackClickEvent, value);
            }
        }

        /// <summary>
        /// Bubble routing lets any ancestor handle BackClick. OnBackClicked raises it only during
        /// onboarding.
        /// </summary>
        public static readonly RoutedEvent BackClickEvent = EventManager.RegisterRoutedEvent("BackClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Settings));
        #endregion Routed Events

        #region Information Properties

        public SettingsNotification Information { get; set; }

        #endregion Information Properties

        #region DependencyProperties
        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="name">The name.</param>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Gets or sets the back button text.
        /// </summary>
        /// <value>The back button text.</value>
        public string BackButtonText
        {
            get
            {
                // The text is chosen from IsOnBoarding each time it is read.
                if (IsOnBoarding)
                {
                    return WDLocale.LocaleMgr.Instance.LookupString("GENERIC_BUTTON_RETURNTOBACKUP");
                }
                else
                {
                    return WDLocale.LocaleMgr.Instance.LookupString("SETTINGS_BUTTON_BACKTOMAINSETTINGS");
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility for the back button.
        /// </summary>
        /// <value>The back button visibility.</value>
        private Visibility _backButtonVisibility;
        public Visibility BackButtonVisibility
        {
            get
            {
                return _backButtonVisibility;
            }
            set
            {
                _backButtonVisibility = value;
                OnPropertyChanged("BackButtonVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the visibility for the finish button.
        /// </summary>
        public Visibility FinishButtonVisibility
        {
            get
            {
                App app = Application.Current as App;
                if (app != null && app.AppSettings.IsDriveSettingsOnly && IsOnBoarding)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets the visibility for the Continue To Home button.
        /// </summary>
        public Visibility ContinueToHomeButtonVisibility
        {
            get
            {
                App app = Application.Current as App;
                if (app != null && !app.AppSettings.IsDriveSettingsOnly && IsOnBoarding)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        private ValraVex _selectedDrive;
        public ValraVex SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                // Assigning the same drive again skips the view switch.
                if (_selectedDrive != value)
                {
                    _selectedDrive = value;
                    // Always shows setup selection first, which also resets the back button and
                    // IsShowingDeviceSettings before the branch below picks the final view. A
                    // drive that supports drive settings therefore ends on setup selection.
                    ShowSetupSelection();
                    
                    App app = Application.Current as App;
                    if (app != null && app.AppSettings.IsDriveSettingsOnly)
                    {
                        ShowDeviceSettings();
                    }
                    else if(_selectedDrive != null && _selectedDrive.SupportsDriveSettings)
                    {
                        ShowSetupSelection();
                    }
                    else
                    {
                        ShowSoftwareSettings();
                    }
                }
                // Runs even when the value did not change. A null drive always ends on software
                // settings, overriding the device settings shown just before in
                // drive-settings-only mode.
                if (value == null)
                {
                    ShowSoftwareSettings();
                }
            }
        }

        public bool IsShowingDeviceSettings { get; set; }
        #endregion DependencyProperties

        #region Software Settings
        private Software.SoftwareSettings SoftwareSettings { get; set; }

        /// <summary>
        /// Wired to SetupSelection's software button. Unlike ShowSoftwareSettings it leaves the
        /// back button visible, so OnBackClicked can return to setup selection.
        /// </summary>
        void OnSetupSoftwareClick(object sender, RoutedEventArgs e)
        {
            this.BackButtonVisibility = Visibility.Visible;
            IsShowingDeviceSettings = false;
            if (SoftwareSettings == null)
            {
                SoftwareSettings = new Software.SoftwareSettings();
            }
            // Initialize runs on every visit, including on a reused instance. The shared
            // notification is passed again each time.
            SoftwareSettings.Initialize();
            SoftwareSettings.Information = Information;
            this.ContentControl.Content = SoftwareSettings;
        }
        #endregion Software Settings

        #region Device Settings

        private DeviceSettings DeviceSettings { get; set; }

        /// <summary>
        /// Resets the default setting views
        /// </summary>
        private void ShowSoftwareSettings()
        {
            // Hidden because software settings is the fallback view, with no selection screen to
            // return to.
            this.BackButtonVisibility = Visibility.Collapsed;
            IsShowingDeviceSettings = false;
            if (SoftwareSettings == null)
            {
                SoftwareSettings = new Software.SoftwareSettings();
            }
            SoftwareSettings.Initialize();
            SoftwareSettings.Information = Information;
            this.ContentControl.Content = SoftwareSettings;            
        }

        /// <summary>
        /// Shows the device settings.
        /// </summary>
        private void ShowDeviceSettings()
        {
            App app = Application.Current as App;
            // In drive-settings-only mode device settings is the root view, so there is no back
            // button.
            this.BackButtonVisibility = (app != null && app.AppSettings.IsDriveSettingsOnly ? Visibility.Collapsed : Visibility.Visible);
            IsShowingDeviceSettings = true;
            if (DeviceSettings == null)
            {
                // The template is applied only when the instance is created. Later visits reuse
                // the same instance.
                DeviceSettings = new DeviceSettings();
                DeviceSettings.ApplyTemplate();
            }
            // Information, the onboarding flag and the drive are all set before CheckSecurity
            // runs. The view is placed in the content area last.
            DeviceSettings.Initialize();
            DeviceSettings.Information = Information;
            DeviceSettings.IsOnBoarding = IsOnBoarding;
            DeviceSettings.SelectedDrive = SelectedDrive;
            DeviceSettings.CheckSecurity();
            this.ContentControl.Content = DeviceSettings;
        }
        #endregion Device Settings

        #region Setup Selection
        private void OnSetupDeviceClick(object sender, RoutedEventArgs e)
        {
            if (SelectedDrive != null)
            {
                // NAS drives open their SetupURL through the shell instead of showing device
                // settings. With no drive selected the click does nothing.
                if (SelectedDrive.IsNAS)
                {
                    Process.Start(SelectedDrive.SetupURL);
                }
                else
                {
                    ShowDeviceSettings();
                }
            }
        }

        private SetupSelection SetupSelection { get; set; }

        private void ShowSetupSelection()
        {
            // Setup selection is the top of the non-onboarding flow, so the back button is hidden.
            BackButtonVisibility = System.Windows.Visibility.Collapsed;
            IsShowingDeviceSettings = false;
            // Any exception while building or showing the view is swallowed, which leaves the
            // current content in place.
            try
            {
                if (ContentControl != null)
                {
                    if (SetupSelection == null)
                    {
                        // The click handlers are attached only when the view is created. Because
                        // the instance is reused, they are never attached twice.
                        SetupSelection = new SetupSelection();
                        SetupSelection.SetupSoftwareClick += new RoutedEventHandler(OnSetupSoftwareClick);
                        SetupSelection.SetupDeviceClick += new RoutedEventHandler(OnSetupDeviceClick);
                    }
                    
                    SetupSelection.Information = Information;
                    SetupSelection.SelectedDrive = SelectedDrive;                    

                    this.ContentControl.Content = SetupSelection;
                }
            }
            catch
            { }
        }
        #endregion Setup Selection

        #region Navigation Buttons

        /// <summary>
        /// Called when [back clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnBackClicked(object sender, RoutedEventArgs e)
        {
            // During onboarding, Back leaves the panel through BackClickEvent. Otherwise it
            // returns to setup selection.
            if (IsOnBoarding)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(BackClickEvent);
                RaiseEvent(newEventArgs);
            }
            else
            {
                ShowSetupSelection();
            }
        }

        /// <summary>
        /// Occurs when [continue to home click].
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler ContinueToHomeClick
        {
            add
            {
                AddHandler(ContinueToHomeClickEvent, value);
            }
            remove
            {
                RemoveHandler(ContinueToHomeClickEvent, value);
            }
        }
        public static readonly RoutedEvent ContinueToHomeClickEvent = EventManager.RegisterRoutedEvent("ContinueToHomeClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Settings));


        /// <summary>
        /// Re-raises the button click as this control's own ContinueToHomeClick so the host sees
        /// one event from Settings.
        /// </summary>
        private void OnContinueToHomeClick(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ContinueToHomeClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Occurs when [finish click].
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler FinishClick
        {
            add
            {
                AddHandler(FinishClickEvent, value);
            }
            remove
            {
                RemoveHandler(FinishClickEvent, value);
            }
        }
        public static readonly RoutedEvent FinishClickEvent = EventManager.RegisterRoutedEvent("FinishClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Settings));

        /// <summary>
        /// Called when [finish click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnFinishClick(object sender, RoutedEventArgs e)
        {
            // Re-raises the button click as this control's own FinishClick so the host sees one
            // event from Settings.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(FinishClickEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion Navigation Buttons
    }
    #region Settings Notification
    /// <summary>
    /// Notification model shared by the settings views, with a fixed automation id and name.
    /// </summary>
    public class SettingsNotification : NotificationInformation
    {
        public SettingsNotification()
            : base()
        {
            this.NotificationAutomationId = 5999;
            this.NotificationAutomationName = "SettingsNotification";
        }

        public bool IsDriveSettingsOnly
        {
            // Read from the application settings on every access. Returns false when the current
            // application is not an App.
            get
            {
                App app = Application.Current as App;
                if (app == null)
                    return false;

                return app.AppSettings.IsDriveSettingsOnly;
            }
            set
            {
                App app = Application.Current as App;
                // Without an App the value is dropped and no change is raised. With one, the
                // change notification is what makes Settings show its back button.
                if (app != null)
                {
                    app.AppSettings.IsDriveSettingsOnly = value;
                    OnPropertyChanged("IsDriveSettingsOnly");
                }
            }
        }
    }
    #endregion Settings Notification
}
