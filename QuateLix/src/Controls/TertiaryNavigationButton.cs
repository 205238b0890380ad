/*
 * A RadioButton that paints itself from three cached bitmaps instead of standard radio visuals: a
 * pressed look when checked, and a normal or rollover look when unchecked. CreateBiptmaps rebuilds
 * all three when the text or size changes, and OnPaint builds them if any is missing. It renders
 * them with DrawChecked and DrawNormal, which layer paths whose shape BorderStyle picks through
 * Corners, Layer1Rectangle and Layer2Rectangle. The mouse overrides switch _buttonState between
 * Normal and Pushed and invalidate. OnPaint chooses a bitmap from Checked and _buttonState, and
 * halves its alpha when the button is disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
    [Designer(typeof(TertiaryNavigationButtonDesigner))]
    public class TertiaryNavigationButton : RadioButton
    {
        /// <summary>
        /// Selects which sides are rounded; Corners and both layer-rectangle methods switch on it.
        /// </summary>
        public enum ButtonBorderStyle : int
		{
			Fixed = 0,
			Rounded = 1,
			RoundedLeft = 2,
			RoundedRight = 3,
		}

        #region Protected Fields

        /// <summary>
        /// Hover/press state, written only by the mouse overrides; for an unchecked button Normal
        /// paints the normal bitmap and any other value paints the rollover bitmap.
        /// </summary>
        protected ButtonState       _buttonState;

        protected ButtonBorderStyle _borderStyle = ButtonBorderStyle.Rounded; 
        /// <summary>
        /// Corner radius passed to every GetRoundPath call in DrawChecked and DrawNormal.
        /// </summary>
        protected float             _radius = 3.0f;

        /// <summary>
        /// Cached renderings owned by this control; CreateBiptmaps disposes and replaces all three
        /// together, and OnPaint rebuilds them if any is null.
        /// </summary>
        protected Bitmap            _checked;
        protected Bitmap            _unchecked;
        protected Bitmap            _hot;

        #endregion

        #region Public Constructors

        #region Designer Generated Code

        private IContainer components = null;

        /// <summary>
        /// Releases the designer container only when disposing is true, then lets the base class
        /// clean up.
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
        /// Sets white text and the shared "Button-Standard" font; ResumeLayout(false) resumes
        /// without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TertiaryNavigationButton
            // 
            this.ForeColor = Color.White;
            this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Button-Standard");
            this.UseVisualStyleBackColor = false;
            this.ResumeLayout(false);

        }

        #endregion


        /// <summary>
        /// Fixed width and height keep the size unchanged when the control is auto-scaled; turning
        /// Opaque off lets the background be painted, so the transparent corners of the cached
        /// bitmaps show what lies behind.
        /// </summary>
        public TertiaryNavigationButton()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.FixedHeight, true);
            this.SetStyle(ControlStyles.FixedWidth, true);
            this.SetStyle(ControlStyles.Opaque, false);

            BackColor = Color.Transparent;
        }

        #endregion

        #region Public Properties

        [RefreshProperties(RefreshProperties.Repaint)]
        public Image Normal
        {
            get;
            set;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        public Image Rollover
        {
            get;
            set;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        public Image Pressed
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-property, so a new button starts at Fixed (value 0); the cached bitmaps pick up a
        /// new style only on the next text or size change, or when one is null.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        public ButtonBorderStyle BorderStyle
        {
            get;
            set;
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Only with AutoSize on, the text is measured using proposedSize.Width as the wrapping
        /// width. The measured width is rounded up, padded by 30 and floored at MinimumSize.Width,
        /// and the height is always 25. Example: 61.2 gives 62 + 30 = 92, and with
        /// MinimumSize.Width 100 the result is 100 x 25.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(Size proposedSize)
        {
            if (this.AutoSize)
            {
                int width = proposedSize.Width;
                // Reading Handle creates the window handle if it doesn't exist yet, so measuring
                // forces handle creation.
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    format.FormatFlags = StringFormatFlags.LineLimit;
                    format.Trimming = StringTrimming.None;
                    g.PageUnit = GraphicsUnit.Pixel;

                    SizeF box = g.MeasureString(this.Text, this.Font, width, format);

                    int tempWidth = Convert.ToInt32(Math.Ceiling(box.Width)) + 30;
                    width = tempWidth;
                }
                return new Size(Math.Max(width, this.MinimumSize.Width), 25);
            }

            return base.GetPreferredSize(proposedSize);
        }

        /// <summary>
        /// Bounds are taken in parent coordinates from Location and Size. The event point is mapped
        /// from client to screen to parent so that both use the same space, which keeps tracking
        /// right while a pressed pointer is dragged outside. Example: a button at (10,20) sized 100
        /// x 25 with the pointer at client (5,5) maps to (15,25), which is inside, so the state
        /// becomes Pushed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point point = this.Location;
            Rectangle rect = new Rectangle(point.X, this.Location.Y, this.Size.Width, this.Size.Height);
            Point mousepoint = this.Parent.PointToClient(this.PointToScreen(new Point(e.X, e.Y)));

            if (rect.Contains(mousepoint))
            {
                _buttonState = ButtonState.Pushed;
            }
            else
            {
                _buttonState = ButtonState.Normal;
            }
            // Repaints on every move, even when the state did not change.
            this.Invalidate();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Entering marks the button Pushed, so an unchecked button shows the rollover bitmap.
        /// </summary>
        protected override void OnMouseEnter(EventArgs eventargs)
        {
            _buttonState = ButtonState.Pushed;
            base.OnMouseEnter(eventargs);
            this.Invalidate();
        }
        /// <summary>
        /// Leaving restores Normal, so an unchecked button shows the normal bitmap again.
        /// </summary>
        protected override void OnMouseLeave(EventArgs eventargs)
        {
            _buttonState = ButtonState.Normal;
            base.OnMouseLeave(eventargs);
            this.Invalidate();
        }

        /// <summary>
        /// Pressing also sets Pushed, which paints the same rollover bitmap as hovering.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            _buttonState = ButtonState.Pushed;
            this.Invalidate();
            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// Releasing sets Normal even if the pointer is still over the button, so an unchecked
        /// button shows the normal bitmap until the next mouse move. The checked look after a click
        /// comes from Checked, which the RadioButton base class sets.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _buttonState = ButtonState.Normal;
            this.Invalidate();
            base.OnMouseUp(mevent);
        }

        #endregion Base Class Overrides

        #region Borders and Corners

            /// <summary>
            /// Fixed, and any value outside the enum, yields None, which draws square corners.
            /// </summary>
            protected GraphicsUtilities.RectangleCorners Corners
            {
                get
                {
                    GraphicsUtilities.RectangleCorners corners = GraphicsUtilities.RectangleCorners.None;

                    switch (BorderStyle)
                    {
                        case ButtonBorderStyle.Rounded:
                            corners = GraphicsUtilities.RectangleCorners.All;
                            break;

                        case ButtonBorderStyle.RoundedLeft:
                            corners = GraphicsUtilities.RectangleCorners.TopLeft | GraphicsUtilities.RectangleCorners.BottomLeft;
                            break;

                        case ButtonBorderStyle.RoundedRight:
                            corners = GraphicsUtilities.RectangleCorners.TopRight | GraphicsUtilities.RectangleCorners.BottomRight;
                            break;

                        default:
                            break;
                    }
                    return corners;
                }
            }

            /// <summary>
            /// Rectangle for the dark second layer, drawn over the light full-size fill. It is
            /// inset 1 pixel at top and bottom, and 1 pixel on the left for Rounded and RoundedLeft
            /// or on the right for RoundedRight, leaving a thin light edge there. Example: a 100 x
            /// 25 Rounded button gives (1,1,99,23).
            /// </summary>
            protected Rectangle Layer1Rectangle()
            {
                Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);

                switch (BorderStyle)
                {
                    case ButtonBorderStyle.Rounded:
                        rectangle = new Rectangle(1, 1, this.Width - 1, this.Height - 2);
                        break;

                    case ButtonBorderStyle.Fixed:
                        rectangle = new Rectangle(0, 1, this.Width, this.Height - 2);
                        break;

                    case ButtonBorderStyle.RoundedLeft:
                        rectangle = new Rectangle(1, 1, this.Width - 1, this.Height - 2);
                        break;

                    case ButtonBorderStyle.RoundedRight:
                        rectangle = new Rectangle(0, 1, this.Width - 1, this.Height - 2);
                        break;
                }
                return rectangle;
            }

            /// <summary>
            /// Rectangle for the gradient face, inset 2 at the top and 3 short of the bottom, so
            /// the dark layer shows around it. Example: 100 x 25 Rounded gives (2,2,98,20), and
            /// each draw method then adjusts it further.
            /// </summary>
            protected Rectangle Layer2Rectangle()
            {
                Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
                switch (BorderStyle)
                {
                    case ButtonBorderStyle.Rounded:
                        rectangle = new Rectangle(2, 2, this.Width - 2, this.Height - 5);
                        break;

                    case ButtonBorderStyle.Fixed:
                        rectangle = new Rectangle(0, 2, this.Width, this.Height - 5);
                        break;

                    case ButtonBorderStyle.RoundedLeft:
                        rectangle = new Rectangle(2, 2, this.Width - 2, this.Height - 5);
                        break;

                    case ButtonBorderStyle.RoundedRight:
                        rectangle = new Rectangle(0, 2, this.Width - 1, this.Height - 5);
                        break;
                }
                return rectangle;
            }

        #endregion

        #region Support Methods

        /// <summary>
        /// Selects a GDI copy of the font into the Graphics' device context, reads its TEXTMETRIC
        /// and puts the previous font back. The finally block deletes that GDI font and releases
        /// the device context, which must happen before the Graphics is drawn on again. Callers use
        /// only tmHeight.
        /// </summary>
        protected User32.TEXTMETRIC GetTextMetrics(Graphics graphics, Font font)
        {
          IntPtr h = graphics.GetHdc();
          User32.TEXTMETRIC text = new User32.TEXTMETRIC();
          IntPtr hFont = font.ToHfont();
          
          try
          {
            IntPtr old = User32.SelectObject(h, hFont);
            User32.GetTextMetrics(h, ref text);
            User32.SelectObject(h, old);
          }
          finally
          {
            User32.DeleteObject(hFont);
            graphics.ReleaseHdc(h);
          }

          return text;
        }

        /// <summary>
        /// Pressed look: the light full-size fill, the dark Layer1, then a gradient face from
        /// Layer2 moved down 1 pixel and narrowed by 1, unlike DrawNormal's face, which starts at
        /// Layer2's top.
        /// </summary>
        protected void DrawChecked(Bitmap image, ControlColors drawColors)
        {
            Graphics g = Graphics.FromImage(image);
            g.Clear(Color.Transparent);
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rectangle =  new Rectangle(0, 0, this.Width, this.Height);
            using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(rectangle, _radius, 0, this.Corners))
            {
                g.FillPath(new SolidBrush(Color.FromArgb(240, 240, 240)), outerPath);
            }
            
            rectangle = this.Layer1Rectangle();
            using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(rectangle, _radius, 0, this.Corners))
            {
                g.FillPath(new SolidBrush(Color.FromArgb(77, 77, 77)), outerPath);
            }

            rectangle = this.Layer2Rectangle();
            {
                Rectangle layer = new Rectangle(rectangle.Left, rectangle.Top + 1, rectangle.Width - 1,  rectangle.Height);
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(layer, _radius, 0, this.Corners))
                {
                  ControlColors.PaintGradient(g, drawColors, path, layer);
                }

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

                // Centres the text box vertically on the font's pixel height. Example: Height 25
                // and tmHeight 15 put its top at 12.5 - 7.5 = 5.
                User32.TEXTMETRIC metrics = GetTextMetrics(g, Font);

                RectangleF textRec = new RectangleF(0, this.Height/2f - metrics.tmHeight/2f,
                                                    this.Width, rectangle.Height);
                // The effect colour is drawn 1 pixel above the main text (y 4 in the example), the
                // reverse of DrawNormal, which puts it 1 pixel below.
                textRec.Offset(0, -1);

                using (Brush textEffectBrush = new SolidBrush(drawColors.TextEffect))
                {
                    g.DrawString(this.Text, this.Font, textEffectBrush, textRec, stringFormat);
                }
                textRec.Offset(0, 1);

                using (Brush textBrush = new SolidBrush(drawColors.Text))
                {
                    g.DrawString(this.Text, this.Font, textBrush, textRec, stringFormat);
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Normal and rollover look: the same light and dark layers, then two gradient passes. The
        /// first covers the face extended 2 pixels lower with a translucent white highlight brush;
        /// the second covers the face shrunk by 1 pixel per side, without that brush.
        /// </summary>
        protected void DrawNormal(Bitmap image, ControlColors drawColors)
        {
            Graphics g = Graphics.FromImage(image);
            g.Clear(Color.Transparent);
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
            using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(rectangle, _radius, 0, this.Corners))
            {
                g.FillPath(new SolidBrush(Color.FromArgb(240, 240, 240)), outerPath);
            }

            rectangle = this.Layer1Rectangle();
            using (GraphicsPath outerPath = GraphicsUtilities.GetRoundPath(rectangle, _radius, 0, this.Corners))
            {
                g.FillPath(new SolidBrush(Color.FromArgb(77, 77, 77)), outerPath);
            }

            rectangle = this.Layer2Rectangle();
            {
                Rectangle layer1 = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width - 1, rectangle.Height + 2);
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(layer1, _radius, 0, this.Corners))
                using (Region region = new Region(path))
                {
                    SolidBrush hi = new SolidBrush(Color.FromArgb(59, 255, 255, 255));
                    ControlColors.PaintGradients(g, drawColors, region, layer1, hi);
                }

                // Inflate(-1,-1) moves each edge inward by 1, so (2,2,98,20) becomes (3,3,96,18),
                // and the next line narrows it to width 95.
                rectangle.Inflate(-1, -1);

                Rectangle layer2 = new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width - 1, rectangle.Height);
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(layer2, _radius, 0, this.Corners))
                using (Region region = new Region(path))
                {
                    ControlColors.PaintGradients(g, drawColors, region, layer2, null);
                }

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

                User32.TEXTMETRIC metrics = GetTextMetrics(g, Font);

                RectangleF textRec = new RectangleF(0, this.Height/2f - metrics.tmHeight/2f,
                                                    this.Width, rectangle.Height);
                // The effect text goes 1 pixel below (y 6 when the top is 5), then the main text
                // is drawn over it back at the centred position.
                textRec.Offset(0, 1);
                using (Brush textEffectBrush = new SolidBrush(drawColors.TextEffect))
                {
                    g.DrawString(this.Text, this.Font, textEffectBrush, textRec, stringFormat);
                }
                textRec.Offset(0, -1);
                using (Brush textBrush = new SolidBrush(drawColors.Text))
                {
                    g.DrawString(this.Text, this.Font, textBrush, textRec, stringFormat);
                }

            }
            g.Dispose();
        }

        /// <summary>
        /// Rebuilds all three cached images at the current size, so the control must have a
        /// non-zero width and height here, since Bitmap rejects a zero dimension. The hot image
        /// also uses DrawNormal, with rollover colours, so it differs from the normal image only in
        /// colour.
        /// </summary>
        protected void CreateBiptmaps()
        {
            if (_checked != null) _checked.Dispose();
            if (_unchecked != null) _unchecked.Dispose();
            if (_hot != null) _hot.Dispose();
            _checked = null;
            _unchecked = null;
            _hot = null;
            _checked = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
            _unchecked = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
            _hot = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);

            this.DrawChecked(_checked, ControlColors.TertiaryPressed);
            this.DrawNormal(_unchecked, ControlColors.TertiaryNormal);
            this.DrawNormal(_hot, ControlColors.TertiaryRollover);
        }

        #endregion

        #region Programming Model Overrides

        /// <summary>
        /// The text is baked into the cached bitmaps, so a text change needs a rebuild before
        /// repainting.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.CreateBiptmaps();
            this.Invalidate();
        }

        /// <summary>
        /// The bitmaps match the control's size, so a resize rebuilds them.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            CreateBiptmaps();
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Covers the first paint, before any text or size change has built the bitmaps.
            if (_checked == null || _unchecked == null || _hot == null)
            {
                CreateBiptmaps();
            }

            // Starts as the identity matrix; when disabled, entry [3,3] = 0.5 halves each pixel's
            // alpha, so alpha 200 draws as 100.
            ColorMatrix cm = new ColorMatrix();
            if (!Enabled)
            {
                cm[3, 3] = 0.5F;
            }

            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(cm,
                                ColorMatrixFlag.Default,
                                ColorAdjustType.Bitmap);

            // Checked takes priority over the hover state, so a checked button always shows the
            // pressed bitmap.
            if (Checked)
            {
                e.Graphics.DrawImage(_checked, 
                                     this.ClientRectangle,
                                     0, 0,
                                     Width,
                                     Height,
                                     GraphicsUnit.Pixel,
                                     attr);
            }
            else
            {
                // Pushed, set by hovering or pressing, falls to the default branch and paints the
                // rollover image.
                switch (_buttonState)
                {
                    case ButtonState.Normal:
                        e.Graphics.DrawImage(_unchecked, 
                                             this.ClientRectangle,
                                             0, 0,
                                             Width,
                                             Height,
                                             GraphicsUnit.Pixel,
                                             attr);
                        break;

                    default:
                        e.Graphics.DrawImage(_hot,
                                             this.ClientRectangle,
                                             0, 0,
                                             Width,
                                             Height,
                                             GraphicsUnit.Pixel,
                                             attr);
                        break;
                }
            }
        }

        #endregion Programming Model Overrides
    }
}
