/*
 * A dialog that exposes a description and an observable collection of RSS channel items for its
 * XAML to show.
 */
using System.Windows;
using System.Windows.Controls;
using nas3g;
using System.Collections.ObjectModel;
using WDDM;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Interop;
using QuateLix.Dialogs;

namespace QuateLix.Home
{
    /// <summary>
    /// Interaction logic for AlertsDlg.xaml
    /// </summary>
    public partial class AlertsDlg : DialogWindow
    {
        public AlertsDlg(string name, ObservableCollection<rssChannelItem> alerts)
        {
            // Set before InitializeComponent because these auto-properties raise no change
            // notification for bindings.
            Description = name;
            Alerts = alerts;

            InitializeComponent();
        }

        public string Description { get; private set; }
        public ObservableCollection<rssChannelItem> Alerts { get; private set; }
    }
}
