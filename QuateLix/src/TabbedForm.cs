/*
 * Builds the application's borderless main window, in which four tab buttons switch among six
 * TabbedPanel wrappers, three of them sharing the settings button, and DisplayPanel hides the
 * previously shown wrapper before showing the next. Device choices made on the Home panel come
 * back through OnSourceDeviceChanged and OnDestinationDeviceChanged and are re-raised to the other
 * panels. WndProc turns power, device-arrival, erase and volume-name window messages into calls on
 * the panels and on PridetecServer. A one-second timer polls the last user input time and
 * recomputes a back-off time for BackedOff every ten ticks. Closing normally hides the window to
 * the tray unless Program.hExitEvent is signalled or the system is shutting down. The window
 * paints itself from two prebuilt bitmaps, one for the active and one for the inactive state,
 * which are rebuilt on every size change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using Microsoft.Win32;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using System.Xml.Serialization;

using QuateLix;
using QuateLix.Pridetec;
using QuateLix.Controls;
using QuateLix.Panels;
using QuateLix.Backup;
using QuateLix.Retrieve;
using QuateLix.Gartelix;
using QuateLix.Utilities;

using Tanagra.DataClad;
using Tanagra.DataClad.DataAccess;
using Tanagra.Interop;
using Tanagra.Utility;
using CyviZo.Utils;

namespace QuateLix
{
    /// <summary>
    /// Inherits the borderless frame and overrides SetEllipseRegion so the window region is a
    /// rounded rectangle with corner radius 8.
    /// </summary>
    public class TabbedForm : BorderlessForm
    {
        #region delegates
        /// <summary>
        /// Both events can only be raised inside this class, by OnSourceDeviceChanged and
        /// OnDestinationDeviceChanged, which relay the Home panel's events; the constructor
        /// subscribes the other panels to them.
        /// </summary>
        public delegate void DestinationDeviceChangedEventHandler(object sender, DestinationDeviceChangedEventArgs args);
        public event DestinationDeviceChangedEventHandler DestinationDeviceChanged;
        public delegate void SourceDeviceChangedEventHandler(object sender, SourceDeviceChangedEventArgs args);
        public event SourceDeviceChangedEventHandler SourceDeviceChanged;
        #endregion

        #region declarations
        // Home Panel
        HomePanel1 homePanel;
        // Backup Panel
        Backup.Backup backupPanel;
        // Retrieve Panel
        Retrieval retrievePanel;
        // Drive Settings Panel 2
        DriveSettingsPanel2 driveSettingsPanel;
        // Advanced Settings Panel 1
        DriveSettingsPanel1 advancedDriveSettingsPanel;
        // Advanced Settings Panel 2
        AdvancedSoftwareSettingsPanel1 advancedSoftwareSettingsPanel;

        //  Minimized State
        bool minimizedToTray = false;

        /// <summary>
        /// Each TabbedPanel pairs a tab button with one content panel; all six are siblings on the
        /// form and DisplayPanel switches between them by toggling Visible.
        /// </summary>
        protected TabbedPanel _homeTabPanel;
        protected TabbedPanel _backupTabPanel;
        protected TabbedPanel _retrieveTabPanel;
        protected TabbedPanel _settingsTabPanelTabPanel;
        protected TabbedPanel _advancedDriveSettingsTabPanel;
        protected TabbedPanel _advancedSoftwareSettingsTabPanel;

        /// <summary>
        /// Full-window backgrounds built by CreateBackgroundImage at the current Width and Height;
        /// OnPaintBackground picks one by _appActive, and both are disposed and rebuilt on every
        /// size change.
        /// </summary>
        protected Bitmap _bitmapActive;
        protected Bitmap _bitmapInactive;

        /// <summary>
        /// True from a 0x800B message with a nonzero wParam until one with a zero wParam; while
        /// set, destination changes, device-list refreshes and volume-name updates are not passed
        /// to the panels.
        /// </summary>
        private bool _erasingDrive;
        /// <summary>
        /// Set on suspend and cleared on the first resume message, so the named pipes are restarted
        /// once per sleep even when Windows sends more than one resume notification.
        /// </summary>
        private bool _isSleeping;

        /// <summary>
        /// Holds the constructor argument.
        /// </summary>
        private string _initialTab;
        /// <summary>
        /// The wrapper now shown; DisplayPanel compares against it to skip re-showing the same
        /// panel and to know which one to hide.
        /// </summary>
        private TabbedPanel _currentPanel;

        /// <summary>
        /// Reused buffer for GetLastInputInfo; CheckForUserInput sets its cbSize before every call.
        /// </summary>
        private LastInputInfo _LastUserInputInfo = new LastInputInfo();

        /// <summary>
        /// Wall-clock time at which CheckForUserInput last saw the input tick count change;
        /// CalculateBackOffTime adds _BackOffInterval seconds to it.
        /// </summary>
        private DateTime _LastUserActivity = DateTime.Now;
        /// <summary>
        /// Last value published through SetBackOffTime, used to skip repeated writes; it starts as
        /// the construction time, so the first calculated value normally differs and is published.
        /// </summary>
        private DateTime _LastBackOffTime = DateTime.Now;

        /// <summary>
        /// Serves both as the number of one-second timer ticks between recalculations and as the
        /// seconds added to the last activity time.
        /// </summary>
        private Int32 _BackOffInterval = 10;
        /// <summary>
        /// Decremented on each tick; at zero the back-off time is recalculated and the counter goes
        /// back to _BackOffInterval.
        /// </summary>
        private Int32 _BackOffCountDown = 10;

        /// <summary>
        /// dwTime from the previous GetLastInputInfo call; only inequality is tested, so a change
        /// is still seen when the tick counter wraps.
        /// </summary>
        private UInt32 _LastUserActivityTickCount = 0;
        /// <summary>
        /// Set by Activated and cleared by Deactivate; it chooses the background bitmap and whether
        /// CalculateBackOffTime produces a time at all.
        /// </summary>
        private Boolean _appActive = false;

        private System.ComponentModel.IContainer components;
        private QuateLix.Controls.TabButton tabHome;
        private QuateLix.Controls.TabButton tabBackup;
        private QuateLix.Controls.TabButton tabRetrieve;
        private QuateLix.Controls.TabButton tabSettings;
        private QuateLix.Controls.LocaleMgrExtender localeMgrExtender1;
        private QuateLix.Controls.FontMgrExtender fontMgrExtender1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Timer timer1;
        private QuateLix.Controls.AppControlButtons appControlButtons1;
        #endregion

        /// <summary>
        /// Builds every panel in code after InitializeComponent has created the tab buttons,
        /// because each layout reads tabHome's position and the form Size. Each content panel sits
        /// one tab height below the top of its wrapper: with a form Size of 1024x738 and tabHome at
        /// y 12 with height 30, wrappers are 1012x720 at (6, 12) and contents 1012x688 at (6, 42).
        /// Each wrapper is brought to front as it is added, so later ones stack above earlier ones.
        /// </summary>
        public TabbedForm(string initialTab)
        {
            // Don't forget this!
            InitializeComponent();

            // Save the tab that was selected on the command line
            _initialTab = initialTab;

            //  Setup the tab buttons
            tabHome.Checked = true;
            // Captions come from the locale string table and replace the designer text.
            tabHome.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_TAB_HOME");
            tabBackup.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_TAB_BACKUP");
            tabRetrieve.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_TAB_RETRIEVE");
            tabSettings.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_TAB_SETTINGS");

            //  Create the Home panel
            homePanel = new HomePanel1();
            homePanel.Visible = true;
            // The Home panel owns the drive selector, so these two subscriptions are what feed the
            // form's own SourceDeviceChanged and DestinationDeviceChanged events.
            homePanel.SourceDeviceChanged += new HomePanel1.SourceDeviceChangedEventHandler(OnSourceDeviceChanged);
            homePanel.DestinationDeviceChanged += new HomePanel1.DestinationDeviceChangedEventHandler(OnDestinationDeviceChanged);
            homePanel.TabStop = false;

            _homeTabPanel = new TabbedPanel(this.tabHome, this.homePanel);
            _homeTabPanel.Visible = true;
            _homeTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _homeTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _homeTabPanel.TabStop = false;

            // Add the Home Panel to the form
            this.Controls.Add(_homeTabPanel);
            _homeTabPanel.BringToFront();
            // Assigned directly because the Checked = true set above ran DisplayPanel, if it ran
            // at all, before _homeTabPanel existed, when it found a null panel and did nothing.
            _currentPanel = _homeTabPanel;

            //  Create the Backup Panel
            backupPanel = new Backup.Backup();
            this.backupPanel.Visible = true;
            this.backupPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y + this.tabHome.Height);
            this.backupPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 50);
            this.backupPanel.TabStop = false;
            // While the Backup panel creates plans all four tabs are disabled; CreatedBackupPlans
            // enables them again.
            this.backupPanel.CreatedBackupPlans += new EventHandler<EventArgs>(OnCreatedBackupPlans);
            this.backupPanel.CreatingBackupPlans += new EventHandler<EventArgs>(OnCreatingBackupPlans);

            _backupTabPanel = new TabbedPanel(this.tabBackup, this.backupPanel);
            _backupTabPanel.Visible = false;
            _backupTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _backupTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _backupTabPanel.TabStop = false;

            this.Controls.Add(_backupTabPanel);
            _backupTabPanel.BringToFront();

            //  Create the Retrieval Panel
            retrievePanel = new Retrieval();
            this.retrievePanel.Visible = true;
            this.retrievePanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y + this.tabHome.Height);
            this.retrievePanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 50);
            this.retrievePanel.TabStop = false;

            _retrieveTabPanel = new TabbedPanel(this.tabRetrieve, this.retrievePanel);
            _retrieveTabPanel.Visible = false;
            _retrieveTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _retrieveTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _retrieveTabPanel.TabStop = false;
            this.Controls.Add(_retrieveTabPanel);
            _retrieveTabPanel.BringToFront();

            //  Create the Drive Settings 2 Panel
            driveSettingsPanel = new DriveSettingsPanel2();
            driveSettingsPanel.Visible = true;
            this.driveSettingsPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y + this.tabHome.Height);
            this.driveSettingsPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 50);
            this.driveSettingsPanel.TabStop = false;

            _settingsTabPanelTabPanel = new TabbedPanel(this.tabSettings, this.driveSettingsPanel);
            _settingsTabPanelTabPanel.Visible = false;
            _settingsTabPanelTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _settingsTabPanelTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _settingsTabPanelTabPanel.TabStop = false;
            this.Controls.Add(_settingsTabPanelTabPanel);
            _settingsTabPanelTabPanel.BringToFront();


            //  Create the Drive Settings 1 Panel (Advanced)
            advancedDriveSettingsPanel = new DriveSettingsPanel1();
            advancedDriveSettingsPanel.Visible = true;
            advancedDriveSettingsPanel.IsWizardMode = false;
            this.advancedDriveSettingsPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y + this.tabHome.Height);
            this.advancedDriveSettingsPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 50);
            this.advancedDriveSettingsPanel.TabStop = false;


            // Three TabbedPanels share tabSettings. Which settings view shows depends only on the
            // TabbedFormPanel value passed to DisplayPanel.
            _advancedDriveSettingsTabPanel = new TabbedPanel(this.tabSettings, this.advancedDriveSettingsPanel);
            _advancedDriveSettingsTabPanel.Visible = false;
            _advancedDriveSettingsTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _advancedDriveSettingsTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _advancedDriveSettingsTabPanel.TabStop = false;
            this.Controls.Add(_advancedDriveSettingsTabPanel);
            _advancedDriveSettingsTabPanel.BringToFront();

            //  Create the AdvancedSoftwareSettingsPanel1 Panel
            advancedSoftwareSettingsPanel = new AdvancedSoftwareSettingsPanel1();
            advancedSoftwareSettingsPanel.Visible = true;
            this.advancedSoftwareSettingsPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y + this.tabHome.Height);
            this.advancedSoftwareSettingsPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 50);
            this.advancedSoftwareSettingsPanel.TabStop = false;
            this.Controls.Add(advancedSoftwareSettingsPanel);


            _advancedSoftwareSettingsTabPanel = new TabbedPanel(this.tabSettings, this.advancedSoftwareSettingsPanel);
            _advancedSoftwareSettingsTabPanel.Visible = false;
            _advancedSoftwareSettingsTabPanel.Location = new System.Drawing.Point(6, this.tabHome.Location.Y);
            _advancedSoftwareSettingsTabPanel.Size = new System.Drawing.Size(this.Size.Width - 12, this.Size.Height - 18);
            _advancedSoftwareSettingsTabPanel.TabStop = false;
            this.Controls.Add(_advancedSoftwareSettingsTabPanel);
            _advancedSoftwareSettingsTabPanel.BringToFront();

            // Have the panels listen to the Source Device changed events since the Home Panel controls
            //  the drive selector widget (instead of the Backup or Retrieve panel)
            SourceDeviceChanged += new SourceDeviceChangedEventHandler(this.backupPanel.OnSourceDeviceChanged);
            SourceDeviceChanged += new SourceDeviceChangedEventHandler(this.retrievePanel.OnSourceDeviceChanged);

            // Have the panels listen for Destination Device changed events
            DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(this.backupPanel.OnDestinationDeviceChanged);
            // Handlers run in subscription order: backup, retrieve, drive settings, advanced drive
            // settings, then advanced software settings, which gets no source-device events.
            DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(this.retrievePanel.OnDestinationDeviceChanged);
            DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(this.driveSettingsPanel.OnDestinationDeviceChanged);
            DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(this.advancedDriveSettingsPanel.OnDestinationDeviceChanged);
            DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(this.advancedSoftwareSettingsPanel.OnDestinationDeviceChanged);
        }

        /// <summary>
        /// Disables every tab, Home included, until OnCreatedBackupPlans runs.
        /// </summary>
        protected void OnCreatingBackupPlans(object sender, EventArgs e)
        {
            tabHome.Enabled = false;
            tabBackup.Enabled = false;
            tabRetrieve.Enabled = false;
            tabSettings.Enabled = false;
        }

        /// <summary>
        /// Enables all four tabs unconditionally.
        /// </summary>
        protected void OnCreatedBackupPlans(object sender, EventArgs e)
        {
            tabHome.Enabled = true;
            tabBackup.Enabled = true;
            tabRetrieve.Enabled = true;
            tabSettings.Enabled = true;
        }

        /// <summary>
        /// Called by the base form to set the window Region. When the working area is shorter than
        /// the form, height and minimum height drop to 538, so a 1024x738 form on a 700-pixel
        /// working area becomes 1024x538; the rounded region is then built from the resulting size,
        /// and the Height change also raises OnSizeChanged, which rebuilds the backgrounds.
        /// </summary>
        protected override void SetEllipseRegion()
        {
            // Rounded all the corners
            GraphicsUtilities.RectangleCorners roundedCorners = GraphicsUtilities.RectangleCorners.All;
            float roundedRadius = 8f;

            if (SystemInformation.WorkingArea.Height < Height)
            {
                // The minimum is lowered first; with the designer minimum of 738 still in place,
                // setting Height to 538 would be raised back to 738.
                MinimumSize = new Size(MinimumSize.Width, 538);
                Height = 538;
            }

            // Rectangle
            Rectangle rect = new Rectangle(0, 0, Width, Height);

            // Create GraphicsPath
            using (GraphicsPath path = GraphicsUtilities.GetRoundPath(rect, roundedRadius, roundedCorners))
            {
                // Make window region rounded
                Region = new Region(path);
            }
        }


        /// <summary>
        /// Draws the current background bitmap only outside the content rectangle under the tab
        /// row; for a 1024x738 form with tabHome at y 12 and height 30 that rectangle is at (8, 43)
        /// and sized 1010x688.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The area of the background image that will be overlayed by the contents of 
            //  content panel, so don't draw it.
            Rectangle contentAreaRect = new Rectangle(8, tabHome.Location.Y + tabHome.Height + 1, Width - 14, Height - tabHome.Location.Y - tabHome.Height - 8);

            System.Drawing.Region clippingRegion = new Region(this.ClientRectangle);
            try
            {
                // Excluding the content rectangle leaves a frame-shaped clip around it, so the
                // background never overdraws the panels.
                clippingRegion.Exclude(contentAreaRect);


                //Drawing Bitmap With Out Any Scale-Up Or Scale-Down
                GDI32Utilities.DrawImageUnscalled(e.Graphics, (_appActive) ? _bitmapActive : _bitmapInactive, clippingRegion);
            }
            finally
            {
                if (clippingRegion != null)
                    clippingRegion.Dispose();
            }

        }


        /// <summary>
        /// The bitmaps depend on Width and Height, so every resize rebuilds both before a
        /// synchronous Refresh.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            CreateBackgroundImage();

            this.Refresh();
        }


        /// <summary>
        /// Paints one background into the given image. Three rounded rectangles of radius 8, each
        /// inset one pixel from the last, give a gradient outer edge, a light gray line and a
        /// darker inner fill; each fill covers all but the outer pixel of the one before, so the
        /// order matters. The png is then drawn inside the innermost outline and the application
        /// icon at (7, 7).
        /// </summary>
        protected void CreateBackgroundImage(Image background, Image png)
        {
            using (Graphics graphics = Graphics.FromImage(background))
            {
                // Half-pixel offset and high-quality smoothing antialias the rounded edges drawn
                // below.
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                // Clear the background with the container's background color
                graphics.Clear(this.BackColor);

                // Select which corners we wish to be rounded
                GraphicsUtilities.RectangleCorners roundedCorners = GraphicsUtilities.RectangleCorners.All;
                float roundedRadius = 8f;

                // Let's create three frames. The first is a lighter border color...
                Rectangle borderRect = new Rectangle(0, 0, this.Width, this.Height);
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(borderRect, roundedRadius, roundedCorners))
                {
                    // Vertical gradient from the lighter gray at the top to the darker gray at the
                    // bottom.
                    LinearGradientBrush brush = new LinearGradientBrush(borderRect, Color.FromArgb(167, 169, 172), Color.FromArgb(128, 130, 133), LinearGradientMode.Vertical);
                    graphics.FillPath(brush, path);
                }
                // Now the overlapping light gray border
                borderRect.Inflate(new Size(-1, -1));
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(borderRect, roundedRadius, roundedCorners))
                {
                    SolidBrush brush = new SolidBrush(Color.FromArgb(204, 204, 204));
                    graphics.FillPath(brush, path);
                }
                // And now the inside border
                borderRect.Inflate(new Size(-1, -1));
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(borderRect, roundedRadius, roundedCorners))
                {
                    SolidBrush brush = new SolidBrush(Color.FromArgb(147, 149, 152));
                    graphics.FillPath(brush, path);

                    //  Set up Clipping so that the image follows the border
                    graphics.SetClip(path);

                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetWrapMode(WrapMode.Tile);

                    // The full png is drawn scaled into borderRect and clipped to the inner
                    // rounded path set just above.
                    graphics.DrawImage(png, borderRect, 0, 0, png.Width, png.Height, GraphicsUnit.Pixel, imageAttributes);
                }

                //  Finally, draw the logo
                graphics.DrawIcon(QuateLix.Properties.Resources.SW_Application_Icon, 7, 7);
            }
        }


        // This method will create both the active/inactive Images with rounded corners to 
        // display on the forms
        protected void CreateBackgroundImage()
        {
            // Disposes any earlier pair so each resize does not keep the previous bitmaps, then
            // builds both at the current Width and Height in premultiplied 32-bit ARGB.
            if (_bitmapActive != null) _bitmapActive.Dispose();
            if (_bitmapInactive != null) _bitmapInactive.Dispose();
            _bitmapActive = _bitmapInactive = null;
            if (_bitmapActive == null)
            {
                _bitmapActive = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // The active and inactive images differ only in the resource passed as png.
                Image pngActive = QuateLix.Properties.Resources.Background_graphic_1024x738;

                CreateBackgroundImage(_bitmapActive, pngActive);
            }

            if (_bitmapInactive == null)
            {
                _bitmapInactive = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                Image pngInactive = QuateLix.Properties.Resources.Background_graphic_de_focused_1024x738;
                CreateBackgroundImage(_bitmapInactive, pngInactive);
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // The base control doesn't have anything to paint.  It just holds the background image.
        }

        /// <summary>
        /// Runs once the handle exists. It sets the localized title, which ShowWindow later passes
        /// to WinApi.ShowToFront, creates the application mutex, attaches this form's menu and
        /// double-click handler to Program's tray icon, and starts the one-second input timer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Localize our text
            this.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_LABEL_QUATELIX");

            // Create our mutex
            Program.CreateApplicationMutex();

            // The tray icon is Program's: it opens and exits through this form's menu
            Program.TrayIcon.ContextMenuStrip = contextMenuStrip1;
            Program.TrayIcon.DoubleClick += NotifyIconOpen;
            Program.TrayIcon.Visible = true;

            // Start our user input checks
            timer1.Interval = 1000;
            timer1.Enabled = true;
        }

        private void OnSourceDeviceChanged(object sender, SourceDeviceChangedEventArgs e)
        {
            // The partition Home chose is tallied, as the wizard tallies its source.
            TallyManager.Instance.Tally(e.SourceDevice.Name);

            // If there's subscribers, notify them that our source device changed...
            if (this.SourceDeviceChanged != null)
            {
                // Relays with the original sender, so subscribers see the Home panel rather than
                // the form as sender.
                this.SourceDeviceChanged(sender, e);
            }
        }


        /// <summary>
        /// Ignored entirely while a drive erase is in progress, so subscribers keep their current
        /// device. A null device disables Backup and Retrieve and checks Home; any other device
        /// enables all four tabs. Subscribers are notified only after the tabs are set.
        /// </summary>
        private void OnDestinationDeviceChanged(object sender, DestinationDeviceChangedEventArgs e)
        {
            //  We don't want to change our panels if the drive is currently being erased
            if (!_erasingDrive)
            {
                ValraVex destinationDevice = e.DestinationDevice;

                //  Determine whether we have a valid device to present or not...
                bool btabsOff = destinationDevice == null;

                // Let's set our tab controls accordinly...
                tabHome.Enabled = true;
                tabBackup.Enabled = !btabsOff;
                tabRetrieve.Enabled = !btabsOff;
                tabSettings.Enabled = true;  // Always need settings, for password stuff

                // If the destination device is null, we should always show the home panel
                if (destinationDevice == null)
                {
                    // If this changes Checked, the Home handler runs and DisplayPanel brings the
                    // Home wrapper forward.
                    tabHome.Checked = true;
                }

                // If there's subscribers, notify them that our destination device changed...
                if (this.DestinationDeviceChanged != null)
                {
                    this.DestinationDeviceChanged(sender, e);
                }
            }
            else
            {
                Debug.WriteLine("Blocked Destination Device Change because the drive is erasing!!");
            }
        }


        /// <summary>
        /// Calls DisplayPanel whenever Checked changes, then hides the Home button while it is
        /// checked and shows it again when unchecked; the other three tab handlers follow the same
        /// pattern.
        /// </summary>
        private void tabButton1_CheckedChanged(object sender, EventArgs e)
        {
            this.DisplayPanel(TabbedFormPanel.Home);
            tabHome.Visible = !tabHome.Checked;
        }

        private void tabButton2_CheckedChanged(object sender, EventArgs e)
        {
            this.DisplayPanel(TabbedFormPanel.Backup);
            tabBackup.Visible = !tabBackup.Checked;
        }

        private void tabButton3_CheckedChanged(object sender, EventArgs e)
        {
            this.DisplayPanel(TabbedFormPanel.Retrieve);
            tabRetrieve.Visible = !tabRetrieve.Checked;
        }

        /// <summary>
        /// Always opens the basic drive settings; the two advanced wrappers share tabSettings but
        /// are shown through DisplayPanel with their own enum values.
        /// </summary>
        private void tabButton4_CheckedChanged(object sender, EventArgs e)
        {
            this.DisplayPanel(TabbedFormPanel.DriveSettings);
            tabSettings.Visible = !tabSettings.Checked;
        }

        /// <summary>
        /// Maps the enum to its wrapper; a value outside the six cases leaves panel null and
        /// changes nothing. Otherwise the previous wrapper is hidden before the new one is shown,
        /// and asking for the current one is a no-op. From Home, DisplayPanel(Backup) hides
        /// _homeTabPanel, shows _backupTabPanel and records it as current.
        /// </summary>
        public void DisplayPanel(TabbedFormPanel index)
        {
            //  Pick the panel that belongs to the requested index
            TabbedPanel panel = null;
            switch (index)
            {
                case TabbedFormPanel.Home:
                    panel = _homeTabPanel;
                    break;

                case TabbedFormPanel.Backup:
                    panel = _backupTabPanel;
                    break;

                case TabbedFormPanel.Retrieve:
                    panel = _retrieveTabPanel;
                    break;

                case TabbedFormPanel.DriveSettings:
                    panel = _settingsTabPanelTabPanel;
                    break;

                case TabbedFormPanel.AdvancedDriveSettings:
                    panel = _advancedDriveSettingsTabPanel;
                    break;

                case TabbedFormPanel.AdvancedSoftwareSettings:
                    panel = _advancedSoftwareSettingsTabPanel;
                    break;
            }

            // Okay, if we have a panel to display...
            if (panel != null)
            {
                // Only show the panel however if it isn't the one currently
                //  displayed
                if (((_currentPanel != null) && (_currentPanel != panel)) ||
                    (_currentPanel == null))
                {
                    if (_currentPanel != null && _currentPanel != panel)
                    {
                        _currentPanel.Visible = false;
                    }
                    panel.Visible = true;
                    _currentPanel = panel;
                }
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowWindow();
        }
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An exit request, so the close ends the program rather than hiding it to the tray
            WinApi.SetEvent(Program.hExitEvent);
            // Close goes through OnFormClosing, which sees the signalled hExitEvent and closes, or
            // first asks the user when backup plans are active.
            this.Close();
        }

        /// <summary>
        /// Hides rather than minimizes, and records that the window is in the tray for ShowWindow
        /// and for device arrival in WndProc.
        /// </summary>
        private void MinimizeToTray()
        {
            this.Visible = false;
            minimizedToTray = true;
        }
        /// <summary>
        /// Both branches bring the window forward by its title text through WinApi.ShowToFront,
        /// which relies on the Text set in OnLoad; the tray branch also clears minimizedToTray.
        /// </summary>
        public void ShowWindow()
        {
            // If we're minimized to the tray...
            if (minimizedToTray)
            {
                WinApi.ShowToFront( this.Text );
                minimizedToTray = false;
            }
            else
            {
                WinApi.ShowToFront( this.Text );
            }
        }

        private void NotifyIconOpen(object sender, EventArgs e)
        {
            ShowWindow();
        }

        /// <summary>
        /// Replaces the base window style outright with the fixed value instead of combining with
        /// it, so style bits chosen by the base class are not kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                param.Style = 0x020A0000;
                return param;
            }
        }

        protected override void WndProc(ref Message message)
        {
            // The base form handles every message first; the cases below only add reactions.
            base.WndProc(ref message);

            switch (message.Msg)
            {
                case WinApi.WM_POWERBROADCAST:


                    // Resume actions run only if a suspend was seen, so a resume-suspend followed
                    // by a resume-automatic restarts the pipes once.
                    if (7 == message.WParam.ToInt32() ||  //  PBT_APMRESUMESUSPEND
                        18 == message.WParam.ToInt32() || //  PBT_APMRESUMEAUTOMATIC
                        6 == message.WParam.ToInt32()  //  PBT_APMRESUMECRITICAL
                        )
                    {
                        if (_isSleeping)
                        {
                            _isSleeping = false;

                            // Wake up our named pipes...
                            PridetecServer.RestartNamedPipes();

                            // Log it...
                            ApplicationLog.Instance.LogEvent("!!!Waking up from system suspend!!!");
                        }
                    }
                    else if (4 == message.WParam.ToInt32())//PBT_APMSUSPEND
                    {
                        _isSleeping = true;

                        // Halt new connections into our named pipes
                        PridetecServer.HaltNamedPipes();

                        // Log it...
                        ApplicationLog.Instance.LogEvent("!!!System is being suspended...going to sleep!!!");
                    }

                    // Every power broadcast, including kinds not handled above, is also passed to
                    // the current wrapper's content when that content is a GradientPanel.
                    if (_currentPanel != null)
                    {
                        GradientPanel gpanel = _currentPanel.Content as GradientPanel;
                        if (gpanel != null)
                            gpanel.HandlePowerBroadcast(message.WParam.ToInt32());
                    }
                    break;
                case WinApi.WM_DEVICECHANGE://  0x0219
                    switch (message.WParam.ToInt32())
                    {
                        //  A device or piece of media has been inserted and becomes available.
                        case (int)WinApi.WindowsDeviceDetectEvent.DBT_DEVICEARRIVAL:

                            // Offset 4 is the device-type field that follows the size field in the
                            // broadcast header; only volumes are handled.
                            int devType = Marshal.ReadInt32(message.LParam, 4);

                            //  Volume device?
                            if (devType == 0x00000002)
                            {
                                char driveLetter = 'A';

                                DevBroadcastVolume dbv = (DevBroadcastVolume)Marshal.PtrToStructure(message.LParam, typeof(DevBroadcastVolume));
                                // Bit 0 stands for drive A, bit 1 for B and so on; the loop shifts
                                // the mask right while advancing driveLetter, so a mask of 20
                                // (binary 10100) handles C and E.
                                int mask = dbv.dbcv_unitmask;

                                for (int i = 0; i < 26; i++)
                                {
                                    if ((mask & 1) == 1)
                                    {
                                        // Wait a bit for the drive to drop in
                                        System.Threading.Thread.Sleep(1500);

                                        // The 1.5-second sleep runs on the UI thread once per set
                                        // bit before this lookup, so two new drives hold the
                                        // message loop for about three seconds.
                                        ValraVex wdd = PridetecServer.GetValraVex(driveLetter);
                                        // The window comes forward only when PridetecServer knows
                                        // the drive and StartOnDriveInsertion is on: from the tray
                                        // via ShowWindow, from minimized by restoring, otherwise
                                        // by activation.
                                        if ((wdd != null) &&
                                            (QuateLix.Properties.Settings.Default.StartOnDriveInsertion == true))
                                        {
                                            // If we're minimized to the tray...
                                            if (this.minimizedToTray)
                                            {
                                                ShowWindow();
                                            }
                                            else if (WindowState == FormWindowState.Minimized)
                                            {
                                                WindowState = FormWindowState.Normal;
                                            }
                                            else
                                            {
                                                Activate();
                                            }
                                        }

                                        //  Tell the home panel the device list has changed
                                        if (!_erasingDrive)
                                        {
                                            // The Home panel is told for every inserted volume,
                                            // known to PridetecServer or not, unless an erase is
                                            // in progress.
                                            this.homePanel.InformDeviceChanged();
                                        }
                                    }
                                    mask = mask >> 1;
                                    driveLetter++;
                                }
                            }
                            break;

                        //  A device or piece of media has been removed.
                        case (int)WinApi.WindowsDeviceDetectEvent.DBT_DEVICEREMOVECOMPLETE:

                            // Removal does not look at which drive letter left; the Home panel is
                            // simply told to refresh its device list.
                            devType = Marshal.ReadInt32(message.LParam, 4);
                            //  Volume device?
                            if (devType == 0x00000002)
                            {
                                DevBroadcastVolume dbv = (DevBroadcastVolume)Marshal.PtrToStructure(message.LParam, typeof(DevBroadcastVolume));

                                //  Tell the home panel the device list has changed
                                //  We don't want to change our panels if the drive is currently being erased
                                if (!_erasingDrive)
                                {
                                    this.homePanel.InformDeviceChanged();
                                }
                            }

                            break;
                    }

                    break;

                //  Drive erase notification
                case 0x800B:

                    // A nonzero wParam starts the erase state and zero ends it; only the end
                    // notifies the backup panel.
                    _erasingDrive = message.WParam == IntPtr.Zero ? false : true;

                    if (!_erasingDrive)
                    {
                        //  Tell the backup panel...
                        this.backupPanel.DriveErased();
                    }

                    break;

                default:
                    //  Specialized messages sent to the form by other applications
                    if (message.Msg == WinApi.WM_SHOWFIRSTINSTANCE)
                    {
                        this.ShowWindow();
                    }
                    else if (message.Msg == WinApi.WM_APP_DRIVEVOLUMENAMECHANGED)
                    {
                        // We don't want to update our panels if the drive is erasing...
                        if (!_erasingDrive)
                        {
                            //  We have a device change notification, propagate to the UI components
                            String volumeName = Marshal.PtrToStringAuto(message.LParam);
                            // wParam is cast straight to char, so it carries the drive letter's
                            // character code (69 gives 'E'); lParam points to the new name, read
                            // with PtrToStringAuto.
                            int driveIdx = message.WParam.ToInt32();

                            // Five panels are updated in this order; the advanced software
                            // settings panel is not among them.
                            homePanel.DriveVolumeNameChanged((char)driveIdx, volumeName);
                            backupPanel.DriveVolumeNameChanged((char)driveIdx, volumeName);
                            retrievePanel.DriveVolumeNameChanged((char)driveIdx, volumeName);
                            advancedDriveSettingsPanel.DriveVolumeNameChanged((char)driveIdx, volumeName);
                            driveSettingsPanel.DriveVolumeNameChanged((char)driveIdx, volumeName);
                        }
                    }
                    break;
            }
        }

        #region event handlers
        /// <summary>
        /// Shown fires after the first display, so a VIEW value of SHOW_IN_TRAY, compared
        /// case-insensitively, hides the window right after it appears; the Home panel is told in
        /// either case.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // If we encounter a view command of show in tray, we minimize to
            //  the system tray
            string view = CommandLineArgumentsMgr.Lookup( "VIEW", "" );
            if (!string.IsNullOrEmpty(view) == true && (String.Compare(view, "SHOW_IN_TRAY", true) == 0))
            {
                MinimizeToTray();
            }

            // Inform the home panel that we shown..
            this.homePanel.OnShown();
        }

        /// <summary>
        /// During Program shutdown or a Windows shutdown the close proceeds and hExitedEvent is
        /// signalled. If hExitEvent is already signalled, checked with a zero timeout so it never
        /// blocks, the close proceeds unless active backup plans lead the user to cancel in the
        /// dialog. Any other close, such as the window button or Alt+F4, is cancelled and the
        /// window goes to the tray.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            //  If we're shutting down...
            if (Program.ShuttingDown ||
                CloseReason.WindowsShutDown == e.CloseReason)
            {
                // Signal that we have exited
                if (Program.hExitedEvent != IntPtr.Zero)
                    WinApi.SetEvent(Program.hExitedEvent);

                // Allow the form to close
                e.Cancel = false;

                // Call the base class' handler
                base.OnFormClosing(e);
            }
            else
            {
                //  If the close was caused my an external request (e.g. Another instance trying to
                //   start)
                if (WinApi.WaitForSingleObject(Program.hExitEvent, 0) == WinApi.WAIT_OBJECT_0)
                {
                    //  Check if our plans are active.  If they are, ask the user if they want to close
                    //   us
                    if (BackupEngine.Instance.ArePlansActive() == true)
                    {
                        // The right button exits (OK, also Enter) and the left cancels (Cancel,
                        // also Esc); only a Cancel result keeps the window open.
                        SmartWareDialog xDialog = new SmartWareDialog();
                        xDialog.AcceptButton = xDialog.RightButton;
                        xDialog.CancelButton = xDialog.LeftButton;

                        xDialog.btnInfo.Visible = false;

                        xDialog.RightButton.Text = Utilities.LocaleMgr.LookupStringResource("IDS_EXIT");
                        xDialog.LeftButton.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_BUTTON_CANCEL");

                        xDialog.Blurb.Text = Utilities.LocaleMgr.LookupStringResource("SETTINGS_LABEL_EXITFRONTPARLOR");
                        xDialog.Title.Text = Utilities.LocaleMgr.LookupStringResource("GENERIC_NOTIFICATION_EXITINGSMARTWARE");

                        xDialog.RightButton.DialogResult = DialogResult.OK;
                        xDialog.LeftButton.DialogResult = DialogResult.Cancel;

                        // Show the dialog
                        if (DialogResult.Cancel == xDialog.ShowDialog(Program.MainForm))
                        {
                            //  Cancel out without doing anything!
                            e.Cancel = true;
                        }
                        else
                        {
                            //  Signal that the program is now in the shutting
                            //  down process.
                            if (Program.hExitedEvent != IntPtr.Zero)
                                WinApi.SetEvent(Program.hExitedEvent);

                            // Allow the form to close
                            e.Cancel = false;

                            // Call the base class' handler
                            base.OnFormClosing(e);
                        }
                    }
                    else
                    {
                        //  Signal that the program is now in the shutting
                        //  down process.
                        if (Program.hExitedEvent != IntPtr.Zero)
                            WinApi.SetEvent(Program.hExitedEvent);

                        // Allow the form to close
                        e.Cancel = false;

                        // Call the base class' handler
                        base.OnFormClosing(e);
                    }
                }
                else
                {
                    //  Do *NOT* allow the form to close.  Instead, minimize to system tray
                    e.Cancel = true;

                    // The close is cancelled and the window only hidden, so the timer and panels
                    // keep running.
                    MinimizeToTray();
                }
            }

            // Resetting here makes each exit request apply to one close attempt; if the user
            // cancelled the dialog, a later plain close hides to the tray again.
            if (Program.hExitEvent != IntPtr.Zero)
                WinApi.ResetEvent(Program.hExitEvent);
        }
        #endregion

        /// <summary>
        /// Switches painting to the active bitmap and lets CalculateBackOffTime produce a time;
        /// Invalidate repaints with the new image.
        /// </summary>
        private void TabbedForm_Activated(object sender, EventArgs e)
        {
            _appActive = true;
            this.Invalidate();
        }

        /// <summary>
        /// While inactive, CalculateBackOffTime returns MinValue, which SetBackOffTime publishes as
        /// 0.
        /// </summary>
        private void TabbedForm_Deactivate(object sender, EventArgs e)
        {
            _appActive = false;
            this.Invalidate();
        }

        private void OnPowerBroadcast(int broadcastType)
        {
        }

        /// <summary>
        /// Called on every timer tick. cbSize must hold the structure size before GetLastInputInfo
        /// is called, and the activity time is taken at polling time, so it can lag the real input
        /// by up to one timer interval.
        /// </summary>
        private void CheckForUserInput()
        {
            _LastUserInputInfo.cbSize = (uint)Marshal.SizeOf(_LastUserInputInfo);

            //  Use the native call to get the tick count of the last input (mouse and keyboard motion)
            if (WinApi.GetLastInputInfo(out _LastUserInputInfo))
            {
                //  If the tick counts are different, update the time we last had user activity
                //  if the absolute count is the same, then just ignore it...
                if (_LastUserInputInfo.dwTime != _LastUserActivityTickCount)
                {
                    _LastUserActivityTickCount = _LastUserInputInfo.dwTime;
                    _LastUserActivity = DateTime.Now;
                }
            }
            else
            {
                System.Console.WriteLine("*** TabbedForm::CheckForUserInput() - WinApi.GetLastInputInfo failed");
            }
        }

        /// <summary>
        /// Returns MinValue while the form is inactive; otherwise the last activity plus
        /// _BackOffInterval seconds, so input seen at time T gives T + 10 s.
        /// </summary>
        private DateTime CalculateBackOffTime()
        {
            DateTime calculatedBackoffTime = DateTime.MinValue;

            // If the application's active, we calculate a new back-off time..
            if (_appActive)
            {
                //  Calculate our new backoff time
                calculatedBackoffTime = _LastUserActivity.AddSeconds(_BackOffInterval);
            }

            // Der finis
            return calculatedBackoffTime;
        }

        private void SetBackOffTime(DateTime backOffUntil)
        {
            // Publishes the time as DateTime ticks to BackedOff.Instance, with MinValue written as
            // 0.
            BackedOff.Instance.BackOffTime = backOffUntil == DateTime.MinValue ? 0 : backOffUntil.Ticks;
        }

        /// <summary>
        /// With the defaults the countdown reaches zero on the tenth tick, about ten seconds after
        /// OnLoad starts the timer, and every ten ticks after that. The Idle Backup Only setting is
        /// read at each recalculation, so a change takes effect within one cycle.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            //  Check if the user is currently interacting with the machine
            CheckForUserInput();


            // Every so often we recalculate the back-off time
            // based on the last user activity...
            if ((--_BackOffCountDown) <= 0)
            {
                //  Calculate the Backoff time
                DateTime calculatedBackoffTime = this.CalculateBackOffTime();

                //  If the Idle Backup Only preference has not been checked, we force the backoff time
                //   to be empty, which will cause the plans to run (e.g. they will backup immdiately
                //   regardless of user activity).
                if (QuateLix.Properties.Settings.Default.IdleBackupOnly != true)
                {
                    calculatedBackoffTime = DateTime.MinValue;
                }

                //  Reset the back to default
                _BackOffCountDown = _BackOffInterval;

                //  If the value has changed since the last write, we must publish the next
                //   update time
                if (calculatedBackoffTime != _LastBackOffTime)
                {
                    // Writes only when the value changed; recalculations with no new input give
                    // the same time and are skipped.
                    SetBackOffTime(calculatedBackoffTime);
                    _LastBackOffTime = calculatedBackoffTime;
                }
            }
        }

        private void TabbedForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 goes through Close and so through OnFormClosing, which hides to the tray
            // unless an exit was requested.
            if (e.Alt == true && e.KeyCode == Keys.F4)
            {
                this.Close();
            }
        }

        private void appControlButtons1_RaiseClickEvent(object sender, AppControlButtonsEventArgs e)
        {
            // Close follows the same tray rule as Alt+F4; Minimize uses the normal minimized
            // state, not the tray.
            if (e.Button == AppControlButtonType.Close)
            {
                this.Close();
            }
            else if (e.Button == AppControlButtonType.Minimize)
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer, context menu and both extenders were created with components as their
            // container, so they are disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tab buttons, tray context menu, timer and window buttons, wires their
        /// events, and sets a 1024x738 client size that is also the minimum size. The timer is left
        /// disabled here; OnLoad enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabbedForm));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabHome = new QuateLix.Controls.TabButton();
            this.tabBackup = new QuateLix.Controls.TabButton();
            this.tabRetrieve = new QuateLix.Controls.TabButton();
            this.tabSettings = new QuateLix.Controls.TabButton();
            this.localeMgrExtender1 = new QuateLix.Controls.LocaleMgrExtender(this.components);
            this.fontMgrExtender1 = new QuateLix.Controls.FontMgrExtender(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.appControlButtons1 = new QuateLix.Controls.AppControlButtons();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(187, 48);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.openToolStripMenuItem.Text = "Open QuateLix";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // tabHome
            // 
            this.localeMgrExtender1.SetLocaleID(this.tabHome, "GENERIC_TAB_HOME");
            this.tabHome.Location = new System.Drawing.Point(77, 12);
            this.tabHome.Name = "tabHome";
            this.tabHome.Radius = 4F;
            this.tabHome.Size = new System.Drawing.Size(120, 30);
            this.tabHome.TabIndex = 7;
            this.tabHome.Text = "Home";
            this.tabHome.UseVisualStyleBackColor = false;
            this.tabHome.CheckedChanged += new System.EventHandler(this.tabButton1_CheckedChanged);
            // 
            // tabBackup
            // 
            this.localeMgrExtender1.SetLocaleID(this.tabBackup, "GENERIC_LABEL_BACKUP");
            this.tabBackup.Location = new System.Drawing.Point(203, 12);
            this.tabBackup.Name = "tabBackup";
            this.tabBackup.Radius = 4F;
            this.tabBackup.Size = new System.Drawing.Size(120, 30);
            this.tabBackup.TabIndex = 8;
            this.tabBackup.Text = "Backup";
            this.tabBackup.UseVisualStyleBackColor = false;
            this.tabBackup.CheckedChanged += new System.EventHandler(this.tabButton2_CheckedChanged);
            // 
            // tabRetrieve
            // 
            this.localeMgrExtender1.SetLocaleID(this.tabRetrieve, "GENERIC_TAB_RETRIEVE");
            this.tabRetrieve.Location = new System.Drawing.Point(329, 12);
            this.tabRetrieve.Name = "tabRetrieve";
            this.tabRetrieve.Radius = 4F;
            this.tabRetrieve.Size = new System.Drawing.Size(120, 30);
            this.tabRetrieve.TabIndex = 9;
            this.tabRetrieve.Text = "Retrieve";
            this.tabRetrieve.UseVisualStyleBackColor = false;
            this.tabRetrieve.CheckedChanged += new System.EventHandler(this.tabButton3_CheckedChanged);
            // 
            // tabSettings
            // 
            this.localeMgrExtender1.SetLocaleID(this.tabSettings, "GENERIC_TAB_SETTINGS");
            this.tabSettings.Location = new System.Drawing.Point(455, 12);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Radius = 4F;
            this.tabSettings.Size = new System.Drawing.Size(120, 30);
            this.tabSettings.TabIndex = 10;
            this.tabSettings.Text = "Settings";
            this.tabSettings.UseVisualStyleBackColor = false;
            this.tabSettings.CheckedChanged += new System.EventHandler(this.tabButton4_CheckedChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // appControlButtons1
            // 
            this.appControlButtons1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.appControlButtons1.BackColor = System.Drawing.Color.Transparent;
            this.appControlButtons1.CloseButtonEnable = true;
            this.appControlButtons1.Location = new System.Drawing.Point(968, 7);
            this.appControlButtons1.Margin = new System.Windows.Forms.Padding(0);
            this.appControlButtons1.MaximizeButtonEnable = false;
            this.appControlButtons1.MinimizeButtonEnable = true;
            this.appControlButtons1.Name = "appControlButtons1";
            this.appControlButtons1.Size = new System.Drawing.Size(49, 15);
            this.appControlButtons1.TabIndex = 11;
            this.appControlButtons1.RaiseClickEvent += new System.EventHandler<QuateLix.Controls.AppControlButtonsEventArgs>(this.appControlButtons1_RaiseClickEvent);
            // 
            // TabbedForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::QuateLix.Properties.Resources.AppBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1024, 738);
            this.Controls.Add(this.appControlButtons1);
            this.Controls.Add(this.tabSettings);
            this.Controls.Add(this.tabRetrieve);
            this.Controls.Add(this.tabBackup);
            this.Controls.Add(this.tabHome);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MinimumSize = new System.Drawing.Size(1024, 738);
            this.Name = "TabbedForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "QuateLix";
            this.Deactivate += new System.EventHandler(this.TabbedForm_Deactivate);
            this.Shown += new System.EventHandler(this.OnShown);
            this.Activated += new System.EventHandler(this.TabbedForm_Activated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TabbedForm_KeyDown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
