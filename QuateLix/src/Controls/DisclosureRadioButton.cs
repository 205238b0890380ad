/*
 * Draws a radio button as a disclosure triangle beside its text, and sizes itself to fit when
 * AutoSize is on. The triangle points right when unchecked and down when checked. OnPaint draws
 * the triangle into an off-screen bitmap and copies that bitmap onto the control, at half opacity
 * when disabled. It then draws the text directly on the control. Both OnPaint and GetPreferredSize
 * use the larger of the two triangle images, so the layout does not shift when Checked changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using QuateLix.Utilities;
using QuateLix.Properties;

namespace QuateLix.Controls
{
    [Designer(typeof(DisclosureRadioButtonDesigner))]
    public partial class DisclosureRadioButton : RadioButton
    {
        /// <summary>
        /// The parent's background shows through the control, and the control cannot take focus by
        /// selection. Colour and font come from the application's shared colour and font managers,
        /// not from designer settings.
        /// </summary>
        public DisclosureRadioButton()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.Opaque, false);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            this.ForeColor = Colors.TextColor;
            _font = FontMgr.RetrieveFont("Text-Checkbox");
        }

        protected Font _font;
        /// <summary>
        /// Hides the inherited Font. Reads return _font and assignments are discarded, so the text
        /// font cannot be changed after construction.
        /// </summary>
        public new Font Font
        {
            get { return this._font; }
            set { }
        }

        /// <summary>
        /// Each mask ORs the three ContentAlignment flags of one row or column, so a single AND
        /// tells whether an alignment lies in it. Top and left need no mask because they are the
        /// defaults.
        /// </summary>
        static ContentAlignment anyBottom { get { return ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight; } }
        static ContentAlignment anyMiddle { get { return ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight; } }
        static ContentAlignment anyRight { get { return ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight; } }
        static ContentAlignment anyCenter { get { return ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The client-sized premultiplied-ARGB bitmap starts transparent, so only the triangle
            // and any focus rectangle reach the control, and they can be faded together below.
            using (Bitmap buffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            using (Graphics g = Graphics.FromImage(buffer))
            {
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                g.Clear(Color.Transparent);
                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Near;
                strFormat.FormatFlags = StringFormatFlags.LineLimit;
                strFormat.Trimming = StringTrimming.EllipsisWord;
                // Text defaults to top-left. Bottom or middle then sets the vertical alignment,
                // and right or centre sets the horizontal one. Example: MiddleRight gives
                // LineAlignment Center and Alignment Far.
                if ((TextAlign & anyBottom) != 0)
                {
                    strFormat.LineAlignment = StringAlignment.Far;
                }
                if ((TextAlign & anyMiddle) != 0)
                {
                    strFormat.LineAlignment = StringAlignment.Center;
                }
                if ((TextAlign & anyRight) != 0)
                {
                    strFormat.Alignment = StringAlignment.Far;
                }
                if ((TextAlign & anyCenter) != 0)
                {
                    strFormat.Alignment = StringAlignment.Center;
                }

                // Text starts past the wider triangle plus an 8 px gap, so a 10 px triangle puts
                // the text at x = 18. A centred or right-aligned triangle resets this to 0, and
                // the text then uses the full width.
                int xoffset = Math.Max(Resources.disclosure_triangle_right.Width, Resources.disclosure_triangle_down.Width) + 8;
                int yoffset = 0;

                // Example for MiddleCenter on a 100×40 control with a 10×10 triangle: X = (int)(50
                // - 5) = 45 and Y = (int)(20 - 5) = 15.
                Point checkPos = new Point(0, 0);
                if ((CheckAlign & anyBottom) != 0)
                {
                    checkPos.Y = this.Height - Math.Max(Resources.disclosure_triangle_right.Height, Resources.disclosure_triangle_down.Height);
                }
                if ((CheckAlign & anyCenter) != 0)
                {
                    checkPos.X = (int)(this.Width / 2.0 - Math.Max(Resources.disclosure_triangle_right.Width, Resources.disclosure_triangle_down.Width) / 2.0);
                    xoffset = 0;
                }
                if ((CheckAlign & anyMiddle) != 0)
                {
                    checkPos.Y = (int)(this.Height / 2.0 - Math.Max(Resources.disclosure_triangle_right.Height, Resources.disclosure_triangle_down.Height) / 2.0);
                }
                if ((CheckAlign & anyRight) != 0)
                {
                    checkPos.X = this.Width - Math.Max(Resources.disclosure_triangle_right.Width, Resources.disclosure_triangle_down.Width);
                    xoffset = 0;
                }
                g.DrawImage(Checked ? Resources.disclosure_triangle_down : Resources.disclosure_triangle_right, checkPos);

                Rectangle textRectangle = new Rectangle(new Point(xoffset, yoffset), new Size(this.Width - xoffset, this.Height));

                // Draw the focus rectangle.
                if (Focused)
                {
                    ControlPaint.DrawFocusRectangle(g, this.ClientRectangle, Color.White, Color.Black);
                }

                // A new ColorMatrix is the identity. Setting its alpha-to-alpha entry to 0.5
                // halves the opacity of every buffer pixel while the control is disabled.
                ColorMatrix colorMatrix = new ColorMatrix();
                if (!Enabled)
                {
                    colorMatrix[3, 3] = 0.5f;
                }
                ImageAttributes imageAtt = new ImageAttributes();
                imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                e.Graphics.DrawImage(buffer, this.ClientRectangle, 0, 0, this.Width, this.Height, GraphicsUnit.Pixel, imageAtt);

                // The text is drawn after the buffer and not through the matrix, so it is never
                // faded. A disabled control uses a fixed gray brush instead.
                if (Enabled)
                {
                    using (Brush brush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(this.Text, this.Font, brush, textRectangle, strFormat);
                    }
                }
                else
                {
                    e.Graphics.DrawString(this.Text, this.Font, Brushes.Gray, textRectangle, strFormat);
                }
            }
        }

        /// <summary>
        /// With AutoSize on, the text is wrapped to the proposed width. The triangle width is added
        /// unless it is centred, plus a further 6 px when it is on the left (matching the 8 px text
        /// gap in OnPaint), plus 2 px, and the height is at least the triangle height.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Measures with the same StringFormat as OnPaint, so the wrapping matches the drawn
            // text. Example: text measuring 80×15 beside a left-aligned 10×12 triangle gives a
            // width of 80 + 10 + 6 + 2 = 98 and a height of max(15, 12) = 15.
            if (AutoSize)
            {
                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Near;
                strFormat.FormatFlags = StringFormatFlags.LineLimit;
                strFormat.Trimming = StringTrimming.EllipsisWord;
                // Reading Handle creates the window handle if it does not exist yet.
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    SizeF sz = g.MeasureString(this.Text, this.Font, proposedSize.Width, strFormat);
                    if ((CheckAlign & anyCenter) == 0)
                    {
                        sz.Width += Math.Max(Resources.disclosure_triangle_right.Width, Resources.disclosure_triangle_down.Width);
                        if ((CheckAlign & anyRight) == 0)
                        {
                            sz.Width += 6;
                        }
                    }
                    sz.Width += 2;
                    return new Size((int)Math.Ceiling(sz.Width), Math.Max((int)Math.Ceiling(sz.Height), Math.Max(Resources.disclosure_triangle_right.Height, Resources.disclosure_triangle_down.Height)));
                }
            }
            else
            {
                // With AutoSize off, the proposed size is returned unchanged.
                return proposedSize;
            }
        }

        /// <summary>
        /// Hides Font, ForeColor, BackColor and Padding from the designer's property grid, so they
        /// cannot be edited at design time.
        /// </summary>
        public class DisclosureRadioButtonDesigner : ControlDesigner
        {
            protected override void PreFilterProperties(IDictionary properties)
            {
                properties.Remove("Font");
                properties.Remove("ForeColor");
                properties.Remove("BackColor");
                properties.Remove("Padding");
            }
        } 
    }
}
