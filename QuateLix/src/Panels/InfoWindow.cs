using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// The help window of the "i" buttons: the topic's heading, and its page (the help file that the
    /// topic's URL key names in the locale folder, shown where it exists). One is open at a time: it is
    /// Program.InfoWindow while it is open.
    /// </summary>
    public class InfoWindow : Form
    {
        private HeaderLabel lblHeading;
        private WebBrowser webBrowser;
        private string _topicHeading;
        private string _topicContents;

        public InfoWindow(Form owner)
        {
            InitializeComponent();

            Owner = owner;
            Program.InfoWindow = this;
        }

        /// <summary>
        /// The string key of the topic's heading.
        /// </summary>
        public string TopicHeading
        {
            get { return _topicHeading; }
            set
            {
                _topicHeading = value;
                // Titled by its topic: the main window is found by its own title
                Text = lblHeading.Text = LocaleMgr.LookupStringResource(value);
            }
        }

        /// <summary>
        /// The string key of the topic's page, a file name in the locale folder.
        /// </summary>
        public string TopicContents
        {
            get { return _topicContents; }
            set
            {
                _topicContents = value;
                string page = Path.Combine(WDLocale.LocaleMgr.Instance.LocaleDir, LocaleMgr.LookupStringResource(value));
                if (File.Exists(page))
                {
                    webBrowser.Navigate(page);
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (Program.InfoWindow == this)
            {
                Program.InfoWindow = null;
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblHeading = new QuateLix.Controls.HeaderLabel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Padding = new System.Windows.Forms.Padding(8);
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            // 
            // InfoWindow
            // 
            this.ClientSize = new System.Drawing.Size(400, 500);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.lblHeading);
            this.Icon = global::QuateLix.Properties.Resources.SW_Application_Icon;
            this.Name = "InfoWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
