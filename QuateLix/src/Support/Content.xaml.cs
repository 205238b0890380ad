/*
 * Support-page content area that hosts a web browser frame in a FrameOverlay and drives it through
 * its own bindable Source property. Once the template is applied, the frame's Source is bound to
 * this control, so setting Source, for example from the topic radio handlers, navigates the frame.
 * Topic handlers resolve a localized file name under the locale directory and navigate only when
 * that file exists. Hyperlinks are opened outside the frame with the UI language and, when tagged
 * with a drive, its PID appended. The shared Information object's IsSelected changes show or hide
 * the overlay.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using WDDM;
using WDLocale;
using QuateLix.Controls;
using QuateLix.Properties;
using QuateLix.Utilities;
using Label = System.Windows.Controls.Label;

namespace QuateLix.Support
{
    /// <summary>
    /// Interaction logic for Content.xaml
    /// </summary>
    public partial class Content : ScrollableArea, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Source; every real change raises PropertyChanged, which is what moves
        /// the bound frame.
        /// </summary>
        private Uri _source;
        protected SupportNotificationInformation _information;
        #region Constructor

        public Content()
            : base()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The overlay is created only outside the designer, so WebBrowserOverlay stays
                // null at design time and the IsSelected handler checks for that.
                WebBrowserOverlay = new FrameOverlay(_webBrowserPlacementTarget);
                var frame = WebBrowserOverlay.WebBrowser;
                frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;

                // Binds the frame's Source to this control's Source by path, so navigation flows
                // one way: change Source here and the frame follows.
                var binding = new System.Windows.Data.Binding("Source");
                binding.Source = this;
                frame.SetBinding(Frame.SourceProperty, binding);
            }
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string productPID = string.Empty;
                Hyperlink hyperLink = sender as Hyperlink;
                if ((null != hyperLink) && (null != hyperLink.Tag))
                {
                    ValraVex drive = hyperLink.Tag as ValraVex;
                    if (null != drive)
                    {
                        // The product part is added only when the hyperlink's Tag is a ValraVex;
                        // any other Tag leaves it out.
                        productPID = "&product=" + drive.PID;
                    }
                }
                // Add 3 letter Language to URL when navigation is initiated from the UI.
                string url = e.Uri.AbsoluteUri + "&swlang=" + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName + productPID;
                Process.Start(new ProcessStartInfo(url));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // On failure the error is only logged and e.Handled stays false.
                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex);
            }

        }

        #endregion  Methods

        #region Properties

        public Uri Source
        {
            get { return _source; }
            set
            {
                // Uri overloads ==, so assigning an equal URI raises no notification and the frame
                // does not renavigate.
                if (value != _source)
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// Null until OnApplyTemplate runs outside design mode.
        /// </summary>
        public FrameOverlay WebBrowserOverlay
        {
            get;
            set;
        }

        public SupportNotificationInformation Information
        {
            get { return _information; }
            set
            {
                // Detaches from the previous object before attaching to the new one, so
                // re-assignment never leaves two handlers wired and a null value simply detaches.
                if (null != _information)
                {
                    _information.PropertyChanged -= OnPropertyChanged;
                }
                _information = value;
                if (null != _information)
                {
                    _information.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        #endregion Properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handles the Information object's notifications; only IsSelected matters and it reads
        /// Information rather than sender. Selecting shows the overlay and calls
        /// InvokeSizeLocationChanged so it is placed over the target again; deselecting hides it.
        /// </summary>
        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (null != WebBrowserOverlay)
                    {
                        if (Information.IsSelected)
                        {
                            WebBrowserOverlay.Visibility = System.Windows.Visibility.Visible;
                            WebBrowserOverlay.InvokeSizeLocationChanged();
                        }
                        else
                        {
                            WebBrowserOverlay.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises this control's own PropertyChanged; copying the handler to a local first keeps a
        /// concurrent unsubscribe from leaving a null delegate between the check and the call.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Resets the notification text, then builds LocaleDir plus a backslash plus the localized
        /// file name for topicKey; if LocaleDir were C:\loc\en and the key resolved to backup.htm,
        /// the path would be C:\loc\en\backup.htm. A missing file leaves Source, and the page
        /// shown, unchanged.
        /// </summary>
        private void NavigateToTopic(string topicKey)
        {
            if (null != Information)
            {
                Information.Notification = LocaleMgr.Instance.LookupString("SUPPORT_INFO_TOPIC_FP_LEARNING_CENTER");;
            }
            string urlFileName = string.Format("{0}\\{1}", LocaleMgr.Instance.LocaleDir, LocaleMgr.Instance.LookupString(topicKey));

            if (File.Exists(urlFileName))
            {
                // The absolute file path becomes a file URI; the Source setter then pushes it to
                // the frame through the binding.
                Source = new Uri(urlFileName, UriKind.Absolute);
            }
        }

        /// <summary>
        /// Each checked handler maps one topic button to one localized file key.
        /// </summary>
        private void OnCheckedOverview(object sender, System.Windows.RoutedEventArgs e)
        {
            this.NavigateToTopic("SUPPORT_INFO_URL_OVERVIEW");
        }

        private void OnCheckedBackup(object sender, System.Windows.RoutedEventArgs e)
        {
            this.NavigateToTopic("SUPPORT_INFO_URL_BACKUP");
        }

        private void OnCheckedRetrieve(object sender, System.Windows.RoutedEventArgs e)
        {
            this.NavigateToTopic("SUPPORT_INFO_URL_RETRIEVE");
        }

        private void OnCheckedManageAndCustomize(object sender, System.Windows.RoutedEventArgs e)
        {
            this.NavigateToTopic("SUPPORT_INFO_URL_MANAGE_CUSTOMIZE");
        }

        /// <summary>
        /// Uses the SETTINGS_LABEL_PRODUCTNAME string as a format pattern and inserts the
        /// ABOUT_LABEL_QUATELIX string as its first argument.
        /// </summary>
        public string ProductName
        {
            get { return String.Format(LocaleMgr.Instance.LookupString("SETTINGS_LABEL_PRODUCTNAME"), LocaleMgr.Instance.LookupString("ABOUT_LABEL_QUATELIX")); }
        }

        #endregion
    }
}
