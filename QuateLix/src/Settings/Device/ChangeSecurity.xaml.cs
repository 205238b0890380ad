using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;	// KeyEventArgs
using Microsoft.VisualBasic;	// Beep()
using WDDM;					// drive
using WDLocale;				// localizing
using QuateLix.Dialogs;
using WDLocale;
using WDUtilities;

namespace QuateLix.Settings.Device
{
	public partial class ChangeSecurity : UserControl, System.ComponentModel.INotifyPropertyChanged
	{
        #region Constructor(s)

		public ChangeSecurity()
		{
			InitializeComponent();
			
			//	local initialization
			_password = String.Empty;
			_verify = String.Empty;
			_hint = String.Empty;
			IsChangeSecurityChecked = false;
			IsRemoveSecurityChecked = false;
            IsSelectSecurityOptionsEnabled = false;
			IsPasswordWrong = false;
		}

		#endregion Constructor(s)

		/// <summary>
		/// Clears typed passwords, the option checkboxes and the error flag. PasswordBox contents
		/// are not bindable, so they are cleared directly.
		/// </summary>
		public void Initialize()
		{
			Password = String.Empty;
			Verify = String.Empty;
			Hint = String.Empty;

			// clear the passwords and hints because of 4571 or whatever
			PART_CurrentPassword.Password = Password;
			PART_Password.Password = Password;
			PART_Verify.Password = Verify;

			// not going to worry about clearing the user's inputs in the hint textbox or dont show again checkbox

			// close the hint collapsible
			PART_Expander.IsExpanded = false;
			// update the hint display
			IsChangeSecurityChecked = false;
			IsRemoveSecurityChecked = false;
            IsSelectSecurityOptionsEnabled = false;
			IsPasswordWrong = false;
			// CurrentHint is computed from the drive, so it is re-announced rather than assigned.
			OnPropertyChanged("CurrentHint");
		}

		/// <summary>
		/// With a minimum of 1, only an empty new password fails the length check.
		/// </summary>
		protected const uint MinimumPasswordLength = 1;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Whether or not we are embeeded into OnBoarding.xaml
		/// </summary>
		public bool IsOnBoarding { get; set; }

		private SettingsNotification _information;
		public SettingsNotification Information
		{
			get { return (_information); }
			// Set IsOnBoarding before this, because the intro message is chosen once here. This
			// also hides both progress indicators in the shared notification area.
			set
			{
				_information = value;

				Information.ProgressBarVisiblity = Visibility.Collapsed;
				Information.BarberPoleVisiblity = Visibility.Collapsed;
				Information.NotificationForground = QuateLix.Controls.NotificationInformation.TextBrush;
				Information.Notification = LocaleMgr.Instance.LookupString(IsOnBoarding ? "SETTINGS_LABEL_SECUREYOURDRIVE" : "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SETSECURITY");
				Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4B3";
				Information.ProgressBarMaximum = 100;
				Information.ProgressBarValue = 100;
            }
		}

		/// <summary>
		/// send any updated UI Properties to client
		/// </summary>
		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
			}
		}

		protected ValraVex _selectedDrive;
		public ValraVex SelectedDrive
		{
			get { return (_selectedDrive); }
			set
			{
				// A new drive means a different stored-password state and hint, so both are re-read.
				_selectedDrive = value;

                //  call off to change the status
				OnPropertyChanged("IsAutoUnlockChecked");
				OnPropertyChanged("CurrentHint");
			}
		}
        
        #region Update Security Section

        /// <summary>
        /// This value is derived only; the empty setter lets a binding write back with no effect.
        /// Every input it depends on raises its change notice.
        /// </summary>
        public bool IsUpdateSecurityEnabled
        {
            get { return IsSelectSecurityOptionsEnabled && (IsRemoveSecurityChecked || IsChangeSecurityChecked); }
            set { }
        }

		private bool _isSelectSecurityOptionsEnabled = false;
		public bool IsSelectSecurityOptionsEnabled
		{
			get { return (_isSelectSecurityOptionsEnabled); }
			set
			{
				_isSelectSecurityOptionsEnabled = value;
				OnPropertyChanged("IsSelectSecurityOptionsEnabled");
                OnPropertyChanged("IsUpdateSecurityEnabled");
			}
		}
        public FontStyle PasswordHintFontStyle
        {
            get {
                string passwordHint = String.Empty;
                if (SelectedDrive != null)
                {
                    string tempHint = SelectedDrive.GetPasswordHint();
                    // The drive's hint is cut at the first NUL; with no NUL the whole string is
                    // kept.
                    int nullIndex = tempHint.IndexOf('\0');
                    passwordHint = tempHint.Substring(0, nullIndex < 0 ? tempHint.Length : nullIndex);
                }
                // Italic marks an empty hint or the localized no-hint placeholder.
                if (!String.IsNullOrEmpty(passwordHint) && !passwordHint.Equals(LocaleMgr.Instance.LookupString("GENERIC_LABEL_NOSAVEDHINT")))
                    return FontStyles.Normal;
                else
                    return FontStyles.Italic;
            }
        }

		private bool _isRemoveSecurityChecked = false;

		public bool IsRemoveSecurityChecked
		{
			get { return (_isRemoveSecurityChecked); }
			set
			{
				// Remove and change are mutually exclusive. The equality guard stops the two
				// setters from calling each other endlessly.
				if (value != _isRemoveSecurityChecked)
				{
					//	update and send any changes back to controls
					_isRemoveSecurityChecked = value;
					OnPropertyChanged("IsRemoveSecurityChecked");

                    OnPropertyChanged("IsUpdateSecurityEnabled");

					//	if changing to removesecurity then force changesecurity off
					if (IsRemoveSecurityChecked) IsChangeSecurityChecked = false;
				}
			}
		}



		public bool IsAutoUnlockChecked
		{
			get
			{
				if (SelectedDrive == null)
					return (false);
				// This is true only when the drive holds a stored password, and false when no
				// drive is selected.
				return (SelectedDrive.HasStoredPassword(false));
			}
			set
			{
				if (SelectedDrive != null)
				{
					// Storing needs a typed current password. If there is none, the checkbox is
					// pushed back to unchecked.
					if (value)
					{
						// Don't worry about the result.  we're just trying to store it
						// incase the user wants it saved.  If the user wants it saved,
						// the password must be correct.
                        if (!String.IsNullOrEmpty(CurrentPassword))
                            SelectedDrive.StoreEncryptedPassword(CurrentPassword, false);
                        else
                            this.PART_CheckboxAutoUnlock.IsChecked = false;
					}
					else
						SelectedDrive.RemoveEncryptedPassword(false);
				}
			}
		}


		private bool _isChangeSecurityChecked = false;
		public bool IsChangeSecurityChecked
		{
			get { return (_isChangeSecurityChecked); }
			set
			{
				if (value != _isChangeSecurityChecked)
				{
					//	update and send any changes back to controls
					_isChangeSecurityChecked = value;
					OnPropertyChanged("IsChangeSecurityChecked");

                    OnPropertyChanged("IsUpdateSecurityEnabled");

					//	if turning changesecurity then force removesecurity off
					if (IsChangeSecurityChecked) IsRemoveSecurityChecked = false;
				}
			}
		}
		// cache
		private string _currentPassword;
		public string CurrentPassword
		{
			get { return (_currentPassword); }
			set
			{
				_currentPassword = value;
                // An empty current password disables the options and unchecks both, so the update
                // stays off until something is typed.
                IsSelectSecurityOptionsEnabled = !String.IsNullOrEmpty(CurrentPassword);
                if (String.IsNullOrEmpty(CurrentPassword))
                    IsRemoveSecurityChecked = IsChangeSecurityChecked = false;
			}
		}

		/// <summary>
		/// Returns the localized no-hint label when there is no drive or when nothing comes before
		/// the first NUL.
		/// </summary>
		public string CurrentHint
		{
			get
			{
				string hint;

				if (SelectedDrive == null)
				{
					hint = String.Empty;
				}
				else
				{
					string temp = SelectedDrive.GetPasswordHint();

					int charToIndex128;
					charToIndex128 = temp.IndexOf('\0');
					hint = temp.Substring(0, charToIndex128 < 0 ? temp.Length : charToIndex128);
				}


				if (String.IsNullOrEmpty(hint))
				{
					return (LocaleMgr.Instance.LookupString("GENERIC_LABEL_NOSAVEDHINT"));
				}
				else
				{
					return (hint);
				}
			}
		}
		#endregion Update Security Section

		#region Set New Password Section
		// bind to mark up but throw away due to fact all the logic is here
		private bool _isPasswordWrong;

		public bool IsPasswordNotMinimumLength
		{
			get
			{
				// no need to check if wasn't enabled (returns false, fake)
				if (IsChangeSecurityChecked == false)
					return (false);
				// if have new password but length not enough, fail
				return (_password.Length < MinimumPasswordLength);
			}
			set { }
		}
		public bool IsPasswordWrong
		{
			get { return (_isPasswordWrong); }
			set
			{
				_isPasswordWrong = value;
				OnPropertyChanged("IsPasswordWrong");
			}
		}
		public bool IsPasswordMismatch
		{
			// Uses an ordinal, case-sensitive comparison, so two empty entries count as matching.
			get { return (_password.Equals(_verify) == false); }
			set { }
		}

		// set new sercurity password
		private string _password;
		public string Password
		{
			get { return (_password); }
			set
			{
				_password = value;
				OnPropertyChanged("Password");
				OnPropertyChanged("IsPasswordMismatch");
			}
		}

		private string _verify;
		public string Verify
		{
			get { return (_verify); }
			set
			{
				_verify = value;
				OnPropertyChanged("Verify");
				OnPropertyChanged("IsPasswordMismatch");
			}
		}

		private string _hint;
		public string Hint
		{
			get { return (_hint); }
			set
			{
				_hint = value;
				OnPropertyChanged("Hint");
			}
		}
		#endregion Set New Password Section

		/// <summary>
		/// set the locale because binding with multiple converters (to build hint and then to lowercase) didn't work
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnPasswordHintLoaded(object sender, RoutedEventArgs e)
		{
			Expander ex = sender as Expander;
			ex.Header = LocaleMgr.Instance.LookupString("GENERIC_LABEL_PASSWORDHINT");
		}

		/// <summary>
		/// PasswordBox.Password cannot be bound, so each change is copied into the property by
		/// hand.
		/// </summary>
		private void OnCurrentPasswordchanged(object sender, RoutedEventArgs e)
		{
			// update the control
			PasswordBox pwdBox = sender as PasswordBox;
			// which will trigger the logic
			CurrentPassword = pwdBox.Password;
		}
		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			// update the control
			PasswordBox pwdBox = sender as PasswordBox;
			// which will trigger the logic
			Password = pwdBox.Password;
		}
		private void OnVerifyPasswordChanged(object sender, RoutedEventArgs e)
		{
			// update the control
			PasswordBox pwdBox = sender as PasswordBox;
			// which will trigger the logic
			Verify = pwdBox.Password;
		}
		private void OnSetSecurityClicked(object sender, RoutedEventArgs e)
		{
			// Re-announced first so the length message reflects this click.
			OnPropertyChanged("IsPasswordNotMinimumLength");
			// An empty current password is flagged as wrong before the early return below.
			IsPasswordWrong = String.IsNullOrEmpty(CurrentPassword);

            // Dev214 can't set security
            if (SelectedDrive == null || 
                String.IsNullOrEmpty(CurrentPassword)) 
                return;
            
            // REMOVE: if requested and password is enough, remove and do any other stuff
            if (IsRemoveSecurityChecked)
            {
                // On success, any stored auto-unlock copy is also dropped because it would hold
                // the old password.
                if (SelectedDrive.RemovePassword(CurrentPassword))
                {
                    if (SelectedDrive.HasStoredPassword(false))
                        SelectedDrive.RemoveEncryptedPassword(false);


                    // remove security from device
                    switch(SelectedDrive.PID)
                        {
                            // These PIDs also get DisableCDROM set after removal; every other PID
                            // is left as it was.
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
                                //	This device supports OnBoarding
                                SelectedDrive.DisableCDROM = true;
                                break;
                            default:
                                break;
                        }

                    OnPropertyChanged("IsSecuritySet");
                }
                else
                {
                    IsPasswordWrong = true;
                    // After a failed attempt, the erase dialog opens modally over the main window
                    // if the drive reports its unlock limit is exceeded.
                    Information.Notification = LocaleMgr.Instance.LookupString("UNLOCK_NOTIFICATION_PASSWORDINVALID");

                    //	They entered the wrong old password
                    if (SelectedDrive.IsUnlocksExceeded)
                    {
                        new QuateLix.Dialogs.EraseDrive(SelectedDrive) 
                            { Owner = Application.Current.MainWindow }.ShowDialog();
                    }
                }
            }
            // CHANGE: if requested and the new password is enough, change
            else if (IsChangeSecurityChecked)
            {
				// Change proceeds only when PasswordLength is 32. Otherwise an information box is
				// shown and nothing changes.
				if (SelectedDrive.PasswordLength == 32)
				{
					if (IsPasswordNotMinimumLength)
					{
						Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_PASSWORDMISMATCH");
					}
					else
					{
						if (IsPasswordMismatch)
						{
							Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_ERROR_PASSWORDSDONOTMATCH");
						}
						else
						{
							if (SelectedDrive.ChangePassword(CurrentPassword, Password))
							{
								// The auto-unlock copy is stored again with the new password, but
								// only when the box is ticked.
								if (PART_CheckboxAutoUnlock.IsChecked == true)
									SelectedDrive.StoreEncryptedPassword(Password, false);
								SelectedDrive.SetPasswordHint(Hint);
								OnPropertyChanged("CurrentHint");

								// Clearing CurrentPassword also disables the options and unchecks
								// remove and change.
								CurrentPassword = Password = Verify = Hint = String.Empty;

								// Boxes are looked up by name and skipped if missing. Their
								// PasswordChanged handlers write the same empty values back.
								PasswordBox pwdBox = this.FindName("PART_CurrentPassword") as PasswordBox;
								if (pwdBox != null)
									pwdBox.Password = CurrentPassword;
								pwdBox = this.FindName("PART_Password") as PasswordBox;
								if (pwdBox != null)
									pwdBox.Password = Password;
								pwdBox = this.FindName("PART_Verify") as PasswordBox;
								if (pwdBox != null)
									pwdBox.Password = Verify;

								Information.NotificationForground = QuateLix.Controls.NotificationInformation.TextBrush;
								Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_PASSWORDCHANGED");
								
								OnPropertyChanged("IsSecurityChanged");
                                // Reassigning the same drive raises the auto-unlock notice, so the
                                // checkbox shows the new stored state.
                                SelectedDrive = SelectedDrive;
							}
							else
							{
								IsPasswordWrong = true;
                                Information.Notification = LocaleMgr.Instance.LookupString("UNLOCK_NOTIFICATION_PASSWORDINVALID");

								//	They entered the wrong old password
								if (SelectedDrive.IsUnlocksExceeded)
								{
									new QuateLix.Dialogs.EraseDrive(SelectedDrive)
										{ Owner = Application.Current.MainWindow }.ShowDialog();
								}
							}
						}
					}
				}
				else
				{
					MessageBox.Show(Application.Current.MainWindow, WDLocale.LocaleMgr.Instance.LookupString("GENERIC_ERROR_NO128BITENCRYPTION"), Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Information);

				}
            }
		}
		/// <summary>
		/// only allow up to the max password length into the password boxes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown(Object sender, KeyEventArgs e)
		{
			PasswordBox pwd = sender as PasswordBox;
			TextBox hint = sender as TextBox;

			// Beeps when the box is already full. The key is only signalled here, not blocked.
			if (pwd != null && pwd.MaxLength > 0)
			{
				if (pwd.Password.Length >= pwd.MaxLength)
				{
					Interaction.Beep();
				}
			}
			// doh really?  the txt.maxlength isn't being applied, I'll do it myself
			else if (hint != null && hint.MaxLength > 0)
			{
				if (hint.Text.Length >= hint.MaxLength)
				{
					Interaction.Beep();
				}
			}
		}
	}
}
