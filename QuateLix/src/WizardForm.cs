/*
 * Shows a borderless wizard window with rounded corners that switches among four panels (welcome,
 * backup, drive settings and install complete) inside panelLayers, with only one visible at a
 * time. On load it builds the panels and subscribes the backup panel to the form's two
 * device-changed events. It then raises the source event for the system drive, selects the
 * destination drive that matches the constructor's drive letter, and opens the welcome panel or
 * the install panel depending on whether an initial tab was given. The window frame is painted
 * from two cached bitmaps, one for the focused state and one for the unfocused state, and both are
 * rebuilt on every resize. Once shown, the form listens for PridetecServer ecosystem changes to
 * reselect its drive by unique id, and it exits the application when no drive with that id
 * remains. Closing the form calls Program.OnContinueToHome a single time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Backup;
using QuateLix.Panels;
using QuateLix.Properties;
using QuateLix.Pridetec;
using QuateLix.Utilities;
using QuateLix.Controls;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Timers;
using System.IO;
using QuateLix.Gartelix;

namespace QuateLix
{
    public class WizardForm : BorderlessForm
    {
        /// <summary>
        /// Raised by SelectDrive only for a non-null drive. The backup panel subscribes to it in
        /// OnLoad.
        /// </summary>
        public delegate void DestinationDeviceChangedEventHandler(object sender, DestinationDeviceChangedEventArgs args);
        public event DestinationDeviceChangedEventHandler DestinationDeviceChanged;
        /// <summary>
        /// Raised by SelectSystemDrive with a new DriveInfo built from the system drive's root
        /// name.
        /// </summary>
        public delegate void SourceDeviceChangedEventHandler(object sender, SourceDeviceChangedEventArgs args);
        public event SourceDeviceChangedEventHandler SourceDeviceChanged;

        #region Variables
        //Variables
        ValraVex selectedDrive;

        //Controls
        WelcomePanel1 welcomePanel;
        Backup.Backup backupPanel;
        DriveSettingsPanel1 settingsPanel;
        InstallCompletePanel installPanel;
        /// <summary>
        /// The panel that is currently visible. DisplayPanel hides it when it switches to a
        /// different panel.
        /// </summary>
        Control currentPanel;

        /// <summary>
        /// Makes sure the handling in OnFormClosed runs only once.
        /// </summary>
        bool closed = false;
        /// <summary>
        /// Only its first character is used. OnLoad indexes that character unconditionally, so the
        /// string must hold at least one character.
        /// </summary>
        string driveLetter = "";
        /// <summary>
        /// An empty value opens the welcome panel. Any other value opens the install panel and is
        /// compared in upper case against SETTINGS and BACKUP to choose the title.
        /// </summary>
        string initialTab = ""; 

        #endregion

        #region Constructor

        /// <summary>
        /// Both arguments are stored before the designer code runs, but they are read only later,
        /// in OnLoad.
        /// </summary>
        public WizardForm(string driveLetter, string initialTab)
        {
            this.driveLetter = driveLetter;
            this.initialTab = initialTab;
            InitializeComponent();
            appControlButtons1.MaximizeButtonEnable = false;
        }

        #endregion

        #region Code

        /// <summary>
        /// Overwrites the window style returned by the base class instead of adding bits to it, so
        /// any style the base class sets is replaced.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = 0x020A0000;
                return cp;
            }
        }

        /// <summary>
        /// All four corners are rounded with an 8-pixel radius. That is the same radius
        /// CreateBackgroundImage uses for the outer border, so the clip matches the painted edge.
        /// </summary>
        protected override void SetEllipseRegion()
        {
            //Round the bottom corners.
            GraphicsUtilities.RectangleCorners Corners = GraphicsUtilities.RectangleCorners.All;
            float CornerRadius = 8.0f;
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
            using (GraphicsPath FormPath = GraphicsUtilities.GetRoundPath(rect, CornerRadius, Corners))
            {
                this.Region = new Region(FormPath);
            }
        }

        /// <summary>
        /// Builds the bitmaps lazily on the first paint, then copies the cached frame onto every
        /// part of the client area except the region the panels cover.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_bitmapActive == null || _bitmapInactive == null)
                CreateBackgroundImage();

            // The panelLayers bounds minus its padding. At the designer size, location (6,48),
            // size 688x676 and padding (4,6,4,4) give the rectangle (10,54,680,666).
            Rectangle textureRegion = new Rectangle(panelLayers.Location.X + panelLayers.Padding.Left, panelLayers.Location.Y + panelLayers.Padding.Top, panelLayers.Width - panelLayers.Padding.Left - panelLayers.Padding.Right, panelLayers.Height - panelLayers.Padding.Top - panelLayers.Padding.Bottom);

            // Create region to paint texture
            Region backgroundRegion = new Region(this.ClientRectangle);
            try
            {
                // Removing the panel area from the region keeps the frame bitmap from being drawn
                // underneath the hosted panels.
                backgroundRegion.Exclude(textureRegion);

                // Active chooses the focused or the unfocused bitmap. The Activated and Deactivate
                // handlers toggle it.
                GDI32Utilities.DrawImageUnscalled(e.Graphics, Active ? _bitmapActive : _bitmapInactive, backgroundRegion);
            }
            finally
            {
                if (backgroundRegion != null)
                    backgroundRegion.Dispose();
            }
        }

        /// <summary>
        /// Both bitmaps are exactly the size of the form, so a resize must rebuild them. Refresh
        /// then repaints right away with the new images.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CreateBackgroundImage();
            this.Refresh();
        }

        #region Color stuff

        protected bool _active;

        /// <summary>
        /// The setter calls Refresh so the window switches between the focused and unfocused
        /// bitmaps at once.
        /// </summary>
        protected bool Active
        {
            get { return (_active); }
            set
            {
                _active = value;
                Refresh();
            }
        }

        private void OnActivated(object sender, EventArgs e)
        {
            Active = true;
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            Active = false;
        }

        /// <summary>
        /// Paints the whole window frame into the given bitmap in layers. The layers are a gray
        /// gradient border, a light 1-pixel border, a fill with the texture image tiled and clipped
        /// to a rounded path, the icon at (7,7), the title centred in a 40-pixel band, and an inset
        /// content frame below y=42. As a side effect it also resets the form's Region.
        /// </summary>
        protected void CreateBackgroundImage(Image background, Image png)
        {
            float radius = 8.0f;
            float inner_radius = 4.0f;
            GraphicsUtilities.RectangleCorners Corners = GraphicsUtilities.RectangleCorners.All;
            using (Graphics g = Graphics.FromImage(background))
            {
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.Clear(Color.White);
                Rectangle outer_rect = new Rectangle(0, 0, this.Width, this.Height);

                // Paint border
                using (GraphicsPath form_path = GraphicsUtilities.GetRoundPath(outer_rect, radius, Corners))
                {
                    // The region is rebuilt from the same full-size rounded path on both calls
                    // made by CreateBackgroundImage(), so both calls leave the same clip.
                    this.Region = new Region(form_path);
                    LinearGradientBrush outerBrush = new LinearGradientBrush(outer_rect, Color.FromArgb(167,169,172), Color.FromArgb(128, 130, 133), LinearGradientMode.Vertical);
                    g.FillPath(outerBrush, form_path);
                }
                // Each Inflate(-1,-1) shrinks the rectangle by one pixel on every side, so each
                // layer leaves a 1-pixel ring of the layer beneath it visible.
                outer_rect.Inflate(-1, -1);
                using (GraphicsPath secondBorder = GraphicsUtilities.GetRoundPath(outer_rect, radius, Corners))
                {
                    SolidBrush border = new SolidBrush(Color.FromArgb(204, 204, 204));
                    g.FillPath(border, secondBorder);
                }
                outer_rect.Inflate(-1, -1);

                // Paint texture
                using (GraphicsPath texture_path = GraphicsUtilities.GetRoundPath(outer_rect, radius, Corners))
                {
                    SolidBrush textureBrush = new SolidBrush(Color.FromArgb(147, 149, 152));
                    g.FillPath(textureBrush, texture_path);

                    // Fill in texture
                    g.SetClip(texture_path);
                    ImageAttributes imageAttr = new ImageAttributes();
                    imageAttr.SetWrapMode(WrapMode.Tile);
                    // The tile wrap mode repeats the texture across the inner rectangle, and the
                    // clip set above keeps it inside the rounded corners.
                    g.DrawImage(png, outer_rect, 0, 0, png.Width, png.Height, GraphicsUnit.Pixel, imageAttr);
                }

                //Application icon in Top left corner
                g.DrawIcon(Resources.SW_Application_Icon, 7, 7);

                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;

                    // The title is centred in a band 40 pixels tall that starts at y=6, above the
                    // content frame that begins at y=42.
                    Rectangle outlineRegion = new Rectangle(0, 6, this.ClientRectangle.Width, 40);

                    using (Brush shadowBrush = new SolidBrush(Color.White))
                    {
                        Font font2 = FontMgr.RetrieveFont("Text-TitleBar");
                        g.DrawString(Title, font2, shadowBrush, outlineRegion, sf);
                    }
                }

                // After two earlier insets of one pixel and this inset of five, the rectangle is
                // (7,7,W-14,H-14). Intersecting it with a rectangle that starts at y=42 gives
                // (7,42,W-14,H-49). For a 700x730 form that is (7,42,686,681).
                outer_rect.Inflate(-5, -5);
                outer_rect.Intersect(new Rectangle(0, 42, this.Width, this.Height));
                // Paint 1st shadow border                
                using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(outer_rect, inner_radius, Corners))
                {
                    using (SolidBrush shadowBrush1 = new SolidBrush(Color.FromArgb(64, 64, 64)))
                    {
                        g.FillPath(shadowBrush1, outerPath);
                    }
                    // Two more one-pixel insets follow: a dark gray ring, then a white ring, then
                    // the light gradient fill inside them.
                    outer_rect.Inflate(-1, -1);
                    using (GraphicsPath shadowPath = GraphicsUtilities.GetRoundPath(outer_rect, inner_radius, Corners))
                    {
                        using (SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(255, 255, 255)))
                        {
                            g.FillPath(shadowBrush, shadowPath);
                        }

                        outer_rect.Inflate(-1, -1);
                        using (GraphicsPath shinePath = GraphicsUtilities.GetRoundPath(outer_rect, inner_radius, Corners))
                        {
                            using (LinearGradientBrush shineBrush = new LinearGradientBrush(outer_rect, Color.FromArgb(239, 239, 240), Color.FromArgb(188, 190, 192), LinearGradientMode.Vertical))
                            {
                                g.FillPath(shineBrush, shinePath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both frames as 32-bit premultiplied bitmaps the size of the form. The active
        /// frame uses the focused texture and the inactive frame uses the de-focused texture.
        /// </summary>
        protected void CreateBackgroundImage()
        {
            _bitmapActive = null;
            _bitmapInactive = null;

            if (_bitmapActive == null)
            {
                _bitmapActive = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
                Image pngActive = Resources.Background_graphic_1024x738;
                CreateBackgroundImage(_bitmapActive, pngActive);
            }

            if (_bitmapInactive == null)
            {
                _bitmapInactive = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
                Image pngInactive = Resources.Background_graphic_de_focused_1024x738;
                CreateBackgroundImage(_bitmapInactive, pngInactive);
            }
        }

        protected Bitmap _bitmapActive;
        protected Bitmap _bitmapInactive;

        #endregion // Color stuff

        /// <summary>
        /// The empty body stops the base OnPaint and its Paint event from running. All drawing is
        /// done in OnPaintBackground.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) { }

        /// <summary>
        /// Builds the four panels while layout is suspended, subscribes to the device events,
        /// selects the drives and then shows the first panel.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

			CommandLineArgumentsMgr.SetKeyValue("VIEW", "SHOW_IN_TRAY");			

			this.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_QUATELIX");
            
            Title = LocaleMgr.LookupStringResource("WELCOME_LABEL_WELCOMEWD");
            this.SuspendLayout();

            //Create the various control panels
            welcomePanel = new WelcomePanel1();
            welcomePanel.Location = new Point(8, 46);
            welcomePanel.Visible = false;
            welcomePanel.Dock = DockStyle.Fill;

            backupPanel = new Backup.Backup();
            backupPanel.Location = new Point(8, 46);
            backupPanel.Visible = false;
            // The backup panel gets its flow navigation buttons and a fixed size when hosted here.
            backupPanel.FlowBackVisible = true;
            backupPanel.FlowNextVisible = true;
            backupPanel.FixedSize = true;
            backupPanel.Dock = DockStyle.Fill;

            settingsPanel = new DriveSettingsPanel1();
            settingsPanel.IsWizardMode = true;
            settingsPanel.Location = new Point(8, 46);
            settingsPanel.Visible = false;
            settingsPanel.Dock = DockStyle.Fill;

            installPanel = new InstallCompletePanel();
            installPanel.Location = new Point(8, 46);
            installPanel.Visible = false;
            // The install panel receives only the upper-cased first character of the drive letter.
            installPanel.DriveLetter = driveLetter.ToUpper()[0];
            installPanel.Dock = DockStyle.Fill;

            // All four panels are added hidden. DisplayPanel makes a panel visible by toggling its
            // Visible property.
            panelLayers.Controls.Add(welcomePanel);
            panelLayers.Controls.Add(backupPanel);
            panelLayers.Controls.Add(settingsPanel);
            panelLayers.Controls.Add(installPanel);

            this.ResumeLayout();

            // These subscriptions must come before SelectSystemDrive and
            // SelectDriveButtonByDriveLetter, because those calls raise the events. Without this
            // order, the backup panel would not learn the initial source and destination drives.
            this.SourceDeviceChanged += new SourceDeviceChangedEventHandler(backupPanel.OnSourceDeviceChanged);
            this.DestinationDeviceChanged += new DestinationDeviceChangedEventHandler(backupPanel.OnDestinationDeviceChanged);
            SelectSystemDrive();

            // If no listed drive matches the letter, selectedDrive stays null and DisplayPanel
            // will refuse the backup and settings panels.
            ValraVex[] drives = PridetecServer.ValraVexs;
            SelectDriveButtonByDriveLetter(drives, driveLetter);
            if (String.IsNullOrEmpty(initialTab))
            {
                this.DisplayPanel(ParlorPanel.Welcome);
            }
            else
            {
                // Passed in upper case so the install panel receives the same form of the tab name
                // that DisplayPanel compares against.
                installPanel.InitialTab = initialTab.ToUpper();
                this.DisplayPanel(ParlorPanel.Install);
            }
        }

		/// <summary>
		/// Holds the system drive's root name until the first time the backup panel is displayed.
		/// It is cleared there, so the tally runs only once.
		/// </summary>
		string _sourceTallyDrive = String.Empty;
		/// <summary>
		/// Explicitly select and raise event for the system drive on load
		/// </summary>
		private void SelectSystemDrive()
		{
			// A drive is the system drive when Environment.SystemDirectory begins with its root
			// name. For example, a system directory of C:\Windows\system32 matches the drive named
			// C:\.
			DriveInfo[] allDrives = DriveInfo.GetDrives();
			if (allDrives.Length > 0)
			{
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					if (Environment.SystemDirectory.StartsWith(drive.Name))
					{	//This is the systemdrive
						_sourceTallyDrive = drive.Name;

						if (SourceDeviceChanged != null)
						{
							SourceDeviceChanged(this, new SourceDeviceChangedEventArgs(new DriveInfo(drive.Name)));
						}
					}
				}
			}
		}
		/// <summary>
		/// The IsDisposed check skips work once the form is gone. BeginInvoke queues
		/// RecreateEcosystem on the thread that owns the form, so the reselection runs there after
		/// this handler returns.
		/// </summary>
		private void OnEcoSystemChanged(object sender, EcoSystemChangedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                BeginInvoke(new DelegateNoArgs(RecreateEcosystem));
            }
        }

        /// <summary>
        /// The unique id is captured before selectedDrive is cleared, so only a successful match
        /// sets the drive again. If no drive was selected before, the id is empty, nothing matches
        /// and the application exits.
        /// </summary>
        private void RecreateEcosystem()
        {
            string selectedDeviceId = selectedDrive != null ? selectedDrive.DeviceUniqueId : "";
            selectedDrive = null;

            ValraVex[] drives = PridetecServer.ValraVexs;
            SelectDriveButtonByUniqueId(drives, selectedDeviceId);
            if (selectedDrive == null)
            {
                // all drives are disconnected
                Application.Exit();
            }
        }

        /// <summary>
        /// settingsPanel always receives the selection, even a null one. The destination event
        /// fires only when a drive was given and the event has subscribers.
        /// </summary>
        private void SelectDrive(ValraVex drive)
        {
            selectedDrive = drive;
            if (this.DestinationDeviceChanged != null)
            {
                if (drive != null)
                {
                    this.DestinationDeviceChanged(this, new DestinationDeviceChangedEventArgs(drive));
                }
            }
            settingsPanel.SelectedDevice = selectedDrive;
        }

        /// <summary>
        /// The first drive with an equal unique id wins. A null or empty id selects nothing.
        /// </summary>
        private void SelectDriveButtonByUniqueId(ValraVex[] drives, string uniqueId)
        {
            if (uniqueId != null && uniqueId.Length > 0)
            {
                foreach (ValraVex drive in drives)
                {
                    if (drive.DeviceUniqueId == uniqueId)
                    {
                        SelectDrive(drive);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Compares only the first character, ignoring case. For example, "e:\" matches a drive
        /// whose letter is 'E'.
        /// </summary>
        private void SelectDriveButtonByDriveLetter(ValraVex[] drives, string driveLetter)
        {
            if (driveLetter != null && driveLetter.Length > 0)
            {
                foreach (ValraVex drive in drives)
                {
                    if (String.Compare(drive.DriveLetter.ToString(), driveLetter[0].ToString(), true) == 0)
                    {
                        SelectDrive(drive);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first entry. An empty array leaves the current selection as it is.
        /// </summary>
        private void SelectFirstDrive(ValraVex[] drives)
        {
            if (drives.Length > 0)
            {
                SelectDrive(drives[0]);
            }
        }

        /// <summary>
        /// Hooked only while the backup panel is displayed. It follows that panel's width plus 20
        /// pixels, and the height is 538 when the working area is under 730 pixels tall, otherwise
        /// 748.
        /// </summary>
        protected void OnBackupPanelSizeChanged(object sender, EventArgs e)
        {
            int height = SystemInformation.WorkingArea.Height < 730 ? (538) : (748);

            // Resize location
            Size = new Size(backupPanel.Size.Width + 20, Math.Min(height, 748));

            Invalidate();
        }

        /// <summary>
        /// Sets the title, caption and size for the requested panel, moves the window back inside
        /// the screen's working area, and then swaps which panel is visible.
        /// </summary>
        public void DisplayPanel(ParlorPanel index)
        {
            Control panel = null;
            Rectangle workingArea = SystemInformation.WorkingArea;

            // Unhooking first means only the backup case adds the handler back. This keeps at most
            // one subscription across repeated calls.
            backupPanel.SizeChanged -= this.OnBackupPanelSizeChanged;

            // For example, a working area 1040 pixels tall gives 748 and a Welcome height of
            // min(748,514) = 514. A working area 700 pixels tall gives 538, so Settings gets
            // min(538,738) = 538.
            int height = SystemInformation.WorkingArea.Height < 730 ? (538) : (748);

            switch (index)
            {
                case ParlorPanel.Welcome:
                    Title = LocaleMgr.LookupStringResource("WELCOME_LABEL_WELCOMEWD");
                    Text = LocaleMgr.LookupStringResource("WELCOME_LABEL_WELCOMEWD");
                    Size = new Size(490, Math.Min(height, 514));
                    panel = welcomePanel;
                    break;
                case ParlorPanel.Settings:
                    Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_DRIVESETTINGS");
                    Title = LocaleMgr.LookupStringResource("GENERIC_LABEL_DRIVESETTINGS");
                    Size = new Size(629, Math.Min(height, 738));
                    panel = this.settingsPanel;
                    break;
                case ParlorPanel.Backup:
					// The system drive is tallied on the first display of the backup panel only,
					// because the name is cleared right after.
					if (!String.IsNullOrEmpty(_sourceTallyDrive))
					{
						TallyManager.Instance.Tally(_sourceTallyDrive);
                        _sourceTallyDrive = string.Empty;
					}


					Title = LocaleMgr.LookupStringResource("GENERIC_LABEL_BACKUP");
					Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_BACKUP");
					panel = this.backupPanel;
                    // The layout is done before the panel's width is read, so the window size
                    // follows the laid-out panel.
                    backupPanel.DoLayout();

                    int vScrollWidth = 0;
                    // When panel3 shows a vertical scrollbar, the window is widened by the
                    // scrollbar's width plus 5 pixels.
                    if (backupPanel.panel3.VerticalScroll.Visible)
                    {
                        vScrollWidth = SystemInformation.VerticalScrollBarWidth + 5;
                    }

                    Size = new Size(backupPanel.Size.Width + 20 + vScrollWidth, Math.Min(height, 748));

					//Watch for sizechanged events
					backupPanel.SizeChanged += this.OnBackupPanelSizeChanged;


                    break;
                case ParlorPanel.Install:
                    // The install panel takes its title from the initial tab. Any value other than
                    // SETTINGS or BACKUP uses the install label.
                    if (initialTab.ToUpper() == "SETTINGS")
                    {
                        Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_DRIVESETTINGS");
                        Title = LocaleMgr.LookupStringResource("GENERIC_LABEL_DRIVESETTINGS");
                    }
                    else if (initialTab.ToUpper() == "BACKUP")
                    {
                        Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_BACKUP");
                        Title = LocaleMgr.LookupStringResource("GENERIC_LABEL_BACKUP");
                    }
                    else
                    {
                        Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_INSTALL");
                        Title = LocaleMgr.LookupStringResource("GENERIC_LABEL_INSTALL");
                    }

                    Size = new Size(490, Math.Min(height, 514));
                    panel = installPanel;
                    break;
            }

            // Example: with a working-area bottom of 1040, a top of 400 and a height of 748, the
            // bottom is 1148. The window moves up by 108+2 to top 290 and bottom 1038. The top
            // check runs last, so the top edge wins when the window is taller than the working
            // area.
            Rectangle bounds = new Rectangle(Location, Size);

            if (bounds.Bottom > workingArea.Bottom)
            {
                bounds.Offset(0, -(bounds.Bottom - workingArea.Bottom + 2));
            }

            if (bounds.Right > workingArea.Right)
            {
                bounds.Offset(-(bounds.Right - workingArea.Right), 0);
            }

            if (bounds.Top < workingArea.Top)
            {
                bounds.Offset(0, workingArea.Top - bounds.Top);
            }

            Location = bounds.Location;
            
            // Asking again for the current panel changes only the title, size and position. Note
            // that these have already been applied before the drive check below can return.
            if (panel != null && panel != currentPanel)
            {
                if (selectedDrive == null)
                {
                    if (panel == backupPanel || panel == settingsPanel)
                    {
                        MessageBox.Show("Drive not specified or found");
                        return;
                    }
                }
                
                // The new panel is made visible before the old one is hidden.
                panel.Visible = true;

                if (currentPanel != null)
                    currentPanel.Visible = false;

                currentPanel = panel;
                Invalidate();
            }
        }
        #endregion

        #region Events  
        /// <summary>
        /// Creates the application mutex, then starts watching for device changes for as long as
        /// the form is open.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            Program.CreateApplicationMutex();        

            // While the wizard is open, its drive going away is noticed.
            PridetecServer.EcoSystemChanged += new EcoSystemChangedEventHandler(OnEcoSystemChanged);
        }

        /// <summary>
        /// A new delegate with the same target and method removes the earlier subscription.
        /// OnContinueToHome runs after the base handling, and the closed flag limits it to a single
        /// call.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            PridetecServer.EcoSystemChanged -= new EcoSystemChangedEventHandler(OnEcoSystemChanged);
            base.OnFormClosed(e);
            if (!closed)
            {
                closed = true;
                Program.OnContinueToHome(this, new EventArgs());
            }
        }        

        #endregion

        #region Controls Event Handling

        /// <summary>
        /// Close leads into OnFormClosed. There is no branch for the maximize button.
        /// </summary>
        private void appControlButtons1_RaiseClickEvent(object sender, AppControlButtonsEventArgs e)
        {
            if (e.Button == AppControlButtonType.Close)
            {
                this.Close();
            }
            else if (e.Button == AppControlButtonType.Minimize)
            {
                WindowState = FormWindowState.Minimized;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private AppControlButtons appControlButtons1;
        private Panel panelLayers;

        /// <summary>
        /// Disposes the designer container when called from Dispose, then defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the Activated, Deactivate and Shown handlers, sets a 700x730 client size centred
        /// on the screen, and anchors panelLayers so it resizes with the window. The Text set here
        /// is replaced in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            this.appControlButtons1 = new AppControlButtons();
            this.panelLayers = new Panel();
            this.SuspendLayout();
            // 
            // appControlButtons1
            // 
            this.appControlButtons1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.appControlButtons1.BackColor = Color.Transparent;
            this.appControlButtons1.CloseButtonEnable = true;
            this.appControlButtons1.Location = new Point(644, 7);
            this.appControlButtons1.Margin = new Padding(4);
            this.appControlButtons1.MaximizeButtonEnable = false;
            this.appControlButtons1.MinimizeButtonEnable = true;
            this.appControlButtons1.Name = "appControlButtons1";
            this.appControlButtons1.Size = new Size(49, 15);
            this.appControlButtons1.TabIndex = 0;
            this.appControlButtons1.RaiseClickEvent += new EventHandler<AppControlButtonsEventArgs>(this.appControlButtons1_RaiseClickEvent);
            // 
            // panelLayers
            // 
            this.panelLayers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelLayers.BackColor = Color.Transparent;
            this.panelLayers.Location = new Point(6, 48);
            this.panelLayers.Margin = new Padding(0);
            this.panelLayers.Name = "panelLayers";
            this.panelLayers.Padding = new Padding(4, 6, 4, 4);
            this.panelLayers.Size = new Size(688, 676);
            this.panelLayers.TabIndex = 1;
            // 
            // WizardForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImage = Resources.AppBackground;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(700, 730);
            this.Controls.Add(this.panelLayers);
            this.Controls.Add(this.appControlButtons1);
            this.DoubleBuffered = true;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4);
            this.Name = "WizardForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Welcome to Northwind Storage";
            this.Deactivate += new EventHandler(this.OnDeactivated);
            this.Shown += new EventHandler(this.OnShown);
            this.Activated += new EventHandler(this.OnActivated);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
