/*
 * Shows a side panel with localized links, version text and a software-update button, painted with
 * a gray rounded header and a white rounded body. SelectedDrive must be set before the Load event
 * for the user-manual link to carry the product id. It is read again when the update button is
 * clicked. Load stores each link's target URL in its Tag, and one shared click handler opens it.
 * The update check reports its outcome through RaiseStatusEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QuateLix.Panels;
using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Controls
{
    public partial class OnlinePanel : UserControl
    {
        /// <summary>
        /// Subscribers receive status or error messages. SendPanelStatus decides when they are
        /// raised.
        /// </summary>
        [Category("Action")]
        public event EventHandler<PanelStatusEventArgs> RaiseStatusEvent;

        public OnlinePanel()
        {
            InitializeComponent();
            lblOnline.Text = LocaleMgr.LookupStringResource("HOME_LABEL_ALBEVEX");
            lblAppName.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_QUATELIX");
            lnkObvoVik.Text = LocaleMgr.LookupStringResource("HOME_HYPERLINK_OBVOVIK");
            lnkSupport.Text = LocaleMgr.LookupStringResource("HOME_HYPERLINK_SERVICES");
            lnkContactUs.Text = LocaleMgr.LookupStringResource("HOME_HYPERLINK_CONTACTUS");
            lnkUserManual.Text = LocaleMgr.LookupStringResource("HOME_HYPERLINK_USERMANUAL");
            btnUpdateSoftware.Text = LocaleMgr.LookupStringResource("SETTINGS_BUTTON_UPDATESOFTWARE");
            _drive = null;
        }

        /// <summary>
        /// Stays null until SelectedDrive is set.
        /// </summary>
        ValraVex _drive;

        public ValraVex SelectedDrive
        {
            get { return this._drive; }
            set { this._drive = value; }
        }
        #region Background Drawing Code

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SolidBrush b = new SolidBrush(Color.FromArgb(128, 128, 128));
            Rectangle r = new Rectangle(0, 0, 8, 8);
            GraphicsPath path;
            Pen outL = new Pen(Color.FromArgb(128, 128, 128));

            base.OnPaintBackground(e);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            // Paint header
            path = new GraphicsPath();
            path.StartFigure();
            // The header outline runs through two 8×8 arcs for the top corners, with r moved to
            // Right - 9 for the right arc. A straight edge at y = 26 then closes a 26 px gray
            // band.
            path.AddArc(r, 180, 90);
            r.Offset(this.ClientRectangle.Right - 9, 0);
            path.AddArc(r, 270, 90);
            path.AddLine(this.ClientRectangle.Right - 1, 26, 0, 26);
            path.CloseFigure();
            g.FillPath(b, path);
            g.DrawPath(outL, path);

            b.Dispose();

            // The body outline runs from the header's bottom edge down to 10×10 arcs at the bottom
            // corners. It is filled white with a light gray border.
            outL = new Pen(Color.FromArgb(209, 209, 209));
            path = new GraphicsPath();
            path.StartFigure();
            path.AddLine(0, 26, this.ClientRectangle.Right - 1, 26);
            r = this.ClientRectangle;
            r = new Rectangle(r.Right - 11, this.ClientRectangle.Bottom - 11, 10, 10);
            path.AddArc(r, 0, 90);
            r = new Rectangle(0, this.ClientRectangle.Bottom - 11, 10, 10);
            path.AddArc(r, 90, 90);
            path.CloseFigure();
            g.FillPath(Brushes.White, path);
            g.DrawPath(outL, path);
            path.Dispose();

            // Draw the top separator line
            outL = new Pen(Color.FromArgb(209, 209, 209), 2);
            // The separator lies at y = 354, inset 10 px from each side and 2 px thick. That puts
            // it between the watermark, which ends at y = 328, and the application-name label at y
            // = 368.
            int p = 304 + 50;
            g.DrawLine(outL, this.ClientRectangle.Left + 10, p, this.ClientRectangle.Right - 10, p);
            outL.Dispose();
        }
        #endregion

        private void OnlinePanel_Load(object sender, EventArgs e)
        {
            lblOnline.ForeColor = Color.White;
            
            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lblVersion.Text = string.Format(LocaleMgr.LookupStringResource("ABOUT_LABEL_VERSION"), version);

            // Every link gets the current culture's three-letter Windows language name appended,
            // for example &swlang=ENU for US English.
            string langURL = "&swlang=" + System.Globalization.CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;
            lnkObvoVik.Tag = Properties.Settings.Default.Url_ObvoVik + langURL;
            lnkObvoVik.LinkClicked += hyperlink_LinkClicked;
            lnkSupport.Tag = Properties.Settings.Default.Url_Services + langURL;
            lnkSupport.LinkClicked += hyperlink_LinkClicked;
            lnkContactUs.Tag = Properties.Settings.Default.Url_ContactUs + langURL;
            lnkContactUs.LinkClicked += hyperlink_LinkClicked;
            lnkUserManual.Tag = Properties.Settings.Default.Url_OnlineUserManual + langURL;
            // The product id is added only if a drive was selected before Load ran. Setting
            // SelectedDrive later does not change this Tag.
            if (_drive != null)
            {
                string url = (string)lnkUserManual.Tag;
                lnkUserManual.Tag = url + "&product=" + _drive.ProductId;
            }
            lnkUserManual.LinkClicked += hyperlink_LinkClicked;
        }


        /// <summary>
        /// Opens the URL string that Load stored in the clicked link's Tag. The sender must be a
        /// Hyperlink whose Tag is a string.
        /// </summary>
        void hyperlink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start((string)((Hyperlink)sender).Tag);
        }

        // To check for sw update we need to contact the webservice.

        private void btnUpdateSoftware_Click(object sender, EventArgs e)
        {
            Registrar reg = Registrar.Instance;
            // Without internet access the check stops with an error status before any web service
            // call.
            if (!reg.HasInternetAccess)
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_NOTCONNECTED"), true);
                return;
            }
            string url;
            if (this._drive != null)
            {
                url = reg.CheckVersion(_drive.ProductId, _drive.FirmwareVersion, "1.0.0");
            }
            else
            {
                // test code we have no valid passport
                url = reg.CheckVersion("1110", "1027", "1.0.0");
            }
            Console.WriteLine("Webservice return: \n{0}", url);
            // The response is tested in order. Text containing currentversion means up to date,
            // even if it also contains error. Text containing error means the server is
            // unavailable. Anything else must parse as an absolute http or https URI, or it is
            // also reported as unavailable.
            if (url.Contains("currentversion"))
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_UPTODATE"), false);
                return;
            }
            if (url.Contains("error"))
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_SERVERUNAVAILABLE"), true);
                return;
            }
            Uri updateUri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out updateUri) ||
                (updateUri.Scheme != Uri.UriSchemeHttp && updateUri.Scheme != Uri.UriSchemeHttps))
            {
                SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_ERROR_SERVERUNAVAILABLE"), true);
                return;
            }
            // The new-software status is sent before the modal dialog opens. The update URI is
            // opened only if the user confirms with OK.
            UpdateSoftwareDlg dlg = new UpdateSoftwareDlg();
            SendPanelStatus(LocaleMgr.LookupStringResource("SETTINGS_NOTIFICATION_NEWSOFTWAREAVAILABLE"), false);
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                System.Diagnostics.Process.Start(updateUri.AbsoluteUri);
            }
        }

        protected virtual void OnRaiseStatusEvent(PanelStatusEventArgs e)
        {
            EventHandler<PanelStatusEventArgs> handler = RaiseStatusEvent;

            // Event will be null if there are no subscribers 
            if (handler != null)
            {
                // Use the () operator to raise the event.
                handler(this, e);
            }
        }

        /// <summary>
        /// Messages are dropped, not queued, while the panel is hidden.
        /// </summary>
        protected virtual void SendPanelStatus(string message, bool isError)
        {
            if (this.Visible)
            {
                PanelStatusEventArgs args = new PanelStatusEventArgs(message, isError);
                this.OnRaiseStatusEvent(args);
            }
        }
    }
}
