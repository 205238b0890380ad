using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Panels
{
    /// <summary>
    /// Root Form on DALMEVIA SmartWare Dialogs
    /// </summary>
    public partial class SmartWareDialog : Form
    {
        /// <summary>
        /// Win32 hit-test messages and results. HTCAPTION marks a caption (drag) area and HTCLIENT
        /// the client area.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int HTCAPTION = 2;
        private const int HTCLIENT = 1;
        /// <summary>
        /// Height in pixels of the drawn title strip. Client hits above this row are reported as
        /// caption hits.
        /// </summary>
        private const int TitleBarHeight = 35;

        /// <summary>
        /// Initializes the dialog
        /// </summary>
        public SmartWareDialog()
        {
            // Redraw on resize and keep a fixed width and height
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Fixed width and height stop auto-scaling from resizing the form. AutoScaleMode is
            // also None.
            SetStyle(ControlStyles.FixedWidth, true);
            SetStyle(ControlStyles.FixedHeight, true);

            // Auto-generated
            InitializeComponent();

            // Remove the background image set in the designer
            BackgroundImage = null;
        }

        /// <summary>
        /// Gets or sets the url for the help information
        /// </summary>
        public string HelpURL
        {
            // Shown as the info window's contents, and null until set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the topic for the help information
        /// </summary>
        public string HelpTopic
        {
            get;
            set;
        }

        /// <summary>
        /// Handle the Info Button Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnInfo(object sender, EventArgs e)
        {
            DisplayInfoWindow();
        }

        /// <summary>
        /// Overriable DisplayInfoWindow so a dialog can override and display the information
        /// differently, i.e. the Search Dialog.
        /// </summary>
        protected virtual void DisplayInfoWindow()
        {
            // Check to see if the Info window is already opened
            InfoWindow infoWindow = Program.InfoWindow as InfoWindow;
            // Reuse an open info window rather than opening a second one.
            if (infoWindow == null)
            {
                infoWindow = new InfoWindow(Program.MainForm);
            }
            else
            {
                infoWindow.BringToFront();
            }

            // Topic and contents are reassigned on every click, so a reused window shows this
            // dialog's help.
            infoWindow.TopicHeading = HelpTopic;
            infoWindow.TopicContents = HelpURL;
            infoWindow.Show();
        }

        /// <summary>
        /// Creates the background image drawn by the surface
        /// </summary>
        /// <param name="background">The background image surface</param>
        /// <param name="png">The image tiled into the background</param>
        protected void CreateBackgroundImage(Image background, Image png)
        {
            // Draw the background image
            GraphicsUtilities.RectangleCorners corners = GraphicsUtilities.RectangleCorners.All;
            float cornerSize = 8.0f;
            float innerCornerSize = 4.0f;

            BackgroundImage = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);

            using (Graphics g = Graphics.FromImage(background))
            {
                // Half-pixel offset with high-quality smoothing keeps the antialiased rounded
                // edges aligned.
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.Clear(Color.White);

                // Main rounded rectangle
                Rectangle outerBorder = new Rectangle(0, 0, Width, Height);
                // Layers are painted from the outside in. Each later fill is inset by 1 px,
                // leaving a 1 px ring of the previous colour.
                using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(outerBorder, cornerSize, corners))
                {
                    // Change the shape of the form - compensate for the rounded corners so that they don't appear sharp
                    Region = new Region(outerPath);

                    // Outer border
                    LinearGradientBrush border = new LinearGradientBrush(outerBorder,
                                                                    Color.FromArgb(167, 169, 172),
                                                                    Color.FromArgb(128, 130, 133),
                                                                    LinearGradientMode.Vertical);
                    // Fill the gradient into the path
                    g.FillPath(border, outerPath);
                }

                // Outer path black border
                outerBorder.Inflate(-1, -1);
                // For a 625x265 form the rectangle is now 1,1,623,263.
                using (GraphicsPath innerPath = GraphicsUtilities.GetRoundPath(outerBorder, cornerSize, corners))
                {
                    SolidBrush interiorBlackBorder = new SolidBrush(Color.FromArgb(204, 204, 204));
                    g.FillPath(interiorBlackBorder, innerPath);
                }

                // Outer path white border
                outerBorder.Inflate(-1, -1);
                // Now 2,2,621,261. The clip set here is never reset, so the title and inset panel
                // are also clipped to this path.
                using (GraphicsPath whiteBorder = GraphicsUtilities.GetRoundPath(outerBorder, cornerSize, corners))
                {
                    // Fill the interior gray
                    SolidBrush whiteOutline = new SolidBrush(Color.FromArgb(147, 149, 152));
                    g.FillPath(whiteOutline, whiteBorder);

                    // Fill the background with the animation, clipping to the whiteOutline
                    g.SetClip(whiteBorder);

                    ImageAttributes attributes = new ImageAttributes();
                    // The source image is scaled into outerBorder. The wrap mode governs sampling
                    // at the source image's edges.
                    attributes.SetWrapMode(WrapMode.Tile);

                    // Fill the background with the image - tiled
                    g.DrawImage(png, 
                                    outerBorder, 
                                    0, 0, 
                                    png.Width, png.Height, 
                                    GraphicsUnit.Pixel, 
                                    attributes);
                }

                // Draw the dialog title
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    // The title is centred in a 40 px strip starting at y 1 across the full client
                    // width, e.g. 0,1,625,40.
                    Rectangle titleBarContents = new Rectangle(0, 1, ClientRectangle.Width, 40);
                    using (Brush titleBrush = new SolidBrush(Color.White))
                    {
                        // The drawn title comes from the locale table, not from Form.Text, so it
                        // follows the interface language.
                        String title = LocaleMgr.LookupStringResource("GENERIC_LABEL_QUATELIX");
                        Font titleFont = FontMgr.RetrieveFont("Text-TitleBar");

                        g.DrawString(title, titleFont, titleBrush, titleBarContents, stringFormat);
                    }
                }

                // Inner inset border
                outerBorder.Inflate(-5, -5);
                // Pushes the panel top down to y 35, below the title strip. For 625x265,
                // 7,7,611,251 becomes 7,35,611,223.
                outerBorder.Intersect(new Rectangle(0, TitleBarHeight, Width, Height));
                using (GraphicsPath innerBorder = GraphicsUtilities.GetRoundPath(outerBorder, innerCornerSize, corners))
                {
                    // First draw the black line at the outer edge
                    using (SolidBrush innerBlackBorder = new SolidBrush(Color.FromArgb(64, 64, 64)))
                    {
                        g.FillPath(innerBlackBorder, innerBorder);
                    }

                    // White on the inside of the black
                    outerBorder.Inflate(-1, -1);
                    using (GraphicsPath innerWhiteBorder = GraphicsUtilities.GetRoundPath(outerBorder, innerCornerSize, corners))
                    {
                        using (SolidBrush innerWhiteBrush = new SolidBrush(Color.FromArgb(255, 255, 255)))
                        {
                            g.FillPath(innerWhiteBrush, innerWhiteBorder);
                        }

                        // inner gradient area
                        outerBorder.Inflate(-1, -1);
                        using (GraphicsPath innerGradientArea = GraphicsUtilities.GetRoundPath(outerBorder, innerCornerSize, corners))
                        {
                            using (LinearGradientBrush innerFill = new LinearGradientBrush(outerBorder,
                                                        Color.FromArgb(239, 239, 240),
                                                        Color.FromArgb(188, 190, 192),
                                                        LinearGradientMode.Vertical))
                            {
                                g.FillPath(innerFill, innerGradientArea);
                            }

                            // Top glow
                            Point startTop = new Point(outerBorder.Left + 2, 76);
                            Point endTop = new Point(outerBorder.Right - 2, 76);

                            // Draws one 1 px line per colour, stepping down a pixel each time.
                            // This gives rows 76 and 77 whatever the form height.
                            for (int i = 0; i < topRuleLineColors.Length; ++i)
                            {
                                Pen pen = new Pen(topRuleLineColors[i]);
                                g.DrawLine(pen, startTop, endTop);
                                startTop.Offset(0, 1);
                                endTop.Offset(0, 1);
                            }

                            // Bottom glow
                            Point startBottom = new Point(outerBorder.Left + 5, outerBorder.Bottom - 43);
                            Point endBottom = new Point(outerBorder.Right - 5, outerBorder.Bottom - 43);

                            // Anchored to the bottom, so these lines follow the height. For a
                            // 265-high form, Bottom is 256 and the lines fill rows 213 to 216.
                            for (int i = 0; i < bottomRuleLineColors.Length; ++i)
                            {
                                Pen pen = new Pen(bottomRuleLineColors[i]);
                                g.DrawLine(pen, startBottom, endBottom);
                                startBottom.Offset(0, 1);
                                endBottom.Offset(0, 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the background image drawn by the surface
        /// </summary>
        protected void CreateBackgroundImage()
        {
            // Clearing both bitmaps forces each call to rebuild them at the current Width and
            // Height.
            _bitmapActive = null;
            _bitmapInactive = null;

            if (_bitmapActive == null)
            {
                _bitmapActive = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
                Image png = QuateLix.Properties.Resources.Background_graphic_629x738;

                CreateBackgroundImage(_bitmapActive, png);
            }

            if (_bitmapInactive == null)
            {
                _bitmapInactive = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
                // The inactive bitmap uses the defocused artwork. OnPaintBackground picks between
                // the two bitmaps by Active.
                Image png = QuateLix.Properties.Resources.Background_graphic_defocused_629x738;

                CreateBackgroundImage(_bitmapInactive, png);
            }
        }

        /// <summary>
        /// Gets or sets the active status of the dialog
        /// </summary>
        protected bool Active
        {
            get { return _active; }
            // Refresh repaints at once, so the background swaps between the active and inactive
            // bitmaps immediately.
            set { _active = value; Refresh(); }
        }

        #region Overrides

        /// <summary>
        /// Catch the painting of the client area
        /// </summary>
        /// <param name="e">PainteventData arguments</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Just in case back buffer is null
            if (_bitmapActive == null || _bitmapInactive == null)
            {
                // Covers a paint that arrives before any size change has built the bitmaps.
                CreateBackgroundImage();
            }

            // Draw the background with no scaling
            GDI32Utilities.DrawImageUnscalled(e.Graphics, Active ? _bitmapActive : _bitmapInactive);
        }

        /// <summary>
        /// Eliminate the painting of the client area
        /// </summary>
        /// <param name="e">PaintEventArgs - ignored</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // We don't want the OnPaintBackground() for a panel
        }

        /// <summary>
        /// Redraw the background image
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Rebuilt before base so Resize handlers and the ResizeRedraw repaint see bitmaps
            // matching the new size.
            CreateBackgroundImage();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="message">Caught message</param>
        protected override void WndProc(ref Message message)
        {
            switch (message.Msg)
            {
                // Report client hits inside the title bar area as caption hits
                case WM_NCHITTEST:
                {
                    // The default handler classifies the point first. Only an HTCLIENT answer is
                    // rewritten.
                    base.WndProc(ref message);

                    // Only interested in hits reported as client
                    if ((int)message.Result != HTCLIENT)
                    {
                        return;
                    }

                    Int64 lParam = message.LParam.ToInt64();
                    // LParam holds screen coordinates as signed 16-bit halves. The short cast
                    // keeps negative positions, e.g. 0x0050FFF6 gives x -10 and y 80.
                    int nXPos = (short)(lParam & 0xFFFF);
                    int nYPos = (short)((lParam >> 16) & 0xFFFF);
                    Point loc = this.PointToClient(new Point(nXPos, nYPos));

                    // DialogBox title bar area is 35 px
                    if (loc.Y >= TitleBarHeight)
                    {
                        return;
                    }

                    // Client hits in the title strip become caption hits, so the window can be
                    // dragged from there. Client hits lower down keep HTCLIENT.
                    message.Result = (IntPtr)HTCAPTION;
                    return;
                }

                // Swallow double-clicks on the non-client area
                case WM_NCLBUTTONDBLCLK:
                    // Not passed to base, so a non-client double-click never maximizes or restores
                    // the window.
                    break;

                default:
                    base.WndProc(ref message);
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The <see cref="AppControlButtons"/> close button was clicked - close the dialog.
        /// </summary>
        /// <param name="sender"><see cref="CaptionButtons"/></param>
        /// <param name="e"><see cref="AppControlButtonsEventArgs"/></param>
        private void OnRaiseClickEvent(object sender, AppControlButtonsEventArgs e)
        {
            if (e.Button == AppControlButtonType.Close)
            {
                // The close button acts like the cancel button, LeftButton with result No, and
                // runs its Click handlers. Without one the result is Cancel.
                if (CancelButton != null)
                {
                    CancelButton.PerformClick();
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Handler for the Activiated event
        /// </summary>
        /// <param name="sender">SmartWareDialog</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnActivated(object sender, EventArgs e)
        {
            // The Active setter repaints the whole form with the focused background.
            Active = true;
        }

        /// <summary>
        /// Handler for the Deactivate event
        /// </summary>
        /// <param name="sender">SmartWareDialog</param>
        /// <param name="e"><see cref="EventArgs"/></param>
        private void OnDeactivated(object sender, EventArgs e)
        {
            Active = false;
        }

        #endregion
    }
}
