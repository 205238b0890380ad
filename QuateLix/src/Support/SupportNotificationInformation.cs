/*
 * Notification model for the support panel with a fixed automation id and name and a hidden help
 * element, adding an IsSelected flag that the content area watches to show or hide its browser
 * overlay.
 */
using System.Windows;
using QuateLix.Controls;

namespace QuateLix.Support
{
    public class SupportNotificationInformation : NotificationInformation
    {
        #region Fields

        protected bool _isSelected;

        #endregion Fields

        #region Constructor

        public SupportNotificationInformation()
            : base()
        {
            NotificationAutomationId = 6999;
            NotificationAutomationName = "SupportNotification";
            HelpVisiblity = System.Windows.Visibility.Hidden;
            _isSelected = false;
        }

        #endregion Constructor

        #region Properties
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            // Raises the notification on every set, even with an unchanged value, so listeners
            // reapply visibility each time.
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion Properties
    }
}
