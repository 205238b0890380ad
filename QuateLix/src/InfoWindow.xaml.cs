/*
 * A borderless window that shows locale-specific help pages in an embedded web frame, opens
 * external links in the default browser and opens the About dialog. Navigation goes through the
 * Information object: TopicContent sets its Source, and the frame built in OnApplyTemplate is
 * bound to that Source.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Windows.Documents;
using System.Globalization;
using WDLocale;
using QuateLix.Controls;
using QuateLix.Dialogs;

namespace QuateLix 
{
	public partial class InfoWindow : BorderlessWindow
	{
        /// <summary>
        /// Holds what the help frame shows and notifies bindings through PropertyChanged; each
        /// setter raises the event only when the new value differs, and System.Uri compares by
        /// value, so assigning an equal Uri does not re-navigate the frame.
        /// </summary>
        public class NavigationInformation : System.ComponentModel.INotifyPropertyChanged
        {
            private Uri _source;
            private FlowDocument _document;

            public Uri Source 
            {
                get { return _source; }
                set
                {
                    if (value != _source)
                    {
                        _source = value;
                        OnPropertyChanged("Source");
                    }
                }
            }

            public FlowDocument Document 
            {
                get { return _document; }
                set
                {
                    if (value != _document)
                    {
                        _document = value;
                        OnPropertyChanged("Document");
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string name)
            {
                System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// OnApplyTemplate binds the frame to the instance held here at that moment, so assigning a
        /// new object afterwards does not reach the frame; set Source on the existing instance
        /// instead.
        /// </summary>
        public NavigationInformation Information
        {
            get;
            set;
        }

        public InfoWindow()
		{
            // Created before InitializeComponent so the property is already set while the window's
            // markup is loaded.
            Information = new NavigationInformation();
			this.InitializeComponent();

            // Any exception from the locale manager falls back to Arial Unicode MS, so the window
            // still gets a font.
            try
            {
                this.FontFamily = LocaleMgr.Instance.Font;
            }
            catch
            {
                this.FontFamily = new System.Windows.Media.FontFamily("Arial Unicode MS");
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The overlay is created over the placement element, and its Frame is the control that
            // actually renders the help pages.
            FrameOverlay overlay = new FrameOverlay(_webBrowserPlacementTarget);
            Frame webBrowser = overlay.WebBrowser;

            // For some reason the XAML couldn't be declared to bind the
            // source of the web overlay's web browser to the source of the
            // information object, so it is done here instead.
            webBrowser.SetBinding(Frame.SourceProperty, new Binding("Source") { Source = Information });
        }
        /// <summary>
        /// Looks up topic as a localized string key, joins the result to the locale directory with
        /// a backslash, and navigates only if that file exists; otherwise Source is left unchanged
        /// and the current page stays on screen.
        /// </summary>
        public void TopicContent(string topic)
        {
            string path = String.Format("{0}\\{1}", LocaleMgr.Instance.LocaleDir, LocaleMgr.Instance.LookupString(topic));
            if (File.Exists(path))
            {
                Information.Source = new Uri(path, UriKind.Absolute);
            }
        }

        #region Managed Code

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Appends the current culture's three-letter Windows language name as the swlang
            // parameter; for example, under en-US this adds "&swlang=ENU".
            string html = e.Uri.AbsoluteUri + "&swlang=" + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;

            ProcessStartInfo startInfo = new ProcessStartInfo(html);
            Process.Start(startInfo);

            // Marks the event handled so the frame does not also navigate to the link itself.
            e.Handled = true;
        }

        private void OnAbout(object sender, RequestNavigateEventArgs e)
        {
            AboutDlg dlg = new AboutDlg();
            // Owned by this window and shown modally, so this call blocks until the About dialog
            // closes.
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        #endregion
    }
}
