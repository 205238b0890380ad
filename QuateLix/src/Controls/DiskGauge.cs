using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using QuateLix.Gartelix;
using QuateLix.Utilities;
using SizeConverter = QuateLix.Utilities.SizeConverter;

namespace QuateLix.Controls
{
    /// <summary>
    /// Talks to the diskgaugecontents panel to show a drive and some contents
    /// </summary>
    public partial class DiskGauge : UserControl
    {
        protected GartelixViewController _controller;
        protected double _totalCapacity;
        protected double _freeSpace;
        protected string _sourceDevice = string.Empty;
        protected string _backupDevice = string.Empty;

        protected Bitmap _bitmap;
        protected Bitmap _background;

        protected Dictionary<string, DiskGaugeContent> _contents = new Dictionary<string,DiskGaugeContent>();

        #region Constructors
        /// <summary>
        /// ctor
        /// </summary>
        public DiskGauge()
        {
            InitializeComponent();

            // Fixed width and height keep auto-scaling from resizing the gauge; the layout is
            // built for its designer size of 120x389.
            SetStyle(ControlStyles.FixedHeight, true);
            SetStyle(ControlStyles.FixedWidth, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Opaque keeps Windows Forms from erasing the background before OnPaint. The whole
            // surface is drawn from the cached _bitmap, and OnPaintBackground is left empty for
            // the same reason.
            SetStyle(ControlStyles.Opaque, true);

            //intialize our labels
            lblTotalCapacity.Font = FontMgr.RetrieveFont("Gauge-Text-Folder");
            lblFreeSpace.Font = FontMgr.RetrieveFont("Text-Body");
            lblTotalCapacity.ForeColor = Color.FromArgb(255, 77, 77, 77);
            lblFreeSpace.ForeColor = Color.FromArgb(255, 77, 77, 77);
            lblTotalCapacity.Text = string.Empty;
            lblFreeSpace.Text = string.Empty;

            // Caps the stacked contents at the drive interior height so they cannot grow past the
            // outline.
            panelContents.MaximumHeight = panelDriveContents.Height;

            foreach (DiskGaugeContent content in _contents.Values)
            {
                content.DiskContentHeight = panelDriveContents.Height;
            }

            // set the font and pallete for unmounted text
            txtDriveMessage.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Header-Small");

            this.BackColor = Color.Transparent;
        }

        #endregion

        #region Member Functions

        public void Clear()
        {
            foreach (DiskGaugeContent content in _contents.Values)
                content.Clear();
        }

        public void ReScaleContents()
        {
            panelContents.Size = new Size(panelContents.Width, 1024);
        }

        #endregion

        #region Properties

        public GartelixViewController Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                _controller = value;
                foreach (DiskGaugeContent content in _contents.Values)
                    content.Controller = value;
            }
        }

        /// <summary>
        /// Cause the calculated contents to start watching events
        /// </summary>
        public void SetWatchEvents()
        {
            foreach (DiskGaugeContent content in _contents.Values)
                content.SetWatchEvents();
        }

        /// <summary>
        /// Cause the calculated contents to stop watching events
        /// </summary>
        public void ClearWatchPlan()
        {
            foreach (DiskGaugeContent content in _contents.Values)
                content.ClearWatchPlan();
        }

        /// <summary>
        /// Cause the calculated contents to watch the given plan
        /// </summary>
        public void SetWatchPlan(string categoryID, string planID)
        {
            foreach (DiskGaugeContent content in _contents.Values)
                content.SetWatchPlan(categoryID, planID);
        }

        public string SourceDevice
        {
            get
            {
                return _sourceDevice;
            }
            set
            {
                _sourceDevice = value;
                foreach (DiskGaugeContent content in _contents.Values)
                    content.SourceDevice = value;
            }
        }

        public string BackupDevice
        {
            get
            {
                return _backupDevice;
            }
            set
            {

                _backupDevice = value;
                foreach (DiskGaugeContent content in _contents.Values)
                    content.BackupDevice = value;
            }
        }


        /// <summary>
        /// Tell all our content groups to update their totals
        /// </summary>
        public void UpdateTotals()
        {
            foreach (DiskGaugeContent content in _contents.Values)
                content.UpdateTotals();
        }

        /// <summary>
        /// Is the drive locked
        /// </summary>
        public bool DriveLocked
        {
            get
            {
                // Shares the message label with DriveUnpartitioned, so this reads true while
                // either message is shown.
                return txtDriveMessage.Visible;
            }
            set
            {
                //make the related text visible if the drive is locked
                txtDriveMessage.Visible = value;
                informationTable.Visible = value;
                txtLineFeed.Visible = true;
				txtAdditionalInfo.Visible = true;
                txtDriveMessage.Text = LocaleMgr.LookupStringResource("HOME_LABEL_DRIVEISLOCKED");
				txtAdditionalInfo.Text = LocaleMgr.LookupStringResource("HOME_LABEL_CLICKTOUNLOCK");
                panelContents.Visible = !value;
                // The size labels are blanked only when the message is shown. Clearing the state
                // does not restore them, so TotalCapacity and FreeSpace must be set again.
                if (txtDriveMessage.Visible)
                {
                    lblTotalCapacity.Text = string.Empty;
                    lblFreeSpace.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Is the drive a raw, encrypted drive
        /// </summary>
        public bool DriveUnpartitioned
        {
            get
            {
                return txtDriveMessage.Visible;
            }
            set
            {
                //make the unpartioned label appear if needed
                txtDriveMessage.Text = LocaleMgr.LookupStringResource("HOME_LABEL_NOPARTITIONFOUND");
                // Text is set before Visible. This state also hides the second and third message
                // lines used by DriveLocked.
                txtDriveMessage.Visible = value;
                informationTable.Visible = value;
                txtLineFeed.Visible = false;
				txtAdditionalInfo.Visible = false;
                panelContents.Visible = !value;

                if (txtDriveMessage.Visible)
                {
                    lblTotalCapacity.Text = string.Empty;
                    lblFreeSpace.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// The root drive capacity in bytes
        /// </summary>
        public double TotalCapacity
        {
            get
            {
                return _totalCapacity;
            }
            set
            {
                _totalCapacity = value;
                lblTotalCapacity.Text = LocaleMgr.LookupStringResource(
                    "GENERIC_LABEL_TOTAL",
                    SizeConverter.TotalString(_totalCapacity, "#0.0"));
                // Pushes the same capacity to every content so their heights share one scale.
                foreach (DiskGaugeContent content in _contents.Values)
                    content.TotalDiskCapacity = value;
            }
        }

        /// <summary>
        /// The root drive free space in bytes
        /// </summary>
        public double FreeSpace
        {
            get
            {
                return _freeSpace;
            }
            set
            {
                _freeSpace = value;
                // A negative value blanks the label instead of formatting a size.
                if (_freeSpace < 0)
                {
                    lblFreeSpace.Text = "";
                }
                else
                {
                    lblFreeSpace.Text = LocaleMgr.LookupStringResource("GENERIC_LABEL_FREE", SizeConverter.TotalString(_freeSpace, "#0.0"));
                }
            }
        }

        public void AddSpacer()
        {
            Panel spacer = new Panel();
            spacer.Size = new Size(0, 1);
            spacer.BackColor = Color.Transparent;
            spacer.Dock = DockStyle.Bottom;
            spacer.TabStop = false;
            panelContents.Controls.Add(spacer);
            // Docked controls are laid out in reverse z-order, so sending to back puts the newest
            // item at the bottom edge and pushes earlier ones upward.
            spacer.SendToBack();
        }

        public DiskGaugeContent AddContent(string key, string text, DiskGaugeContent.DiskGaugeContentStyle style)
        {
            // A duplicate key changes nothing and returns null, so callers must check the result.
            if (!_contents.ContainsKey(key))
            {
                DiskGaugeContent content = new DiskGaugeContent();
                content.Size = new Size(panelDriveContents.Width, DiskGaugeContent.MinimumContentHeight);
                content.BackColor = Color.Transparent;
                content.Text = text;
                content.Style = style;
                content.Font = Font;
                content.TotalBytesChanged += new EventHandler(OnTotalBytesChanged);
                content.TotalBytes = 0;
                // Later contents get the gauge's current values here, because the property setters
                // only reach contents that already exist.
                content.TotalDiskCapacity = TotalCapacity;
                content.DiskContentHeight = panelDriveContents.Height;
                // Starts collapsed at zero height; the width from the Size above stays.
                content.Height = 0;
                content.Padding = new Padding(0);
                content.Margin = new Padding(0);
                content.Dock = DockStyle.Bottom;
                content.TabStop = false;
                content.CategoryID = key;
                content.DriveName = text;
                content.Controller = Controller;
                content.SourceDevice = SourceDevice;
                content.BackupDevice = BackupDevice;
				// Each content is registered with the rollover with empty text.
				toolTip.SetToolTip(content, string.Empty);
                _contents.Add(key, content);
                panelContents.Controls.Add(content);
                // Same docking rule as AddSpacer: each new content is stacked below the ones added
                // before it.
                content.SendToBack();
                return content;
            }
            return null;
        }

        public void RemoveContent(string key)
        {
            if (_contents.ContainsKey(key))
            {
                panelContents.Controls.Remove(_contents[key]);
                _contents.Remove(key);
            }
        }

        public DiskGaugeContent this[string key]
        {
            get
            {
                DiskGaugeContent content;
                // A missing key leaves content null, so the indexer returns null instead of
                // throwing.
                _contents.TryGetValue(key, out content);
                return content;
            }
        }

        public DiskGaugeContent[] Contents
        {
            get
            {
                // Returns a snapshot array; changing it does not change the gauge, and its order
                // follows the dictionary's enumeration.
                DiskGaugeContent[] values = new DiskGaugeContent[_contents.Values.Count];
                _contents.Values.CopyTo(values, 0);
                return values;
            }
        }

        #endregion

        //add a property to hold our drive partition letter 
        //so we can watch for changes in Free Space (from the OS) 
        public string Partition { get; set; }

        #region OnTotalBytesChanged

        private event EventHandler<EventArgs> _totalBytesChanged;
        /// <summary>
        /// Event raised when the total bytes changes
        /// </summary>
        public event EventHandler<EventArgs> TotalBytesChanged
        {
            // Synchronized on an instance accessor locks on this gauge for each add and remove.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _totalBytesChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _totalBytesChanged -= value; }
        }

        private void OnTotalBytesChanged(object sender, EventArgs e)
        {
            // Forwarded with this gauge as sender, not the content that changed.
            if (_totalBytesChanged != null) { _totalBytesChanged(this, e); };

            //if we have a drive partition letter, get info on our free space from the OS
            if (!string.IsNullOrEmpty(Partition))
            {
                try
                {
                    // An invalid drive name, or a drive that is not ready, throws. The empty catch
                    // then keeps the previous FreeSpace value.
                    var info = new DriveInfo(Partition);
                    // AvailableFreeSpace counts what is free for the current user, which can be
                    // less than the drive's total free space.
                    this.FreeSpace = info.AvailableFreeSpace;
                }
                catch { }
            }

        }


        #endregion

        #region Drawing
        /// <summary>
        /// Defines the white border around the animating drive panel
        /// </summary>
        private void PaintBorder(System.Drawing.Graphics g, Rectangle clientRect)
        {
            //draw to bitmap and then flush to original using alpha color matrix
            using (Bitmap cache = new Bitmap(clientRect.Width, clientRect.Height, PixelFormat.Format32bppPArgb))
            {
                //get the border graphics object
                using (Graphics gg = Graphics.FromImage(cache))
                {
                    //graphics object must be hq along with text rendering
                    gg.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    // Each ring below steps in 1px per side, six steps in all, matching the 6px
                    // padding of panelDrive. At the designer size of 114x356 the last fill is
                    // 102x344, the size of panelDriveContents.
                    gg.SmoothingMode = SmoothingMode.AntiAlias;

                    //clear the background
                    gg.Clear(Color.Transparent);

                    //use this class for changing the alpha on our cloned image
                    ColorMatrix cm = new ColorMatrix();

                    //intialize the rect - this is the starting
                    Rectangle fill = new Rectangle(0, 0, clientRect.Width, clientRect.Height);

                    //levels of gray, which we're going to inflate/decrease
                    //the gray translation will be smooth and linear

                    //level 1 fully saturated white, large area
                    using (GraphicsPath l1 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    { gg.FillPath(new SolidBrush(Color.FromArgb(178, 255, 255, 255)), l1); }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //level 2 gray canvas, not quite as large
                    using (GraphicsPath l2 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    { gg.FillPath(new SolidBrush(Color.FromArgb(255, 77, 77, 77)), l2); }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //level 3 gray canvas, not quite as large
                    using (GraphicsPath l3 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    { gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l3); }

                    //level 4
                    using (GraphicsPath l4 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    {
                        // l3 and l4 share one rectangle. Translucent black over the same gray
                        // darkens it, and alphas of 61, 31, 15 and 5 fade the shadow inward.
                        gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l4);
                        gg.FillPath(new SolidBrush(Color.FromArgb(61, 0, 0, 0)), l4);
                    }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //level 5
                    using (GraphicsPath l5 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    {
                        gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l5);
                        gg.FillPath(new SolidBrush(Color.FromArgb(31, 0, 0, 0)), l5);
                    }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //level 6
                    using (GraphicsPath l6 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    {
                        gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l6);
                        gg.FillPath(new SolidBrush(Color.FromArgb(15, 0, 0, 0)), l6);
                    }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //level 7
                    using (GraphicsPath l7 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    {
                        gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l7);
                        gg.FillPath(new SolidBrush(Color.FromArgb(5, 0, 0, 0)), l7);
                    }

                    //inflate the fill
                    fill.Inflate(-1, -1);

                    //fully opaque fill of the previous level at full saturation
                    using (GraphicsPath l8 = GraphicsUtilities.GetRoundPath(fill, 8.0f, GraphicsUtilities.RectangleCorners.All))
                    { gg.FillPath(new SolidBrush(Color.FromArgb(255, 191, 191, 191)), l8); }

                    //determine the final transparency of the drive panel
                    {
                        ImageAttributes ia = new ImageAttributes();
                        // The default ColorMatrix is the identity, so the cache is drawn with its
                        // colors and alpha unchanged.
                        ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                        //use our cloned bitmap from the background layer, copy to the dirty region
                        g.DrawImage(cache, clientRect, 0, 0, cache.Width, cache.Height, GraphicsUnit.Pixel, ia);
                    }
                } //dispose of graphics object
            } //dispose of clone object 
        }

        /// <summary>
        /// Create the baked image
        /// </summary>
        protected void CreateBackgroundImage()
        {
            //make sure we've got a valid background
            _bitmap = null;
            if (_bitmap == null)
            {
                // The border is composited over a copy of the captured parent background, so
                // _background must exist first; OnPaint builds it before calling here.
                _bitmap = new Bitmap(_background);
            }

            //render the drive background to the bitmap
            if (_bitmap != null)
            {
                using (Graphics g = Graphics.FromImage(_bitmap))
                {
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    //paint the border
                    try
                    {
                        // tableLayoutPanel1 fills the gauge from 0,0, so panelDrive's bounds are
                        // already in bitmap coordinates. A drawing failure is swallowed and leaves
                        // the bitmap without a border.
                        Rectangle rcDrive = new Rectangle(panelDrive.Location, panelDrive.Size);
                        PaintBorder(g, rcDrive);
                    }
                    catch 
                    {
                    }
                }
                
                //set the transparent region
                _bitmap.MakeTransparent();
            }
        }

        #endregion

        #region OnPaint

        protected override void OnPaint(PaintEventArgs e)
        {

            //create the contained background image
            if (_background == null)
            {
                _background = new Bitmap(Width + 20, Height + 20, PixelFormat.Format32bppPArgb);
                using (Graphics g = Graphics.FromImage(_background))
                {
                    //note
                    //i don't fully understand this, but it appears the parent background in the pixel
                    //map starts not at 0,0 but 10,10, i.e. an offset of the pixelmap tx vector to position the
                    //burned backgrounds

                    Region rgn = new Region(this.ClientRectangle);
                    Rectangle excludeRect = new
                        Rectangle(panelDriveContents.Left, panelDriveContents.Top, panelDriveContents.Width, panelDriveContents.Height);
                    // panelDriveContents is placed relative to panelDrive, and panelDrive relative
                    // to tableLayoutPanel1 at 0,0. Adding the offset gives gauge coordinates, e.g.
                    // (6,6) + (3,15) = (9,21).
                    excludeRect.Offset(panelDrive.Location);
                    rgn.Exclude(excludeRect);
                    g.Clip = rgn;
                    PaintEventArgs pe = new PaintEventArgs(g, this.ClientRectangle);
                    // The own override is empty, so the base call is used. With a transparent
                    // BackColor it paints the parent's background, clipped so the drive interior
                    // stays clear in the cache.
                    base.OnPaintBackground(pe);
                }
            }

            //re-create the transparent background when we don't have one
            if (_bitmap == null && _background != null)
                CreateBackgroundImage();

            //draw with transparent bits masked from background
            if (_bitmap != null)
            {
                Region rgn = new Region(this.ClientRectangle);
                rgn.Exclude(new Rectangle(panelDriveContents.Left, panelDriveContents.Top, panelDriveContents.Width, panelDriveContents.Height));
                
                //draw unscaled
                GDI32Utilities.DrawImageUnscalled(e.Graphics, _bitmap);
            }
        }

        /// <summary>
        /// Left empty on purpose. OnPaint covers the client area from the cached bitmap, and a base
        /// call here would paint over it and flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// Use this when the parent's background changes without any size or move event on this
        /// control.
        /// </summary>
        public void RefreshBackground()
        {
            //release both background and bitmap images will be recreated at next paint
            _background = null;
            _bitmap = null;

            //invalidate the control so it repaints
            this.Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //release both background and bitmap images will be recreated at next paint
            _background = null;
            _bitmap = null;
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);

            //release both background and bitmap images will be recreated at next paint
            _background = null;
            // The cached background holds the parent's pixels under the control, so moving makes
            // it stale.
            _bitmap = null;
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);

            //release both background and bitmap images will be recreated at next paint
            _background = null;
            _bitmap = null;
        }

        #endregion

        #region OnSizeChanged

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the cap and each content's scale height in step with the new interior height.
            panelContents.MaximumHeight = panelDriveContents.Height;
            foreach (DiskGaugeContent content in _contents.Values)
            {
                content.DiskContentHeight = panelDriveContents.Height;
            }

            //release both background and bitmap images will be recreated at next paint
            _background = null;
            _bitmap = null;
        }

        private void OnPanelDriveSizeChanged(object sender, EventArgs e)
        {
            //release both background and bitmap images will be recreated at next paint
            _background = null;
            // Wired to both SizeChanged and ClientSizeChanged, so it may run twice per resize. It
            // does not invalidate; the caches are rebuilt at the next paint.
            _bitmap = null;
        }

        /// <summary>
        /// Runs on any size change of panelDriveContents; a width-only change pushes the same
        /// height again.
        /// </summary>
        private void OnPanelDriveContentsHeightChanged(object sender, EventArgs e)
        {
            panelContents.MaximumHeight = panelDriveContents.Height;

            foreach (DiskGaugeContent content in _contents.Values)
            {
                content.DiskContentHeight = panelDriveContents.Height;
            }
        }
        #endregion
    }
}
