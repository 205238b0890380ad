/*
 * Shows details of one selected drive and hosts one settings panel at a time in the PART_Content
 * host. Read-only display properties (image, product name, serial, size, firmware, margins,
 * visibilities) are computed on each read, and the setters of SelectedDrive and IsOnBoarding raise
 * PropertyChanged so bindings read them again. Each On...Checked handler disposes the current
 * content if it is IDisposable, clears it, then creates the panel once or reuses it. It passes
 * down IsOnBoarding, a width, the shared Information object and SelectedDrive, and shows the
 * panel. During onboarding the label, security and registration step flags exclude one another,
 * and property changes raised by the child panels move the flow from one step to the next.
 * OnApplyTemplate must run before any handler uses the content host, and Information must be
 * assigned before SelectedDrive, because the SelectedDrive setter writes Information.HelpSource.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using WDDM;
using WDLocale;
using QuateLix.Controls;
using QuateLix.Converters;
using QuateLix.Utilities;


namespace QuateLix.Settings.Device
{
    /// <summary>
    /// Interaction logic for DeviceSettings.xaml
    /// </summary>
    public partial class DeviceSettings : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Content host found by name in OnApplyTemplate. Every On...Checked handler and
        /// ShowSetSecurity dereference it without a null check, so it must be set before any of
        /// them runs.
        /// </summary>
        private ContentControl _cc;
        /// <summary>
        /// Captured on the first Loaded event in OnDestinationLoaded. While it is null, the
        /// SelectedDrive setter skips the radio button update, and OnDestinationLoaded copies the
        /// drive in later instead.
        /// </summary>
        private DiskGaugeStack _destinationStack;

        #region Constructor

        /// <summary>
        /// Constructor for DeviceSettings class
        /// </summary>
        public DeviceSettings()
        {
            // Builds the XAML tree first, so the PART_ buttons exist before any setter runs.
            // Setting the flags to false never clears the other flags, because only a true value
            // does that.
            this.InitializeComponent();
            IsSetLabelChecked = false;
            IsSetSecurityChecked = false;
            IsRegistrationChecked = false;
            // Check marks start collapsed. SetLabelCheckMarkVisibility also returns Collapsed on
            // its own while no drive that supports labels is selected.
            this.SetLabelCheckMarkVisibility = Visibility.Collapsed;
            this.SetSecurityCheckMarkVisibility = Visibility.Collapsed;
            this.RegisterCheckMarkVisibility = Visibility.Collapsed;
            // The VCDVisibility setter discards the value and only raises a change notice, so this
            // line just prompts bindings to read the computed getter.
            VCDVisibility = Visibility.Collapsed;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize the this object
        /// </summary>
        public void Initialize()
        {
            // Unchecks every menu button so that no panel is selected. The Checked handlers only
            // run on a change to true, so checking a button again later reopens its panel.
            PART_SetLabelButton.IsChecked = false;
            PART_SetSecurityButton.IsChecked = false;
            PART_RegisterButton.IsChecked = false;
            PART_DiagnosticsButton.IsChecked = false;
            PART_SetSleepTimerButton.IsChecked = false;
            PART_EraseDriveButton.IsChecked = false;
            PART_VCDButton.IsChecked = false;
            PART_PreferencesButton.IsChecked = false;

            // Initialize can run before OnApplyTemplate has found the host. The content is cleared
            // here but not disposed, unlike in the Checked handlers.
            if (null != _cc)
            {
                _cc.Content = null;
            }
        }
        /// <summary>
        /// Shows the security button only when the drive reports DriveSecurity() as true. With no
        /// drive selected, the button keeps whatever visibility it had.
        /// </summary>
        public void CheckSecurity()
        {
            if (null != _selectedDrive)
            {
                if (!_selectedDrive.DriveSecurity())
                {
                    PART_SetSecurityButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PART_SetSecurityButton.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// FindName searches the control's XAML name scope. The as cast yields null if PART_Content
        /// is missing or is not a ContentControl, and the next line would then throw
        /// NullReferenceException.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _cc = this.FindName("PART_Content") as ContentControl;

            _cc.Unloaded += new RoutedEventHandler(_cc_Unloaded);
        }

        protected void _cc_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Listens to the shared Information object. When IsDriveSettingsOnly changes while
        /// preferences are open, it closes the Preferences panel and restores the default
        /// notification text.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDriveSettingsOnly":
                    if (IsPreferencesChecked)
                    {
                        // After this unsubscribe, the handler no longer hears Information until
                        // the Information property is assigned again, since that setter is the
                        // only place that subscribes.
                        Information.PropertyChanged -= OnPropertyChanged;
                        IsPreferencesChecked = false;
                        SetPreferencesVisibility = Visibility.Collapsed;
                        _cc.Content = null;
                        Information.NotificationForground = NotificationInformation.TextBrush;
                        Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ADVANCEDDRIVESETTINGS");
                        // Assigning the drive to itself re-runs the SelectedDrive setter. That
                        // refreshes the image, help source and every drive label, and during
                        // onboarding it also selects a starting step again.
                        SelectedDrive = SelectedDrive;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion


        #region Properties
        /// <summary>
        /// The single notification object that this control and every child panel write their
        /// status text and progress into.
        /// </summary>
        SettingsNotification _information;
        public SettingsNotification Information
        {
            get
            {
                return _information;
            }
            set
            {
                // The value must be non-null, since it is dereferenced at once. Assigning it
                // subscribes this control to its changes and resets the progress bar, barber pole,
                // text colour and text to the default advanced-settings message. With maximum and
                // value both 100, the bar reads as full.
                _information = value;
                Information.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                Information.ProgressBarVisiblity = Visibility.Collapsed;
                Information.BarberPoleVisiblity = Visibility.Collapsed;
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_ADVANCEDDRIVESETTINGS");
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
        private bool _isOnBoarding;
        public bool IsOnBoarding
        {
            get
            {
                return _isOnBoarding;
            }
            set
            {
                // During onboarding the check marks become Hidden, keeping their layout space,
                // rather than Collapsed. The dependent computed properties are then re-announced,
                // because none of them store a value of their own.
                _isOnBoarding = value;
                SetLabelCheckMarkVisibility = IsOnBoarding ? Visibility.Hidden : Visibility.Collapsed;
                SetSecurityCheckMarkVisibility = IsOnBoarding ? Visibility.Hidden : Visibility.Collapsed;
                RegisterCheckMarkVisibility = IsOnBoarding ? Visibility.Hidden : Visibility.Collapsed;
                OnPropertyChanged("ContentMargin");
                OnPropertyChanged("SeparatorMargin");
                OnPropertyChanged("DockPanelMargin");
                OnPropertyChanged("ImageMargin");
                OnPropertyChanged("DiagnosticsVisibility");
                OnPropertyChanged("SetSleepTimerVisibility");
                OnPropertyChanged("DriveEraseVisibility");
                OnPropertyChanged("VCDVisibility");
                OnPropertyChanged("SetPreferencesVisibility");
            }
        }
        /// <summary>
        /// Outside onboarding the content starts 125 units down, and during onboarding 15 units
        /// down. The setter discards its value, so only the getter decides.
        /// </summary>
        public Thickness ContentMargin
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return new Thickness(15, 125, 15, 15);
                }
                else
                {
                    return new Thickness(15, 15, 15, 15);
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Uses the same top offsets as ContentMargin (125 or 15) with a 15 unit bottom, so the
        /// separator lines up with the content.
        /// </summary>
        public Thickness SeparatorMargin
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return new Thickness(0, 125, 0, 15);
                }
                else
                {
                    return new Thickness(0, 15, 0, 15);
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Only the top offset changes with IsOnBoarding: 125 outside onboarding, 15 during it.
        /// </summary>
        public Thickness DockPanelMargin
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return new Thickness(0, 125, 0, 0);
                }
                else
                {
                    return new Thickness(0, 15, 0, 0);
                }
            }
            set
            {
            }
        }
        /// <summary>
        /// Example: a DiskGood drive outside onboarding gives (5,125,15,0), and during onboarding
        /// (5,15,15,0). Any other type, such as Unknown or DiskBetter4Bay, or no drive at all,
        /// gives (5,135,15,0) whatever IsOnBoarding is.
        /// </summary>
        public Thickness ImageMargin
        {
            get
            {
                if (null != SelectedDrive)
                {
                    switch (SelectedDrive.DriveType)
                    {
                        case DriveRadioButtonTypes.DiskBest4Bay:
                        case DriveRadioButtonTypes.DiskBetter:
                        case DriveRadioButtonTypes.DiskGood:
                            if (!IsOnBoarding)
                            {
                                return new Thickness(5, 125, 15, 0);
                            }
                            else
                            {
                                return new Thickness(5, 15, 15, 0);
                            }
                        case DriveRadioButtonTypes.PassportBest:
                        case DriveRadioButtonTypes.PassportGood:
                        case DriveRadioButtonTypes.PassportBetter:
                        case DriveRadioButtonTypes.PassportSlim:
                            if (!IsOnBoarding)
                            {
                                return new Thickness(5, 125, 15, 0);
                            }
                            else
                            {
                                return new Thickness(5, 15, 15, 0);
                            }
                        default:
                           return new Thickness(5, 135, 15, 0);
                    }
                }
                return new Thickness(5, 135, 15, 0);
            }
            set
            {
            }
        }

        
        /// <summary>
        /// Fills the localized template with the drive's ToString text. With no drive, the
        /// placeholder is filled with an empty string.
        /// </summary>
        public string ProductName
        {
            get
            {
                string productName = string.Empty;
                if (null != SelectedDrive)
                {
                    productName = SelectedDrive.ToString();
                }
                return string.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_PRODUCTNAME"), productName);
            }
        }
        public string SerialNumber
        {
            get
            {
                string serialNumber = string.Empty;
                if (null != SelectedDrive)
                {
                    serialNumber = SelectedDrive.SerialNumber;                 
                }
                return string.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_SERIALNUMBER"), serialNumber);
            }
        }
        /// <summary>
        /// Any exception from reading Capacity is swallowed, so size stays 0 and the label shows
        /// the converter's text for 0 bytes instead of failing the binding.
        /// </summary>
        public string DriveSize
        {
            get
            {
                long size = 0;
                if (null != SelectedDrive)
                {
                    try
                    {
                        size = SelectedDrive.Capacity;
                    }
                    catch
                    {
                    }
                }
                // The extra empty-string argument fills a second placeholder if the localized
                // template has one, and is ignored otherwise.
                return string.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_SIZEOFDRIVE"), QuateLix.Utilities.SizeConverter.BytesToString(size), "");
            }
        }

        public string FirmwareVersion
        {
            get
            {
                string firmware = string.Empty;
                if (null != SelectedDrive)
                {
                    // Inserts a dot before the last three characters, so "ABCDE" becomes "AB.CDE".
                    // A value shorter than three characters makes Insert throw
                    // ArgumentOutOfRangeException.
                    firmware = SelectedDrive.FirmwareVersion;
                    if (!string.IsNullOrEmpty(firmware))
                    {
                        firmware = firmware.Insert(firmware.Length - 3, ".");
                    }
                }
                return string.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_FIRMWAREREVISION"), firmware);
            }
        }
        public string OperatingSystem
        {
            get
            {
                return string.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_OSOFATTACHEDPC"),
                    ComputerMgr.OSVersion);
            }
        }
        /// <summary>
        /// Set from the drive in the SelectedDrive setter and from the Label panel's
        /// IsInvertedDisplay change. It picks the reversed image variants.
        /// </summary>
        private bool _isInvertedDisplay;
        public bool IsInvertedDisplay
        {
            get
            {
                return _isInvertedDisplay;
            }
            set
            {
                _isInvertedDisplay = value;
                // Image is computed on each read, so it has to be re-announced whenever the
                // inverted flag changes.
                OnPropertyChanged("Image");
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
                // The value must be non-null, since it is dereferenced at once. Information must
                // already be set, because HelpSource is written below.
                _selectedDrive = value;
                IsInvertedDisplay = SelectedDrive.IsInvertedLabel;
                // Picks the first onboarding step: label if supported, otherwise security if the
                // drive has it, otherwise registration. Setting one flag to true clears the other
                // two through their setters.
                if (IsOnBoarding)
                {
                    if (SelectedDrive.IsLabelSupported)
                    {
                        IsSetLabelChecked = true;
                    }
                    else if (_selectedDrive.DriveSecurity())
                    {
                        IsSetSecurityChecked = true;
                    }
                    else
                    {
                        IsRegistrationChecked = true;
                    }
                }
                // Chooses one of four help keys from two drive-type groups and whether the drive
                // supports security. For example, PassportBest without security gives the
                // BETTERBEST_NOENC key.
                switch (SelectedDrive.DriveType)
                {
                    case DriveRadioButtonTypes.DiskBetter:
                    case DriveRadioButtonTypes.PassportBetter:
                    case DriveRadioButtonTypes.DiskBest4Bay:
                    case DriveRadioButtonTypes.PassportBest:
                        Information.HelpSource = SelectedDrive.DriveSecurity() ?
                            "SETTINGS_INFO_URL_FP_SETS3A_BETTERBEST" :
                            "SETTINGS_INFO_URL_FP_SETS3A_BETTERBEST_NOENC";
                        break;
                    default:
                        Information.HelpSource = SelectedDrive.DriveSecurity() ? 
                            "SETTINGS_INFO_URL_FP_SETS3A_GOOD" : 
                            "SETTINGS_INFO_URL_FP_SETS3A_GOOD_NOENC";
                        break;
                }
                // IsInvertedDisplay was updated above, so Image reads the right variant when the
                // bindings react to these notices.
                OnPropertyChanged("Image");
                OnPropertyChanged("FirmwareVersion");
                OnPropertyChanged("SerialNumber");
                OnPropertyChanged("SetLabelVisibility");
                OnPropertyChanged("VCDVisibility");
                OnPropertyChanged("DriveSize");
                OnPropertyChanged("ImageMargin");
                OnPropertyChanged("ProductName");
                // Only runs once the gauge stack has loaded. Before that, OnDestinationLoaded
                // applies the same text and drive type on first load.
                if (null != _destinationStack && null != SelectedDrive)
                {
                    _destinationStack.RadioButton.Text = SelectedDrive.ToString();
                    DriveTypeConverter converter = new DriveTypeConverter();
                    _destinationStack.RadioButton.DriveType = (DriveRadioButtonTypes)converter.Convert(SelectedDrive, typeof(DriveRadioButtonTypes), null, null);
                }
            }
        }
        
        /// <summary>
        /// Copies the event into a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A matching PID picks its image directly. Any other PID falls through to a choice by
        /// drive type, with locked and reversed variants. No drive, or a type with no case, returns
        /// null, so the bound image shows nothing.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Image
        {
            get
            {
                System.Windows.Media.Imaging.BitmapImage bmp = null;
                System.Uri uri = null;
                if (null != SelectedDrive)
                {
                    switch (SelectedDrive.PID)
                    {
                        case "071D":
                                uri = new Uri("pack://application:,,,/QuateLix;component/Resources/ImageMyPassportStudioOnyx425x321.png", UriKind.RelativeOrAbsolute);
                                break;
                        
                        case "0746":
                                uri = new Uri("pack://application:,,,/QuateLix;component/Resources/ImageMyPassportEssentialOnyx425x321.png", UriKind.RelativeOrAbsolute);
                                break;

                        case "0748":
                                uri = new Uri("pack://application:,,,/QuateLix;component/Resources/ImageMyPassportEssentialOnyxBlk425x321.png", UriKind.RelativeOrAbsolute);
                                break;

                        case "1130":
                        case "1131":
                        case "1132":
                        case "1140":
                        case "1142":
                        case "1150":
                        case "1152":
                            if (!SelectedDrive.IsSecuritySet)
                            {
                                uri = new Uri("pack://application:,,,/QuateLix;component/Resources/SP_MyBook3.png", UriKind.RelativeOrAbsolute);
                            }
                            else
                            {
                                uri = new Uri("pack://application:,,,/QuateLix;component/Resources/SP_MyBook3.png", UriKind.RelativeOrAbsolute);
                            }
                            break;
                        case "111D":
                            uri = new Uri("pack://application:,,,/QuateLix;component/Resources/SP_book_StudioLX.png", UriKind.RelativeOrAbsolute);
                            break;

                        default:
                            // Example: a DiskBetter drive with IsSecuritySet true and
                            // IsInvertedDisplay false gives SP_Book_Better_Locked1.png. With
                            // IsInvertedDisplay true, it gives the _Revs variant of the locked
                            // image.
                            switch (SelectedDrive.DriveType)
                            {
                                case DriveRadioButtonTypes.PassportBest:
                                    uri = SelectedDrive.IsSecuritySet ? IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Best_Locked1_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Best_Locked1.png", UriKind.RelativeOrAbsolute)
                                                                      : IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Best_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Best.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.DiskBest4Bay:
                                    uri = SelectedDrive.IsSecuritySet ? IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Best_Locked1_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Best_Locked1.png", UriKind.RelativeOrAbsolute)
                                                                      : IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Best_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Best.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.PassportBetter:
                                    uri = SelectedDrive.IsSecuritySet ? IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Better_Locked1_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Better_Locked1.png", UriKind.RelativeOrAbsolute)
                                                                      : IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Better_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Better.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.DiskBetter:
                                    uri = SelectedDrive.IsSecuritySet ? IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Better_Locked1_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Better_Locked1.png", UriKind.RelativeOrAbsolute)
                                                                      : IsInvertedDisplay ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Better_Revs.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Better.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.PassportGood:
                                    // We dont have security eanbled for passports
                                    uri = SelectedDrive.IsSecuritySet ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Good.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Good.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.DiskGood:
                                    uri = SelectedDrive.IsSecuritySet ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Good_Locked1.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Book_Good.png", UriKind.RelativeOrAbsolute);
                                    break;
                                case DriveRadioButtonTypes.PassportSlim:
                                    // We dont have security eanbled for ytc slim passport format
                                    uri = SelectedDrive.IsSecuritySet ? new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Good.png", UriKind.RelativeOrAbsolute) : new Uri("pack://application:,,,/QuateLix;component/Resources/SP_Passport_Good.png", UriKind.RelativeOrAbsolute);
                                    break;
                                default:
                                    break;
                            }
                            break;
                    }
                }
                // UriSource must be set between BeginInit and EndInit. EndInit is what starts
                // loading the image from the pack URI.
                if (null != uri)
                {
                    bmp = new System.Windows.Media.Imaging.BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = uri;
                    bmp.EndInit();
                }
                return bmp;
            }
            // Discards the value and only re-raises the notice, so bindings re-read the computed
            // image.
            set
            {
                OnPropertyChanged("Image");
            }
        }
        /// <summary>
        /// Visible only when a drive is selected and it supports labels. The setter discards its
        /// value.
        /// </summary>
        public Visibility SetLabelVisibility
        {
            get
            {
                if (null != SelectedDrive && SelectedDrive.IsLabelSupported)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            set
            {
            }
        }
        /// <summary>
        /// Diagnostics is offered only outside onboarding. The setter discards its value.
        /// </summary>
        public Visibility DiagnosticsVisibility
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            set
            {
            }
        }
        /// <summary>
        /// The sleep timer is offered only outside onboarding. The setter discards its value.
        /// </summary>
        public Visibility SetSleepTimerVisibility
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            set
            {
            }
        }
        /// <summary>
        /// Drive erase is offered only outside onboarding. The setter discards its value.
        /// </summary>
        public Visibility DriveEraseVisibility
        {
            get
            {
                if (!IsOnBoarding)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            set
            {
            }
        }
        /// <summary>
        /// Starts as Collapsed during onboarding, and as Visible otherwise. Of the type cases, only
        /// Unknown changes the result. Any PID in the second list then collapses it.
        /// </summary>
        public Visibility VCDVisibility
        {
            get
            {
                Visibility visibility = IsOnBoarding ? Visibility.Collapsed : Visibility.Visible;
                if (visibility == Visibility.Visible && null != SelectedDrive)
                {
                    switch (SelectedDrive.DriveType)
                    {
                        case DriveRadioButtonTypes.Unknown:
                            visibility = Visibility.Collapsed;
                            break;
                        case DriveRadioButtonTypes.DiskBetter:
                            break;
                        case DriveRadioButtonTypes.DiskGood:
                            break;
                        case DriveRadioButtonTypes.DiskBetter4Bay:
                            break;
                        case DriveRadioButtonTypes.DiskGood4Bay:
                            break;
                        case DriveRadioButtonTypes.PassportBest:
                            break;
                        case DriveRadioButtonTypes.DiskBest4Bay:
                            break;
                        case DriveRadioButtonTypes.PassportBetter:
                            break;
                        case DriveRadioButtonTypes.PassportGood:
                            break;
                        case DriveRadioButtonTypes.PassportSlim:
                            break;
                        default:
                            break;

                    }
                    // Example: outside onboarding, a DiskGood drive with PID "111A" gives
                    // Collapsed, and a PID not in the list gives Visible.
                    switch (_selectedDrive.PID)
                    {
                        case "111A":
                        case "111C":
                        case "111D":
                        case "1130":
                        case "1131":
                        case "1132":
                        case "1140":
                        case "1142":
                        case "1150":
                        case "1152":
                        case "071A":
                        case "071C":
                        case "0730":
                        case "0731":
                        case "0732":
                        case "0740":
                        case "0742":
                        case "0746":
                        case "0748":
                        case "0750":
                        case "0752":
                        case "071D":
                            visibility = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }
                }
                return visibility;
            }
            set
            {
                OnPropertyChanged("VCDVisibility");
            }
        }
        /// <summary>
        /// The stored value is returned only while the drive supports labels. Otherwise the getter
        /// reports Collapsed, even though the setter still stores the value and raises a notice.
        /// </summary>
        private Visibility _setLabelCheckMarkVisibility;
        public Visibility SetLabelCheckMarkVisibility
        {
            get
            {
                if (null != SelectedDrive && SelectedDrive.IsLabelSupported)
                {
                    return _setLabelCheckMarkVisibility;
                }
                return Visibility.Collapsed;
            }
            set
            {
                _setLabelCheckMarkVisibility = value;
                OnPropertyChanged("SetLabelCheckMarkVisibility");
            }
        }
        /// <summary>
        /// Set to Hidden or Collapsed by IsOnBoarding, and to Visible when a security step
        /// completes. ChangeSecurity sets it back to Hidden when the password is removed during
        /// onboarding.
        /// </summary>
        private Visibility _setSecurityCheckMarkVisibility;
        public Visibility SetSecurityCheckMarkVisibility
        {
            get
            {
                return _setSecurityCheckMarkVisibility;
            }
            set
            {
                _setSecurityCheckMarkVisibility = value;
                OnPropertyChanged("SetSecurityCheckMarkVisibility");
            }
        }
        /// <summary>
        /// Becomes Visible once the registration panel reports IsDriveRegistered during onboarding.
        /// </summary>
        private Visibility _registerCheckMarkVisibility;
        public Visibility RegisterCheckMarkVisibility
        {
            get
            {
                return _registerCheckMarkVisibility;
            }
            set
            {
                _registerCheckMarkVisibility = value;
                OnPropertyChanged("RegisterCheckMarkVisibility");
            }
        }
        /// <summary>
        /// Reads the app-wide drive-settings-only flag. It returns false when Application.Current
        /// is not an App instance.
        /// </summary>
        private bool IsSettingsOnly
        {
            get
            {
                App app = (Application.Current as App);
                return null != app && app.AppSettings.IsDriveSettingsOnly;
            }
        }

        /// <summary>
        /// Visible only outside onboarding and while the app is in drive-settings-only mode. The
        /// setter discards its value and only re-raises the notice.
        /// </summary>
        public Visibility SetPreferencesVisibility
        {
            get
            {
                if (!IsOnBoarding)
                {
                    if (!IsSettingsOnly)
                    {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            set
            {
                OnPropertyChanged("SetPreferencesVisibility");
            }
        }

        #endregion

        #region WPF Events

        private void OnDestinationLoaded(object sender, RoutedEventArgs e)
        {
            // Setup is skipped in the designer, and it runs only on the first Loaded event,
            // because Loaded can fire again whenever the stack is re-added to the visual tree.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (null == _destinationStack)
                {
                    _destinationStack = sender as DiskGaugeStack;
                    // Forces the template to be applied so that the Gauge and RadioButton parts
                    // exist before they are used.
                    _destinationStack.ApplyTemplate();
                    _destinationStack.Gauge.Visibility = Visibility.Collapsed;
                    // The visibility is set only on this first load, so a later IsOnBoarding
                    // change does not update it. Hidden keeps its layout space during onboarding.
                    _destinationStack.Visibility = IsOnBoarding ? Visibility.Hidden : Visibility.Visible;
                    _destinationStack.RadioButton.GroupName = "DeviceSettingsEcoSystem";
                    // The button is disabled and checked, so it acts as a fixed indicator of the
                    // current drive rather than a selector.
                    _destinationStack.RadioButton.IsEnabled = false;
                    _destinationStack.RadioButton.IsChecked = true;
                    if (null != SelectedDrive)
                    {
                        _destinationStack.RadioButton.Text = SelectedDrive.ToString();
                        DriveTypeConverter converter = new DriveTypeConverter();
                        _destinationStack.RadioButton.DriveType = (DriveRadioButtonTypes)converter.Convert(SelectedDrive, typeof(DriveRadioButtonTypes), null, null);
                    }
                }
            }
        }
        private bool _isPreferencesChecked;
        /// <summary>
        /// Read by the Information handler to decide whether the Preferences panel has to be closed
        /// when IsDriveSettingsOnly changes.
        /// </summary>
        public bool IsPreferencesChecked
        {
            get 
            { 
                return _isPreferencesChecked; 
            }
            set
            {
                _isPreferencesChecked = value;
                OnPropertyChanged("IsPreferencesChecked");
            }
        }
        private bool _isSetLabelChecked;
        public bool IsSetLabelChecked
        {
            get
            {
                return _isSetLabelChecked;
            }
            set
            {
                // Setting true clears the other two step flags. Their setters only act on true, so
                // clearing them never recurses back here, and at most one flag stays true.
                _isSetLabelChecked = value;
                if (IsSetLabelChecked)
                {
                    IsRegistrationChecked = false;
                    IsSetSecurityChecked = false;
                }
                OnPropertyChanged("IsSetLabelChecked");
            }
        }
        private bool _isSetSecurityChecked;
        public bool IsSetSecurityChecked
        {
            get
            {
                return _isSetSecurityChecked;
            }
            set
            {
                // Example: with IsSetLabelChecked true, setting this to true sets the registration
                // and label flags to false. Setting it to false leaves them as they are.
                _isSetSecurityChecked = value;
                if (IsSetSecurityChecked)
                {
                    IsRegistrationChecked = false;
                    IsSetLabelChecked = false;
                }
                OnPropertyChanged("IsSetSecurityChecked");
            }
        }
        private bool _isRegistrationChecked;
        public bool IsRegistrationChecked
        {
            get
            {
                return _isRegistrationChecked;
            }
            set
            {
                // Used as the last onboarding step. Setting it to true clears the security and
                // label flags, which is how the security handlers move the flow on.
                _isRegistrationChecked = value;
                if (IsRegistrationChecked)
                {
                    IsSetSecurityChecked = false;
                    IsSetLabelChecked = false;
                }

                OnPropertyChanged("IsRegistrationChecked");
            }
        }


        /// <summary>
        /// Mirrors the Label panel's inverted setting into IsInvertedDisplay, so the drive image
        /// switches variant while the user edits the label.
        /// </summary>
        void OnLabelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Label label = sender as Label;
            if (null != label)
            {
                switch (e.PropertyName)
                {
                    case "IsInvertedDisplay":
                        IsInvertedDisplay = label.IsInvertedDisplay;
                        break;
                    case "IsLabelSet":
                        // During onboarding, a set label marks that step done and moves to the
                        // security step, or to registration if the drive has no security.
                        if (IsOnBoarding)
                        {
                            if (null != SelectedDrive && SelectedDrive.DriveSecurity())
                            {
                                IsSetSecurityChecked = true;
                            }
                            else
                            {
                                IsRegistrationChecked = true;
                            }
                            // Marks the label step done after the next step's flag is set.
                            SetLabelCheckMarkVisibility = Visibility.Visible;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Created on the first use and reused after that. Its PropertyChanged handler is attached
        /// only at creation, so each notice reaches this control once.
        /// </summary>
        private Label Label
        {
            get;
            set;
        }
        private void OnSetLabelChecked(object sender, RoutedEventArgs e)
        {
            // The outgoing panel is disposed, when it supports IDisposable, before it is removed
            // from the host. The same sequence opens every Checked handler and ShowSetSecurity.
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;

            if (null == Label)
            {
                Label = new Label();
                Label.PropertyChanged += new PropertyChangedEventHandler(OnLabelPropertyChanged);
            }
            // Panels get 220 units of width during onboarding and 400 otherwise. The same pair of
            // values is used for every panel.
            Label.MaxWidth = IsOnBoarding ? 220 : 400;
            Label.IsOnBoarding = IsOnBoarding;
            Label.Information = Information;
            Label.SelectedDrive = SelectedDrive;
            _cc.Content = Label;
        }
        /// <summary>
        /// Handles the Security panel reporting that a password was set. During onboarding it marks
        /// the step done and moves to registration. Otherwise it rebuilds the security panel and
        /// reports the new password.
        /// </summary>
        void OnSecurityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Security security = sender as Security;
            if (null != security)
            {
                switch (e.PropertyName)
                {
                    case "IsSecuritySet":
                        if (IsOnBoarding)
                        {
                            SetSecurityCheckMarkVisibility = Visibility.Visible;
                            IsRegistrationChecked = true;
                        }
                        else
                        {
                            // ShowSetSecurity picks the panel again from the drive's current
                            // IsSecuritySet, so the panel can switch from Security to
                            // ChangeSecurity here.
                            ShowSetSecurity();
                            Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_PASSWORDSET");
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Handles the ChangeSecurity panel. During onboarding the step counts as done only while
        /// the drive still has security set.
        /// </summary>
        void OnChangeSecurityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChangeSecurity  security = sender as ChangeSecurity;
            if (null != security)
            {
                switch (e.PropertyName)
                {
                    case "IsSecurityChanged":
                        if (IsOnBoarding && (null != SelectedDrive) && SelectedDrive.IsSecuritySet)
                        {
                            SetSecurityCheckMarkVisibility = Visibility.Visible;
                            IsRegistrationChecked = true;
                        }
                        break;
                    case "IsSecuritySet":
                        if (IsOnBoarding)
                        {
                            if (null != SelectedDrive)
                            {
                                if (SelectedDrive.IsSecuritySet)
                                {
                                    SetSecurityCheckMarkVisibility = Visibility.Visible;
                                    IsRegistrationChecked = true;
                                }
                                else
                                {
                                    // The password was removed during onboarding, so the check
                                    // mark goes back to Hidden and the host switches to the panel
                                    // for setting a new password.
                                    SetSecurityCheckMarkVisibility = Visibility.Hidden;
                                    ShowSetSecurity();
                                }
                            }
                        }
                        else
                        {
                            // Outside onboarding it rebuilds the panel from the drive's current
                            // state, then reports "changed" if security remains, or "removed" if
                            // it does not.
                            ShowSetSecurity();
                            if (null != SelectedDrive)
                            {
                                if (SelectedDrive.IsSecuritySet)
                                {
                                    Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_PASSWORDCHANGED");
                                }
                                else
                                {
                                    Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_PASSWORDREMOVE");
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Shown instead of Security when the drive already has security set. It is created once
        /// and subscribed once.
        /// </summary>
        private ChangeSecurity ChangeSecurity
        {
            get;
            set;
        }
        private Security Security
        {
            get;
            set;
        }
        /// <summary>
        /// Chooses ChangeSecurity when the selected drive has security set. Otherwise, including
        /// when no drive is selected, it chooses Security. Initialize is called on each display,
        /// before the other properties are copied.
        /// </summary>
        private void ShowSetSecurity()
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            if (null != SelectedDrive && SelectedDrive.IsSecuritySet)
            {
                if (null == ChangeSecurity)
                {
                    ChangeSecurity = new ChangeSecurity();
                    ChangeSecurity.PropertyChanged += OnChangeSecurityPropertyChanged;
                }
                ChangeSecurity.Initialize();
                ChangeSecurity.IsOnBoarding = IsOnBoarding;
                ChangeSecurity.MaxWidth = IsOnBoarding ? 220 : 400;
                ChangeSecurity.Information = Information;
                ChangeSecurity.SelectedDrive = SelectedDrive;
                _cc.Content = ChangeSecurity;
            }
            else
            {
                if (null == Security)
                {
                    Security = new Security();
                    Security.PropertyChanged += OnSecurityPropertyChanged;
                }
                Security.Initialize();
                Security.IsOnBoarding = IsOnBoarding;
                Security.MaxWidth = IsOnBoarding ? 220 : 400;
                Security.Information = Information;
                Security.SelectedDrive = SelectedDrive;
                _cc.Content = Security;
            }
        }
        /// <summary>
        /// The handler for checking the security button. It defers to ShowSetSecurity, which the
        /// security handlers also call to refresh the panel.
        /// </summary>
        private void OnSetSecurityChecked(object sender, RoutedEventArgs e)
        {
            ShowSetSecurity();
        }
        private RegistrationComplete RegistrationComplete
        {
            get;
            set;
        }
        /// <summary>
        /// When the Registration panel reports IsDriveRegistered, it marks the step during
        /// onboarding and replaces the content with the confirmation panel. That panel receives no
        /// SelectedDrive.
        /// </summary>
        void OnRegistrationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Registration reg = sender as Registration;
            if (null != reg)
            {
                switch (e.PropertyName)
                {
                    case "IsDriveRegistered":
                        if (IsOnBoarding)
                        {
                            RegisterCheckMarkVisibility = Visibility.Visible;
                        }
                        if (null == RegistrationComplete)
                        {
                            RegistrationComplete = new RegistrationComplete();
                        }
                        RegistrationComplete.IsOnBoarding = IsOnBoarding;
                        RegistrationComplete.MaxWidth = IsOnBoarding ? 220 : 400;
                        RegistrationComplete.Information = Information;
                        _cc.Content = RegistrationComplete;
                        break;
                }
            }
        }
        private Registration Registration
        {
            get;
            set;
        }
        /// <summary>
        /// Reuses a single Registration panel, which is subscribed only when it is created.
        /// Initialize is called on each display, before the other properties are copied.
        /// </summary>
        private void OnRegistrationChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;

            if (null == Registration)
            {
                Registration = new Registration();
                Registration.PropertyChanged += OnRegistrationPropertyChanged;
            }
            Registration.Initialize();
            Registration.IsOnBoarding = IsOnBoarding;
            Registration.MaxWidth = IsOnBoarding ? 220 : 400;
            Registration.SelectedDrive = SelectedDrive;
            Registration.Information = Information;
            _cc.Content = Registration;
        }
        private Diagnostics Diagnostics
        {
            get;
            set;
        }
        /// <summary>
        /// Diagnostics has no PropertyChanged handler here, so nothing it raises changes this
        /// control's state or onboarding steps.
        /// </summary>
        private void OnDiagnosticsChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            if (null == Diagnostics)
            {
                Diagnostics = new Diagnostics();
            }
            Diagnostics.Initialize();
            Diagnostics.IsOnBoarding = IsOnBoarding;
            Diagnostics.MaxWidth = IsOnBoarding ? 220 : 400;
            Diagnostics.Information = Information;
            Diagnostics.SelectedDrive = SelectedDrive;
            _cc.Content = Diagnostics;
        }
        private SleepTimer SleepTimer
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike most panels here, SleepTimer is reused without an Initialize call, so it is only
        /// given the current mode, width, Information and drive.
        /// </summary>
        private void OnSetSleepTimerChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            if (null == SleepTimer)
            {
                SleepTimer = new SleepTimer();
            }
            SleepTimer.IsOnBoarding = IsOnBoarding;
            SleepTimer.MaxWidth = IsOnBoarding ? 220 : 400;
            SleepTimer.Information = Information;
            SleepTimer.SelectedDrive = SelectedDrive;
            _cc.Content = SleepTimer;
        }
        private EraseDrive EraseDrive
        {
            get;
            set;
        }
        /// <summary>
        /// Reuses one EraseDrive panel. Initialize is called on each display, and SelectedDrive is
        /// assigned before Information.
        /// </summary>
        private void OnEraseDriveChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            if (null == EraseDrive)
            {
                EraseDrive = new EraseDrive();
            }
            EraseDrive.Initialize();
            EraseDrive.IsOnBoarding = IsOnBoarding;
            EraseDrive.MaxWidth = IsOnBoarding ? 220 : 400;
            EraseDrive.SelectedDrive = SelectedDrive;
            EraseDrive.Information = Information;
            _cc.Content = EraseDrive;
        }
        /// <summary>
        /// A new VCD panel is created on every check rather than cached in a property.
        /// </summary>
        private void OnVCDChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            VCD vcd = new VCD();
            vcd.IsOnBoarding = IsOnBoarding;
            vcd.MaxWidth = IsOnBoarding ? 220 : 400;
            vcd.Information = Information;
            vcd.SelectedDrive = SelectedDrive;
            _cc.Content = vcd;
        }
        private Preferences Preferences
        {
            get;
            set;
        }
        /// <summary>
        /// Preferences receives no SelectedDrive. The Information handler closes it when
        /// IsDriveSettingsOnly changes while IsPreferencesChecked is true.
        /// </summary>
        private void OnPreferencesChecked(object sender, RoutedEventArgs e)
        {
            IDisposable id = _cc.Content as IDisposable;
            if (null != id)
            {
                id.Dispose();
            }
            _cc.Content = null;
            if (null == Preferences)
            {
                Preferences = new Preferences();
            }
            Preferences.IsOnBoarding = IsOnBoarding;
            Preferences.MaxWidth = IsOnBoarding ? 220 : 400;
            Preferences.Information = Information;
            _cc.Content = Preferences;
        }

        #endregion

    }
}
