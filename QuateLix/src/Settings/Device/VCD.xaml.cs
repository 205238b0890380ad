using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

using WDDM;
using WDLocale;
using QuateLix.Utilities;
using System.ComponentModel;
using QuateLix.Controls;

namespace QuateLix.Settings.Device
{
    /// <summary>
    /// Interaction logic for VCD.xaml
    /// </summary>
    public partial class VCD : UserControl, INotifyPropertyChanged
    {
        public VCD()
        {
            InitializeComponent();

            // These are the defaults until a drive is assigned, and the SelectedDrive setter
            // replaces both.
            CanDisableVCD = true;
            IsEnabledChecked = true;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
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
        /// Gets or sets a value indicating whether this instance is on boarding.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is on boarding; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnBoarding { get; set; }

        private bool _isEnabledChecked;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled checked.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is enabled checked; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabledChecked
        {
            set
            {
                _isEnabledChecked = value;
                OnPropertyChanged("IsEnabledChecked");
            }
            get
            {
                return this._isEnabledChecked;
            }
        }

        private bool _canDisableVCD;
        /// <summary>
        /// Gets or sets a value indicating whether this instance can disable VCD.
        /// </summary>
        /// <value><c>true</c> if this instance can disable VCD; otherwise, <c>false</c>.</value>
        public bool CanDisableVCD
        {
            set
            {
                _canDisableVCD = value;
                OnPropertyChanged("CanDisableVCD");
                // DownloadLinkVisibility has no backing field and is computed from CanDisableVCD.
                // Its change notification has to be raised here.
                OnPropertyChanged("DownloadLinkVisibility");
            }
            get
            {
                return this._canDisableVCD;
            }
        }

        /// <summary>
        /// Gets or sets the download link visibility.
        /// </summary>
        /// <value>The download link visibility.</value>
        public Visibility DownloadLinkVisibility
        {
            // Assignments are ignored, because the value always derives from CanDisableVCD.
            set
            {
            }
            get
            {
                // The link shows only when the VCD cannot be disabled.
                if (CanDisableVCD == false)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        private ValraVex _selectedDrive;
        /// <summary>
        /// Gets or sets the selected drive.
        /// </summary>
        /// <value>The selected drive.</value>
        public ValraVex SelectedDrive
        {
            get
            {
                return this._selectedDrive;
            }
            set
            {
                _selectedDrive = value;
                // Set the IsEnabledChecked by referencing the drives DisableVCD property
                // Note: CDMode is opposite of DisableVCD. CDMode of 1xx means DisableVCD=0
                int firmwareVersion = 0;
                // FirmwareVersion must parse as a plain decimal integer such as "1032". Any other
                // format leaves canDisable false and is logged. The value assigned must not be
                // null, because it is dereferenced here.
                bool canDisable = Int32.TryParse(SelectedDrive.FirmwareVersion, out firmwareVersion);
                if (canDisable)
                {
                    // PIDs are matched as exact, case-sensitive strings. For example, "111d" falls
                    // through to the default case.
                    switch (_selectedDrive.PID)
                    {
                        case "1112":
                            // Black Solo (mini)
                            canDisable = firmwareVersion >= 1008;
                            break;
                        case "070C":
                            // Brick (mini)
                            canDisable = firmwareVersion >= 1008;
                            break;
                        // These PIDs allow disabling at any firmware version, but only when the
                        // version string parsed.
                        case "1130":
                        case "1131":
                        case "1140":
                        case "1142":
                        case "1150":
                        case "1152":
                        case "0730":
                        case "0731":
                        case "0740":
                        case "0742":
                        case "0750":
                        case "0752":
                            // YAMAYURI - Black Duo (mini lite, mini, cloudbox)
                            canDisable = true;
                            break;
                        case "111D":
                            // FFE Black Solo mini
                            canDisable = true;
                            break;
                        // Any other PID needs firmware 1032 or higher. For example, 1031 gives
                        // false and 1032 gives true.
                        default:
                            // Development-Build 1002
                            // Wave4 - Build 1032
                            canDisable = firmwareVersion >= 1032;
                            break;
                    }
                }
                else
                {
                    // Each field of the log entry goes on its own tab-indented line.
                    ApplicationLog.Instance.LogEvent(string.Format("Invalid firmware version format: {0}" +
                                                                   "\tDrive type - {1}{0}" +
                                                                   "\tFirmware - {2}",
                                                                   Environment.NewLine,
                                                                   SelectedDrive.DriveType.ToString(),
                                                                   SelectedDrive.FirmwareVersion));
                }

                // The checkbox shows the VCD as enabled, which is the inverse of DisableCDROM.
                IsEnabledChecked = (SelectedDrive.DisableCDROM == false);
                // Even with supported firmware, the VCD cannot be disabled while drive security is
                // set.
                CanDisableVCD = canDisable && !SelectedDrive.IsSecuritySet;
            }
        }

        /// <summary>
        /// Gets or sets the info.
        /// </summary>
        /// <value>The info.</value>
        public SettingsNotification Information
        {
            get
            {
                return _information;
            }

            set
            {
                _information = value;
                Information.ProgressBarVisiblity = Visibility.Collapsed;
                Information.BarberPoleVisiblity = Visibility.Collapsed;
                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4G";
                Information.ProgressBarMaximum = 100;
                Information.ProgressBarValue = 100;
            }
        }
        private SettingsNotification _information;
        #endregion Properties

        #region Events
        /// <summary>
        /// Called when [request navigate].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Navigation.RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Registrar registrar = Registrar.Instance;
            // The reply is read as a status string, and the order of checks matters. A reply
            // containing "currentversion" counts as up to date even if it also contains "error".
            // Both checks are case-sensitive.
            string query = registrar.CheckVersion(SelectedDrive.PID, SelectedDrive.FirmwareVersion, "1.0.0.0", SelectedDrive.IsNAS);

            if (query.Contains("currentversion"))
            {
                query = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                query += ": firmware up to date";

                Information.NotificationForground = NotificationInformation.TextBrush;
                Information.Notification = query;
            }
            else if (query.Contains("error"))
            {
                query = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                query += ": error in server";

                Information.NotificationForground = NotificationInformation.WarningBrush;
                Information.Notification = query;
            }
            else
            {
                Uri downloadUri;
                // Only absolute http or https URLs are passed to Process.Start. Anything else,
                // such as a file path or another scheme, is reported as a server error and never
                // launched.
                if (Uri.TryCreate(query, UriKind.Absolute, out downloadUri) &&
                    (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(downloadUri.AbsoluteUri);
                }
                else
                {
                    query = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_VIRTUALCDSETTINGS");
                    query += ": error in server";

                    Information.NotificationForground = NotificationInformation.WarningBrush;
                    Information.Notification = query;
                }
            }
        }

        /// <summary>
        /// Called when [apply clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnApplyClicked(object sender, RoutedEventArgs e)
        {
            // This writes the inverse of the checkbox directly to the drive.
            SelectedDrive.DisableCDROM = (IsEnabledChecked == false);
        }
        #endregion Events
    }
}
