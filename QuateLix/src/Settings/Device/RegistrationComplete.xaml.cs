/*
 * WPF control for finished device registration; assigning Information repurposes that notification
 * to show the localized completion message with both progress indicators hidden.
 */
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;

using QuateLix.Controls;

using WDLocale;

namespace QuateLix.Settings.Device
{
	/// <summary>
	/// Interaction logic for RegistrationComplete.xaml
	/// </summary>
	public partial class RegistrationComplete : UserControl
	{
		private SettingsNotification _information;

		public bool IsOnBoarding { get; set; }
		public SettingsNotification Information
		{
			get => _information;

			set
			{
				// Stored first because the following lines write through the Information getter;
				// assigning null therefore throws there.
				_information = value;

				Information.ProgressBarVisiblity = Visibility.Collapsed;
				Information.BarberPoleVisiblity = Visibility.Collapsed;
				Information.NotificationForground = NotificationInformation.TextBrush;
				Information.Notification = LocaleMgr.Instance.LookupString("SETTINGS_NOTIFICATION_REGISTRATIONCOMPLETE");
				Information.HelpSource = "SETTINGS_INFO_URL_SETS2C";
				// Maximum and value match, so the hidden bar reads as complete.
				Information.ProgressBarMaximum = 100;
				Information.ProgressBarValue = 100;
			}
		}

		public RegistrationComplete()
		{
			InitializeComponent();
		}
	}
}
