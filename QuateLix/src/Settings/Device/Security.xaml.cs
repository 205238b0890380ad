/*
 * Lets the user choose a drive password, confirm it and add a hint, then writes them to the
 * selected ValraVex drive. PasswordBox change events push text into Password and Verify. Their
 * setters raise notifications for the derived mismatch and minimum-length flags, so bound feedback
 * updates as the user types. SelectedDrive decides whether the security form or the virtual CD
 * panel is visible, through VCDIsVisibile and its inverse. The set button requires a drive
 * PasswordLength of 32 and a password the drive accepts, then writes the password, the hint and
 * optionally an auto-unlock copy, in that order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WDLocale;
using WDDM;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Settings.Device 
{
    
    public partial class Security : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// With a minimum of 1, only the empty password fails IsPasswordMinimumLength.
        /// </summary>
        protected const uint MinimumPasswordLength = 1;

        #endregion

        #region Fields, Construction, and Initialization
        private SettingsNotification _information;

        public Security()
        {
            this.InitializeComponent();

            _password = string.Empty;
            _verify = string.Empty;
            _hint = string.Empty;
        }
            
        /// <summary>
        /// PasswordBox.Password is not a bindable property in WPF, so both boxes are cleared
        /// directly after the backing properties are reset. Clearing them fires OnPasswordChanged
        /// and OnVerifyPasswordChanged, which write the same empty strings again.
        /// </summary>
        public void Initialize()
        {
            this.Password = string.Empty;
            this.Verify = string.Empty;
            this.Hint = string.Empty;

            this.PART_ChoosePassword.Password = this.Password;
            this.PART_VerifyPassword.Password = this.Verify;

            PART_CheckboxIUnderstand.IsChecked = false;
            PART_CheckboxAutoUnlock.IsChecked = false;
        }

        #endregion

        #region Properties

        public bool IsOnBoarding { get; set; }

        /// <summary>
        /// As in the other settings pages, the value must not be null and IsOnBoarding should be
        /// set first, because the setter reads it to choose between the onboarding and the
        /// advanced-settings message.
        /// </summary>
        public SettingsNotification Information
        {
            get { return _information; }
            set
            {
                _information = value;
                
                // This GUI *can* be shown in OOBE...
                Information.ProgressBarVisiblity = System.Windows.Visibility.Hidden;
                Information.BarberPoleVisiblity = System.Windows.Visibility.Hidden;

                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString(IsOnBoarding ? "SETTINGS_LABEL_SECUREYOURDRIVE" : "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SETSECURITY");
                Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4B2";
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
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

        #region DALMEVIA Drive binding
        private ValraVex _selectedDrive;
        public ValraVex SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                // Notifications are raised even when the same drive is assigned again, so
                // reassigning a drive whose state changed refreshes both visibility bindings.
                if (value != this._selectedDrive)
                {
                    this._selectedDrive = value;                   
                }
                // The notified names match the property names as they are spelled, including the
                // transposed letters; renaming either side would break the binding refresh.
                OnPropertyChanged("SecruityIsVisibile");
                OnPropertyChanged("VCDIsVisibile");
            }
        }
        #endregion

        #region Password Properties

        /// <summary>
        /// Confirms that the selected password meets the set policy
        /// </summary>
        /// <returns>True, if password meets policy, otherwise false</returns>
        public bool IsPasswordMinimumLength
        {
            // Computed from the current password on every read; the setter ignores assigned
            // values, so any binding write has no effect.
            get
            {
                return (_password.Length >= MinimumPasswordLength);
            }
            set
            {
            }
        }

       
        public bool IsPasswordMismatch
        {
            get
            {
                // Compares ordinally and case-sensitively, so "Abc" and "abc" count as a mismatch;
                // two empty strings do not.
                return (!_password.Equals(_verify));
            }
            set
            {
            }
        }

        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                // Raising the two derived names along with "Password" makes the mismatch and
                // length indicators re-read their computed values.
                _password = value;
                OnPropertyChanged("Password");
                OnPropertyChanged("IsPasswordMismatch");
                OnPropertyChanged("IsPasswordMinimumLength");
            }
        }

        //The verify password... to make sure the password was typed in correctly.
        private string _verify;
        public string Verify
        {
            get
            {
                return _verify;
            }
            set
            {
                // Verify also raises both derived notifications, because a change to either field
                // can flip the mismatch result.
                _verify = value;
                OnPropertyChanged("Verify");
                OnPropertyChanged("IsPasswordMismatch");
                OnPropertyChanged("IsPasswordMinimumLength");
            }
        }

        private string _hint;
        public string Hint
        {
            get
            {
                return _hint;
            }
            set
            {
                _hint = value;
                OnPropertyChanged("Hint");
            }
        }
        #endregion


        #region PW/VCD properties

        /// <summary>
        /// True only when the drive's type is one of the six listed types and its DisableCDROM flag
        /// is set, and its PID is not in the second list. The PID switch runs after the type switch
        /// and can only force the result back to false. A null drive gives false.
        /// </summary>
        public bool VCDIsVisibile
        {
            get
            {
                bool isVisible = false;
                if (SelectedDrive != null)
                {
                    switch (SelectedDrive.DriveType)
                    {
                        case DriveRadioButtonTypes.TwoDiskMirrorDrive:
                        case DriveRadioButtonTypes.FourDiskMirrorDrive:
                        case DriveRadioButtonTypes.FourDiskJBODDrive:
                        case DriveRadioButtonTypes.MyCloudDLDrive:
                        case DriveRadioButtonTypes.MyCloudDLMdDrive:
                        case DriveRadioButtonTypes.SentinelDLGDrive:
                            isVisible = SelectedDrive.DisableCDROM;
                            break;
                        default:
                            break;
                    }
                    // These PIDs are the same set that OnSetSecurityClicked handles by clearing
                    // DisableCDROM, so for them the virtual CD panel never shows here.
                    switch (SelectedDrive.PID)
                    {
                        case "111A":
                        case "111C":
                        case "111D":
                        case "1130":
                        case "1131":
                        case "1140":
                        case "1142":
                        case "1150":
                        case "1152":
                        case "071A":
                        case "071C":
                        case "0730":
                        case "0731":
                        case "0740":
                        case "0742":
                        case "0746":
                        case "0748":
                        case "0750":
                        case "0752":
                        case "071D":
                            isVisible = false;
                            break;
                        default:
                            break;
                    }
                }
                return isVisible;
            }
        }

        /// <summary>
        /// Always the inverse of VCDIsVisibile, so with no drive selected the security form is
        /// visible.
        /// </summary>
        public bool SecruityIsVisibile
        {
            get
            {
                return !VCDIsVisibile;
            }
        }
        #endregion

        #region Events

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The handler assumes its sender is a PasswordBox; any other sender would make box
            // null and throw.
            PasswordBox box = sender as PasswordBox;
            Password = box.Password;
        }

        private void OnVerifyPasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;
            Verify = box.Password;
        }

        #endregion

        #region IsSecuritySet

        /// <summary>
        /// Reads the drive's own state on every get. The setter ignores the assigned value and only
        /// raises a notification, so writing any value makes bindings re-read it.
        /// </summary>
        public bool IsSecuritySet
        {
            get { return (SelectedDrive != null && SelectedDrive.IsSecuritySet == true) ? true : false; }
            set { OnPropertyChanged("IsSecuritySet"); }
        }

        #endregion

        #region Buttons
        private void OnSetSecurityClicked(object sender, RoutedEventArgs e)
        {
            if (SelectedDrive != null)
            {
                // Only drives reporting a PasswordLength of 32 may set a password; any other value
                // shows an informational message box keyed as lacking 128-bit encryption, and
                // nothing is written.
                if (SelectedDrive.PasswordLength == 32)
                {
                    
                    // The drive decides validity; the mismatch and minimum-length flags are not
                    // consulted in this handler.
                    if (SelectedDrive.IsValidPassword(Password))
                    {
                        // For the listed PIDs the virtual CD is re-enabled before the password is
                        // written, and the change is logged.
                        switch (SelectedDrive.PID)
                        {
                            case "111A":
                            case "111C":
                            case "111D":
                            case "1130":
                            case "1131":
                            case "1140":
                            case "1142":
                            case "1150":
                            case "1152":
                            case "071A":
                            case "071C":
                            case "0730":
                            case "0731":
                            case "0740":
                            case "0742":
                            case "0746":
                            case "0748":
                            case "0750":
                            case "0752":
                            case "071D":
                                SelectedDrive.DisableCDROM = false;
                                ApplicationLog.Instance.LogEvent("VCD Enabled");
                                break;
                            default:
                                break;
                        }
                        // The password is written before the hint, each followed by a log entry.
                        // The auto-unlock copy is stored last, and only when the checkbox holds a
                        // definite true; an indeterminate or unchecked box skips it.
                        SelectedDrive.SetPassword(Password);
                        ApplicationLog.Instance.LogEvent("Password Set");
                        SelectedDrive.SetPasswordHint(Hint);
                        ApplicationLog.Instance.LogEvent("Password Hint Set");
                        if (this.PART_CheckboxAutoUnlock.IsChecked.HasValue)
                        {
                            if (this.PART_CheckboxAutoUnlock.IsChecked.Value)
                            {
                                SelectedDrive.StoreEncryptedPassword(Password,false);
                            }
                        }
                        // Raising "IsSecuritySet" makes bindings re-read the drive's security
                        // state after the write.
                        this.OnPropertyChanged("IsSecuritySet");
                    }
                    else 
                    {
                        // A rejected password only updates the notification text; the foreground
                        // brush is left as it was.
                        this.Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_ERROR_PASSWORDINVALID");
                    }
                }
                else
                {
                    MessageBox.Show(Application.Current.MainWindow,
                        LocaleMgr.Instance.LookupString("GENERIC_ERROR_NO128BITENCRYPTION"),
                        Application.Current.MainWindow.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                }
            }
           
        }
        #endregion

      
        #region textbox/pw limirer
        /// <summary>
        /// Beeps when a key is pressed while the box is already at its MaxLength, as an audible
        /// hint that input is full. MaxLength itself does the blocking, and a MaxLength of 0 means
        /// no limit, so no beep. PasswordBox is tested before TextBox.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            //Get the maximum length that the password box has been set with and see against the number of characters:
            PasswordBox box = sender as PasswordBox;
            TextBox box2 = sender as TextBox;
            if (box != null && box.MaxLength > 0)
            {
                if (box.Password.Length >= box.MaxLength)
                {
                    Microsoft.VisualBasic.Interaction.Beep();
                }
            }
            else if (box2 != null && box2.MaxLength > 0)
            {
                if (box2.Text.Length >= box2.MaxLength)
                {
                    Microsoft.VisualBasic.Interaction.Beep();
                }
            }

        }
        #endregion
    }
}
