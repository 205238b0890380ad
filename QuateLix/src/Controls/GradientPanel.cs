/*
 * Paints a panel background once into a cached bitmap and copies that bitmap to the screen on each
 * background paint. The background is a vertical gradient with three dividers: a six-line band
 * near the top that moves up with the work-area scroll offset, an optional two-line divider placed
 * below that band, and a four-line band fixed near the bottom. The bitmap is rebuilt on size
 * changes and in ScrollWorkArea, and the gradient brush is re-created after each size change so it
 * spans the new client area. OnPaint draws nothing, so only the background bitmap and child
 * controls appear.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using QuateLix.Utilities;
using QuateLix.Pridetec;

namespace QuateLix.Controls {
    public class GradientPanel : UserControl {
        /// <summary>
        /// Built lazily by GradientBrush; OnSizeChanged disposes it and sets it to null, so the
        /// next use builds a brush for the new size.
        /// </summary>
        private Brush gradientBrush;
        protected bool _showBottomDivider;
        protected bool _showTopdivider;
        protected bool _showEcoSystemDivider;
        /// <summary>
        /// Vertical scroll offset set by ScrollWorkArea and subtracted from the top divider's
        /// starting row.
        /// </summary>
        protected int _yScroll;

        private Color _borderColor                  = Color.White;
        private Color _gradientStartColor           = Color.FromArgb(0xff, 0xef, 0xef, 0xf0);
        private Color _gradientEndColor             = Color.FromArgb(0xff, 0xbc, 0xbe, 0xc0);
        /// <summary>
        /// Drawn top to bottom one pixel apart, so the six colours form a six-pixel band.
        /// </summary>
        private Color[] _topDividerColors           = new Color[] { Color.FromArgb(0xe9, 0xe9, 0xea),
                                                                    Color.FromArgb(0xe0, 0xe0, 0xe1),
                                                                    Color.FromArgb(0xd7, 0xd7, 0xd7),
                                                                    Color.FromArgb(0xcf, 0xcf, 0xd0),
                                                                    Color.FromArgb(0xbf, 0xbf, 0xbf),
                                                                    Color.FromArgb(0xff, 0xff, 0xff) };
        /// <summary>
        /// Drawn top to bottom from 47 pixels above the client bottom, giving four one-pixel lines
        /// that end 44 pixels above it.
        /// </summary>
        private Color[] _bottomDividerColors        = new Color[] { Color.FromArgb(0xa6, 0xa8, 0xab),
                                                                    Color.FromArgb(0xbb, 0xbd, 0xbf),
                                                                    Color.FromArgb(0xd0, 0xd1, 0xd3),
                                                                    Color.FromArgb(0xe5, 0xe5, 0xe7) };

        /// <summary>
        /// Distance from the row just below the top band to the gray line of the middle divider.
        /// With no scroll and the default 105, the gray line lands at Top+145 and the white line at
        /// Top+146.
        /// </summary>
        protected int _ecoSystemDivierYOffset = 105;
        /// <summary>
        /// Sized to the control's full Width and Height. It is replaced, and the old one disposed,
        /// each time CreateBackgroundImage() runs with a non-zero size.
        /// </summary>
        protected Bitmap _bitmap;

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // GradientPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "GradientPanel";
            this.ResumeLayout(false);
        }

        public GradientPanel() {
            InitializeComponent();

            // Clearing Opaque keeps background painting on, and that is where the bitmap is drawn.
            // ResizeRedraw makes any resize repaint the whole control.
            this.SetStyle( ControlStyles.Opaque, false );
            this.ResizeRedraw = true;
            _showBottomDivider = true;
            _showTopdivider = true;
            _showEcoSystemDivider = true;
        }

        // Gets/sets the position for the Eco System Divider
        public virtual int EcoSystemDividerYOffset {
            get { return _ecoSystemDivierYOffset; }
            set { _ecoSystemDivierYOffset = value; Invalidate(); }
        }

        // Gets/sets whether the top divider is to be drawn
        public virtual bool ShowTopDivider {
            get { return _showTopdivider; }
            set { _showTopdivider = value; Invalidate(); }
        }

        // Gets/sets whether the eco system divider (a gray and a white line) is to be drawn
        public virtual bool ShowEcoSystemDivider {
            get { return _showEcoSystemDivider; }
            set { _showEcoSystemDivider = value; Invalidate(); }
        }

        // Gets/sets whether the bottom divider is to be drawn
        public virtual bool ShowBottomDivider {
            get { return _showBottomDivider; }
            set { _showBottomDivider = value; Invalidate(); }
        }

        /// <summary>
        /// Reuses the window in Program.InfoWindow when it is an InfoWindow and brings it to the
        /// front. Otherwise it builds a new one with Program.MainForm. In both cases the heading
        /// and contents are set before Show.
        /// </summary>
        protected virtual void DisplayInfoWindow(Form parentForm, string topicHeading, string topicContents) {
            QuateLix.Panels.InfoWindow form = Program.InfoWindow as QuateLix.Panels.InfoWindow;
            if (form == null) {
                form = new QuateLix.Panels.InfoWindow(Program.MainForm);
            }
            else {
                form.BringToFront();
            }

            form.TopicHeading = topicHeading;
            form.TopicContents = topicContents;
            form.Show();
        }

        // support for power broadcasts (i.e. Standby/Hibernate)
        public virtual void HandlePowerBroadcast(int broadcastType) {
            // The base implementation does nothing, and so do the two hooks below; a subclass that
            // needs these notifications overrides them.
            return;
        }

        // support for device changed messages
        public virtual void InformDeviceChanged() {
            return;
        }

        // support for drive name changed messages
        public virtual void DriveVolumeNameChanged(char driveLetter, string volumeName) {
            return;
        }


        // Gradient Brush for the entire window
        private Brush GradientBrush {
            get {
                if (gradientBrush == null) {
                    // The brush is built from the ClientRectangle at first use after a size change,
                    // and the same instance is returned until the next size change.
                    gradientBrush = new LinearGradientBrush(ClientRectangle, _gradientStartColor, _gradientEndColor, LinearGradientMode.Vertical);
                }
                return gradientBrush;
            }
        }

        // tell the panel the amount that the work area has scrolled
        // so that we can draw the background for below it.
        public void ScrollWorkArea(int y) {
            _yScroll = y;
            // The bitmap must be rebuilt before Invalidate, because background painting only
            // copies the cached bitmap and would otherwise show the old divider position.
            CreateBackgroundImage();
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // The old brush's gradient spans the previous client rectangle. It is dropped here and
            // re-created at the new size when CreateBackgroundImage reads GradientBrush.
            if (gradientBrush != null) {
                gradientBrush.Dispose();
                gradientBrush = null;
            }
            CreateBackgroundImage();
        }

        /// <summary>
        /// Draws the whole background into the caller's image in client coordinates; pixels the
        /// gradient fill does not cover stay transparent after the Clear.
        /// </summary>
        protected void CreateBackgroundImage(Image background) {
            using (Graphics g = Graphics.FromImage(background)) {
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.SmoothingMode = SmoothingMode.HighQuality;

                g.Clear(Color.Transparent);

                g.FillRectangle(GradientBrush, ClientRectangle);

                Point p1, p2;
                Pen p;
                int i;

                if (_showTopdivider) {
                    // The band starts 34 pixels below the client top, is inset 2 pixels on each
                    // side, and is shifted up by the scroll offset.
                    p1 = new Point(ClientRectangle.Left + 2, ClientRectangle.Top + 34 - _yScroll);
                    p2 = new Point(ClientRectangle.Right - 2, ClientRectangle.Top + 34 - _yScroll);

                    for (i = 0; i < _topDividerColors.Length; ++i) {
                        // Rows scrolled above Top+34 are skipped, so the band shrinks from its top
                        // edge. With _yScroll 3 the band starts at Top+31, the first three colours
                        // are skipped, and the last three draw at Top+34 to Top+36.
                        if (p1.Y >= ClientRectangle.Top + 34) {
                            p = new Pen(_topDividerColors[i]);
                            g.DrawLine(p, p1, p2);
                        }

                        p1.Offset(0, 1);
                        p2.Offset(0, 1);
                    }

                    if (_showEcoSystemDivider) {
                        // After the loop the points sit one pixel below the band. The middle
                        // divider moves down by the offset and in by 5 more pixels per side, so it
                        // runs from Left+7 to Right-7. It is drawn only when the top divider is
                        // shown, and each of its lines uses the same Top+34 cut-off.
                        p1.Offset(5, _ecoSystemDivierYOffset);
                        p2.Offset(-5, _ecoSystemDivierYOffset);
                        if (p1.Y >= ClientRectangle.Top + 34) {
                            p = new Pen(Color.FromArgb(0xbf, 0xbf, 0xbf));
                            g.DrawLine(p, p1, p2);
                        }
                        p1.Offset(0, 1);
                        p2.Offset(0, 1);
                        if (p1.Y >= ClientRectangle.Top + 34) {
                            p = new Pen(Color.FromArgb(0xff, 0xff, 0xff));
                            g.DrawLine(p, p1, p2);
                        }
                    }
                }

                if (_showBottomDivider) {
                    // This band ignores _yScroll, so it stays fixed when the work area scrolls.
                    p1 = new Point(ClientRectangle.Left + 7, ClientRectangle.Bottom - 47);
                    p2 = new Point(ClientRectangle.Right - 7, ClientRectangle.Bottom - 47);

                    for (i = 0; i < _bottomDividerColors.Length; ++i) {
                        p = new Pen(_bottomDividerColors[i]);
                        g.DrawLine(p, p1, p2);
                        p1.Offset(0, 1);
                        p2.Offset(0, 1);
                    }
                }
            }
        }

        protected virtual void CreateBackgroundImage() {
            // With zero width or height no bitmap is made and any existing one is kept.
            if (Width > 0 && Height > 0) {
                if (_bitmap != null) {
                    _bitmap.Dispose();
                }
                _bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
                CreateBackgroundImage(_bitmap);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            // by doing this, don't call the base class OnPaint
            // so all children will display
            return;
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // by doing this, don't call the base class OnPaintBackground
            // so all children will display

            // create the bitmap, if it has not been created
            if (_bitmap == null) {
                // Lazy creation covers a paint that arrives before any size change has built the
                // bitmap.
                CreateBackgroundImage();
            }
            GDI32Utilities.DrawImageUnscalled(e.Graphics, _bitmap);
        }

        protected override void OnScroll(ScrollEventArgs se) {
            Invalidate();
        }
    }
}
