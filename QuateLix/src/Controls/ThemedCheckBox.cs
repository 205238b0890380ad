/*
 * Draws a checkbox from bitmap images and lays out its own text instead of using the system
 * rendering. The constructor fixes the font, colours, padding and alignment, and the nested
 * designer removes those same properties from the designer's property grid. Checked changes and
 * mouse hover, release and leave events keep the private state field current. OnPaint maps that
 * state to one of the check images. OnPaint and GetPreferredSize build the same string format,
 * where MultiLine chooses between wrapping and NoWrap, and both measure the text with the fixed
 * font beside the check image's width.
 */
namespace QuateLix.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.VisualStyles;
    using QuateLix.Properties;
    using QuateLix.Utilities;
    using ContentAlignment = System.Drawing.ContentAlignment;

    [Designer(typeof(ThemedCheckBox.ThemedCheckBoxDesigner))]
    public class ThemedCheckBox : CheckBox
    {
        /// <summary>
        /// Assigned only in the constructor; the Font property below returns it, and nothing in the
        /// class reassigns it.
        /// </summary>
        protected Font _font;
        /// <summary>
        /// Chooses the check image in OnPaint; OnCheckedChanged and the mouse handlers keep it
        /// matched to Checked.
        /// </summary>
        private CheckBoxState state;

        public ThemedCheckBox()
        {
            // FixedHeight and FixedWidth keep the size unchanged when the control is auto-scaled;
            // Opaque false lets the background behind the transparent BackColor be painted first.
            base.SetStyle(ControlStyles.FixedHeight, true);
            base.SetStyle(ControlStyles.FixedWidth, true);
            base.SetStyle(ControlStyles.Opaque, false);
            this.BackColor = Color.Transparent;
            this.ForeColor = Colors.TextColor;
            this._font = FontMgr.RetrieveFont("Text-Checkbox");
            this.Padding = new Padding(0, 0, 0, 0);
            base.CheckAlign = ContentAlignment.TopLeft;
            this.TextAlign = ContentAlignment.TopLeft;
            this.state = base.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
        }

        /// <summary>
        /// Hides the inherited Font so that painting and measuring always use _font; values
        /// assigned through this property are discarded.
        /// </summary>
        public new Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // When AutoSize is on, the width becomes 1024 first, so a following GetPreferredSize
            // call measures against about 1024 pixels minus the check allowance, unless
            // MaximumSize caps it.
            if (this.AutoSize)
            {
                this.Size = new Size(0x400, 0x400);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (this.AutoSize)
            {
                this.Size = new Size(0x400, 0x400);
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            this.state = base.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
        }

        /// <summary>
        /// Each ContentAlignment value is a single bit, so the three masks below combine one row or
        /// one column, and a nonzero AND tests membership in it.
        /// </summary>
        private static ContentAlignment anyBottom
        {
            get
            {
                return ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
            }
        }

        private static ContentAlignment anyMiddle
        {
            get
            {
                return ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
            }
        }

        private static ContentAlignment anyRight
        {
            get
            {
                return ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
            }
        }

        private static ContentAlignment anyCenter
        {
            get
            {
                return ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
            }
        }

        [DefaultValue(false)]
        public bool MultiLine { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap image = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(image);
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            // With MultiLine false, NoWrap keeps the text on one line; with it true, text can wrap
            // within the width it is given.
            format.FormatFlags = this.MultiLine ? StringFormatFlags.FitBlackBox : StringFormatFlags.NoWrap;
            // Each alignment value falls in only one row and one column, so at most one test per
            // axis applies; MiddleRight, for example, gives Center vertically and Far
            // horizontally.
            if ((this.TextAlign & anyBottom) != 0)
            {
                format.LineAlignment = StringAlignment.Far;
            }
            if ((this.TextAlign & anyMiddle) != 0)
            {
                format.LineAlignment = StringAlignment.Center;
            }
            if ((this.TextAlign & anyRight) != 0)
            {
                format.Alignment = StringAlignment.Far;
            }
            if ((this.TextAlign & anyCenter) != 0)
            {
                format.Alignment = StringAlignment.Center;
            }
            // Text normally starts 2 pixels to the right of the check image; a centered or
            // right-aligned check resets this to 0, so the text spans the full width.
            int left = Resources.checkbox_normal_unchecked.Width + 2;
            Point checkLocation = new Point(0, 0);
            if ((base.CheckAlign & anyBottom) != 0)
            {
                checkLocation.Y = this.Height - Resources.checkbox_normal_unchecked.Height;
            }
            if ((base.CheckAlign & anyCenter) != 0)
            {
                checkLocation.X = (int) ((((float) this.Width) / 2f) - (((float) Resources.checkbox_normal_unchecked.Width) / 2f));
                left = 0;
            }
            if ((base.CheckAlign & anyMiddle) != 0)
            {
                // Centers the image vertically, truncating the result: a Height of 20 with a
                // 13-pixel image gives 10 - 6.5 = 3.5, which becomes 3.
                checkLocation.Y = (int) ((((float) this.Height) / 2f) - (((float) Resources.checkbox_normal_unchecked.Height) / 2f));
            }
            if ((base.CheckAlign & anyRight) != 0)
            {
                checkLocation.X = this.Width - Resources.checkbox_normal_unchecked.Width;
                left = 0;
            }
            // Every position, including a bottom-aligned one, is moved down 1 pixel.
            checkLocation.Offset(0, 1);
            Image stateImage = Resources.checkbox_normal_unchecked;
            // A state with no case here keeps the unchecked normal image.
            switch (this.state)
            {
                case CheckBoxState.CheckedNormal:
                    stateImage = Resources.checkbox_normal_checked;
                    break;

                case CheckBoxState.CheckedHot:
                    stateImage = Resources.checkbox_rollover_checked;
                    break;

                case CheckBoxState.CheckedPressed:
                    stateImage = Resources.checkbox_pressed_checked;
                    break;

                case CheckBoxState.UncheckedNormal:
                    stateImage = Resources.checkbox_normal_unchecked;
                    break;

                case CheckBoxState.UncheckedPressed:
                    stateImage = Resources.checkbox_pressed_unchecked;
                    break;

                case CheckBoxState.UncheckedHot:
                    stateImage = Resources.checkbox_rollover_unchecked;
                    break;
            }
            g.DrawImage(stateImage, checkLocation);
            // The text area runs from left to the right edge and covers the full height; the same
            // rectangle is used for measuring, for the focus box and for drawing.
            Rectangle bounds = new Rectangle(new Point(left, 0), new Size(this.Width - left, this.Height));
            SizeF sf = g.MeasureString(this.Text, Font, bounds.Width, format);
            if (this.Focused)
            {
                // The focus box is as wide as the text area and as tall as the measured text,
                // rounded up.
                Rectangle focusBounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, (int) Math.Ceiling((double) sf.Height));
                ControlPaint.DrawFocusRectangle(g, focusBounds, Color.White, Color.Black);
            }
            // The identity matrix leaves the bitmap unchanged; when disabled, alpha is scaled to
            // 0.5, so the check image and focus box are drawn at half opacity.
            ColorMatrix matrix = new ColorMatrix();
            if (!this.Enabled)
            {
                matrix[3, 3] = 0.5f;
            }
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            e.Graphics.DrawImage(image, this.ClientRectangle, 0, 0, (int) this.Width, (int) this.Height, GraphicsUnit.Pixel, attr);
            // Text is drawn straight onto the screen after the bitmap, so the alpha matrix never
            // fades it; disabled text is shown in gray instead.
            if (this.Enabled)
            {
                using (Brush brush = new SolidBrush(this.ForeColor))
                {
                    e.Graphics.DrawString(this.Text, Font, brush, bounds, format);
                }
            }
            else
            {
                e.Graphics.DrawString(this.Text, Font, Brushes.Gray, bounds, format);
            }
            attr.Dispose();
            format.Dispose();
            g.Dispose();
            image.Dispose();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores proposedSize. The width is the text width plus the check image plus 4,
            // clamped by MinimumSize and by MaximumSize when that is set. The height is at least
            // the image height plus 4.
            int left = Resources.checkbox_normal_unchecked.Width + 4;
            Rectangle boundsTest = new Rectangle(0, 0, Math.Min((this.MaximumSize.Width > 0) ? this.MaximumSize.Width : (this.Width - left), Math.Max(this.Width - left, this.MinimumSize.Width)), this.Height);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.FormatFlags = this.MultiLine ? StringFormatFlags.FitBlackBox : StringFormatFlags.NoWrap;
            // Reading Handle creates the window handle if it does not exist yet.
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                SizeF sf = g.MeasureString(this.Text, Font, boundsTest.Width, format);
                // For example, with an image 13 wide (left 17) and text measured at 80.3, the
                // width is ceil(97.3) = 98; a MaximumSize width of 60 lowers it to 60.
                return new Size(Math.Min((this.MaximumSize.Width > 0) ? this.MaximumSize.Width : ((int) Math.Ceiling((double) (((float) left) + sf.Width))), Math.Max((int) Math.Ceiling((double) (((float) left) + sf.Width)), this.MinimumSize.Width)), Math.Max((int) sf.Height, Resources.checkbox_normal_unchecked.Height + 4));
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.state = base.Checked ? CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Runs after base.OnMouseUp, so any toggle made by the base release handling is
            // already in Checked when the hot image is chosen; this also invalidates the control.
            this.OnMouseHover(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Returns to the normal image for the current Checked value and repaints.
            this.state = base.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            this.Invalidate();
        }

        public class ThemedCheckBoxDesigner : ControlDesigner
        {
            /// <summary>
            /// Removes the properties the constructor fixes, so the designer does not offer them
            /// for editing.
            /// </summary>
            protected override void PreFilterProperties(System.Collections.IDictionary properties)
            {
                properties.Remove("Font");
                properties.Remove("BackColor");
                properties.Remove("ForeColor");
                properties.Remove("Padding");
            }
        }
    }
}
