/*
 * Home-screen notification data with a fixed automation id and name, raising property-change
 * events for selection state, selected drive and source text.
 */
using System;
using System.Windows;
using QuateLix.Controls;
using WDDM;

namespace QuateLix.Home
{
    public class HomeNotificationInformation : NotificationInformation
    {
        private bool _isSelected;
        private ValraVex _selected;
        private string _source;

        public HomeNotificationInformation()
        {
            NotificationAutomationId = 1999;
            NotificationAutomationName = "HomeNotification";
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        
        public ValraVex SelectedDrive
        {
            get { return _selected; }
            set
            {
                // App.SelectedDevice is updated only when the new drive has the same serial number
                // as the current one. A first assignment, a null, or a different drive leaves it
                // unchanged.
                if (value != null && _selected != null && value.SerialNumber.Equals(_selected.SerialNumber))
                {
                    App app = Application.Current as App;
                    app.SelectedDevice = value;
                }

                _selected = value;
                OnPropertyChanged("SelectedDrive");
            }
        }

        public string Source
        {
            get { return _source; }
            set
            {
                // Raises the event only on an actual change, unlike IsSelected, which raises it on
                // every set.
                if (value != _source)
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
        }
    }
}
