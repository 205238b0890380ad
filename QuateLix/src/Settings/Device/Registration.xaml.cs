/*
 * Collects a first name, last name and email, plus an opt-in flag and a preferred language, and
 * sends them with the selected drive's serial number through Registrar.Instance. The constructor
 * fills Cultures from the Locale subfolders and preselects an entry. The host must set
 * IsOnBoarding before Information, because the Information setter picks its starting message from
 * that flag. The click handler validates the fields, checks connectivity, sends the request and
 * shows the reply text. On success it records the serial in the saved RegisteredDrives setting.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml;
using WDDM;
using WDLocale;
using QuateLix.Controls;
using QuateLix.Settings.Device;
using QuateLix.Utilities;
using QuateLix.Model;
using QuateLix.Properties;

namespace QuateLix.Settings.Device 
{
    public partial class Registration : UserControl, System.ComponentModel.INotifyPropertyChanged 
    {
        #region Fields

        /// <summary>
        /// Languages offered in the language list, filled once by GetSupportedLanguages;
        /// SelectedIndex points into this collection.
        /// </summary>
        ObservableCollection<CultureInfo> _cultures = new ObservableCollection<CultureInfo>();

        private SettingsNotification _information;
        private bool _isOptInChecked;
        private bool _isFirstNameInvalid;
        private bool _isLastNameInvalid;
        private bool _isEmailInvalid;
        private int _selectedIndex;

        private string _firstName;
        private string _lastName;
        private string _email;
        #endregion

        #region Constructors

        public Registration()
        {           
            this.InitializeComponent();
            // Backing fields are set directly here, so no FirstName, LastName or Email change
            // notification fires during construction; the flags below go through their setters and
            // do notify.
            this._firstName = string.Empty;
            this._lastName = string.Empty;
            this._email = string.Empty;
            this.IsFirstNameInvalid = false;
            this.IsLastNameInvalid = false;
            this.IsEmailInvalid = false;
            this.IsOptInChecked = true;
                     
            // Runs after InitializeComponent, so SelectedIndex may change after bindings exist;
            // the SelectedIndex setter raises a notification for it.
            this.GetSupportedLanguages();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the form for reuse by going through the public setters, so every bound field and
        /// error flag is refreshed. The chosen language and the Information message are left as
        /// they were.
        /// </summary>
        public void Initialize()
        {
            // The chained assignment sets Email first, then LastName, then FirstName, raising one
            // notification each.
            this.FirstName = this.LastName = this.Email = string.Empty;
            this.IsFirstNameInvalid = false;
            this.IsLastNameInvalid = false;
            this.IsEmailInvalid = false;
            this.IsOptInChecked = true;

        }
        #endregion

        #region Properties

        public bool IsOnBoarding { get; set; }

        /// <summary>
        /// The value must not be null, because the setter immediately writes through the
        /// Information property to hide the progress bar and barber pole, sets a full 100/100
        /// progress value and shows the introductory text.
        /// </summary>
        public SettingsNotification Information
        {
            get { return _information; }
            set
            {
                _information = value;
                Information.ProgressBarVisiblity = System.Windows.Visibility.Hidden;
                Information.BarberPoleVisiblity = System.Windows.Visibility.Hidden;
                
                Information.NotificationForground = NotificationInformation.TextBrush;
                // The introductory message depends on IsOnBoarding as it stands at the moment of
                // assignment; changing IsOnBoarding later does not update it.
                Information.Notification = LocaleMgr.Instance.LookupString(IsOnBoarding ? "SETTINGS_NOTIFICATION_REGISTERDRIVE" : "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_REGISTER");
                Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4C";
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
        #endregion

        #region property changed
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the event to a local first, so a handler that unsubscribes between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region ValraVex
        public ValraVex SelectedDrive
        {
            get;
            set;
        }
        #endregion

        #region opt in

        public bool IsOptInChecked
        {
            get { return _isOptInChecked; }
            set
            {
                this._isOptInChecked = value;
                OnPropertyChanged("IsOptInChecked");
            }
        }

        #endregion

        #region isfirstnameinvalid
        public bool IsFirstNameInvalid
        {
            get { return _isFirstNameInvalid; }
            set
            {
                this._isFirstNameInvalid = value;
                OnPropertyChanged("IsFirstNameInvalid");
            }
        }

        #endregion

        #region isLastNameInvalid

        public bool IsLastNameInvalid
        {
            get { return _isLastNameInvalid; }
            set
            {
                this._isLastNameInvalid = value;
                OnPropertyChanged("IsLastNameInvalid");
            }
        }
        #endregion

        #region isEmailInvalid

        public bool IsEmailInvalid
        {
            get { return _isEmailInvalid; }
            set
            {
                this._isEmailInvalid = value;
                OnPropertyChanged("IsEmailInvalid");
            }
        }
        #endregion

        #region ListBoxTypes

        public ObservableCollection<CultureInfo> Cultures
        {
            get { return _cultures; }
            private set { _cultures = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }
        #endregion

        #region OnRequestNavigate
        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Appends the current culture's three-letter Windows language name, for example "ENU"
            // for en-US, as a swlang parameter. Because it starts with "&", the link is expected
            // to carry a query string already. The URL then opens with the shell's default
            // handler.
            string url = e.Uri.AbsoluteUri + "&swlang=" + System.Globalization.CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;
            System.Diagnostics.Process.Start(new ProcessStartInfo(url));
            // Marking the event handled keeps the hyperlink from also trying to navigate inside
            // the WPF frame.
            e.Handled = true;
        }
        #endregion


        #region regestration Properties

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }


        #endregion

        #region GetSupportedLanguages

        /// <summary>
        /// Builds Cultures from the folders named "*.lproj" under a Locale directory beside the
        /// executing assembly. It selects the entry whose name equals the current culture,
        /// otherwise en-US, otherwise leaves SelectedIndex at -1.
        /// </summary>
        private void GetSupportedLanguages()
        {
            // -1 is the "nothing matched yet" marker that the fallback check after the loop tests.
            SelectedIndex = -1;
            CultureInfo enCulture = new CultureInfo("en-US");
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            Assembly a = Assembly.GetExecutingAssembly();
            string directory = Path.GetDirectoryName(a.Location);
            directory = Path.Combine(directory, "Locale");
            DirectoryInfo info = new DirectoryInfo(directory);
            if (info != null)
            {
                DirectoryInfo[] subDirs = info.GetDirectories("*.lproj");
                foreach (DirectoryInfo subDir in subDirs)
                {
                    try
                    {
                        // Drops the ".lproj" extension and keeps the folder's locale code, for
                        // example "fr_FR.lproj" gives "fr_FR".
                        string cultureName = Path.GetFileNameWithoutExtension(subDir.Name);
                        
                        //resolve specialization
                        if ("sv_SV" == cultureName)
                        {
                            // "sv_SV" is rewritten to "sv_SE" before the CultureInfo is built, so
                            // the folder maps to Swedish (Sweden).
                            cultureName = "sv_SE";
                        }
                        // Converts the underscore form to the hyphenated culture name CultureInfo
                        // expects, for example "fr_FR" becomes "fr-FR".
                        cultureName = cultureName.Replace('_', '-');
                        // A folder name that is not a known culture makes this constructor throw.
                        // The empty catch then skips that folder and keeps scanning the rest.
                        CultureInfo c = new CultureInfo(cultureName);
                        this._cultures.Add(c);
                        if (currentCulture.Name == c.Name)
                        {
                            // IndexOf is used instead of Count - 1; the culture was just appended,
                            // so both give the same position.
                            this.SelectedIndex = this._cultures.IndexOf(c);
                        }
                    }
                    catch
                    {
                    }
                }
                if (-1 == this.SelectedIndex)
                {
                    // Falls back to en-US only when no folder matched the current culture. IndexOf
                    // returns -1 if no en-US folder was loaded either.
                    this.SelectedIndex = this._cultures.IndexOf(enCulture);
                }
            }
        }
        #endregion

        #region Buttons
        #region Register
        /// <summary>
        /// Validation runs and updates the error flags even when no drive is selected. Without a
        /// drive, nothing else happens and no message is shown.
        /// </summary>
        private void OnRegisterDriveClicked(object sender, RoutedEventArgs e)
        {
           

            //Set Invalids
            this.IsFirstNameInvalid = string.IsNullOrEmpty(FirstName);
            // A name is rejected only when it is null or empty; whitespace counts as filled in.
            this.IsLastNameInvalid = string.IsNullOrEmpty(LastName);
            // The only email check is the presence of "@"; for example "a@b" passes and "ab" is
            // flagged.
            this.IsEmailInvalid = !Email.Contains("@");

            if (SelectedDrive != null)
            {
                if (IsFirstNameInvalid == false
                    && IsLastNameInvalid == false
                    && IsEmailInvalid == false)
                {
                    Registrar registrar = Registrar.Instance;
                    System.Xml.XmlNode registerNode;
                    RegistrationInfo tempReg = new RegistrationInfo(this.FirstName,this.LastName,this.Email);
                    tempReg.IsOptIn = this.IsOptInChecked;
                    // Sends the chosen language as its three-letter Windows name, for example
                    // "ENU" for en-US, taken from the culture at SelectedIndex.
                    tempReg.PreferredLanguage = this.Cultures[this.SelectedIndex].ThreeLetterWindowsLanguageName;
                    tempReg.SerialNumber = this.SelectedDrive.SerialNumber;
                    tempReg.OperatingSystem = Environment.OSVersion.ToString();
                    
                    // Checked after the request is built but before anything is sent. Without
                    // access, the handler shows a warning and returns, and the settings stay
                    // unchanged.
                    if (registrar.HasInternetAccess == false)
                    {
                        Information.NotificationForground = NotificationInformation.WarningBrush;
                        Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_NOTCONNECTED");
                        return;
                        
                    }
                    else
                    {
                        registerNode = registrar.RegisterUser(tempReg);
                    }

                    // The registrar's reply is treated as a failure only when the returned element
                    // is named "error"; any other element name counts as success.
                    bool errorNode = registerNode.Name.Equals("error");

                    // The reply's inner text is shown in both cases, so the wording of the success
                    // or error message comes from the registrar.
                    this.Information.Notification = registerNode.InnerText;

                    if (errorNode == false)
                    {
                        this.Information.NotificationForground = NotificationInformation.TextBrush;
                        // The serial is added to the user settings collection and saved right
                        // away, so the registration survives a restart. Listeners are then told
                        // that "IsDriveRegistered" changed.
                        StringCollection a = QuateLix.Properties.Settings.Default.RegisteredDrives;
                        a.Add(this.SelectedDrive.SerialNumber);
                        QuateLix.Properties.Settings.Default.Save();
                        this.OnPropertyChanged("IsDriveRegistered");
                    }
                    else
                    {
                        this.Information.NotificationForground = NotificationInformation.WarningBrush;
                    }
                }
                else 
                {
                    // Reached when any of the three fields fails validation; it shows a generic
                    // failure message in the warning colour.
                    this.Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_REGISTRATIONFAILED");
                    this.Information.NotificationForground = NotificationInformation.WarningBrush;
                }   
            }

        }
        #endregion
        #endregion
    }
}
