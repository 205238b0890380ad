/*
 * Draws a small tab that shows a byte total as gibibytes with one decimal place. It layers that
 * tab over whatever the nearest GradientPanel ancestor paints beneath it. Setting Total repaints
 * the control. All drawing happens in OnPaintBackground, which builds an offscreen bitmap in
 * order: the ancestor's background and foreground via PaintBackgroundFromParent, then nested
 * rounded-top layers filled through ControlColors, then the text from ToString. OnPaint is left
 * empty so nothing is drawn over that result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace QuateLix.Controls
{
    /// <summary>
    /// A flag introducing the DiskGauge
    /// </summary>
    public class DiskGaugeFlag : Control
    {
        /// <summary>
        /// Holds the value by which a the number of bytes is divided to come to gibibytes
        /// </summary>
        internal const double gibiBytes = 1073741824.0;

        #region variables
        protected double _total;

        protected ControlColors _colors;
        #endregion

        /// <summary>
        /// Default constructer.
        /// </summary>
        public DiskGaugeFlag()
        {
            InitializeComponent();

            // Keeps the flag from taking keyboard focus.
            SetStyle(ControlStyles.Selectable, false);

            // enable transparency
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        #region properties
        /// <summary>
        /// Gets or sets the total size
        /// </summary>
        /// <value>The total.</value>
        public double Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
                // Invalidate so the new number is drawn at the next paint.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the colors used to render this control
        /// </summary>
        public ControlColors Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                // Unlike Total, this does not invalidate, so new colors appear only at the next
                // paint triggered some other way.
                _colors = value;
            }
        }
        #endregion

        public override string ToString()
        {
            // "#0.0" always keeps at least one digit before the point and exactly one after, so 0
            // shows "0.0" and 536870912 shows "0.5".
            return (_total / gibiBytes).ToString("#0.0");
        }

        /// <summary>
        /// Walks up the parent chain to the closest GradientPanel; controls in between are skipped,
        /// so their own painting is not reproduced.
        /// </summary>
        private void PaintBackgroundFromParent(Graphics graphics)
        {
            Control ctrl = this.Parent;
            while (ctrl != null)
            {
                if (ctrl is GradientPanel)
                    break;
                ctrl = ctrl.Parent;
            }

            if (ctrl != null)
            {
                Rectangle clip = new Rectangle(0, 0, this.Width, this.Height);
                User32.POINT offset = new User32.POINT(0, 0);
                // Converts this control's top-left corner (0,0) into the panel's client
                // coordinates; for example, a flag at (120, 40) inside the panel yields offset
                // (120, 40).
                User32.MapWindowPoints(this.Handle, ctrl.Handle, ref offset, 1);
                clip.Offset(offset.X, offset.Y);
                PaintEventArgs e = new PaintEventArgs(graphics, clip);

                // Any exception from the panel's painting is swallowed, leaving whatever was drawn
                // so far.
                try
                {
                    GraphicsState gs = graphics.Save();
                    // Shifting by the negative offset makes the panel's drawing at (120, 40) land
                    // at this bitmap's origin. Save/Restore keeps each shift from carrying into
                    // the next pass.
                    graphics.TranslateTransform(-offset.X, -offset.Y);
                    this.InvokePaintBackground(ctrl, e);
                    graphics.Restore(gs);

                    gs = graphics.Save();
                    graphics.TranslateTransform(-offset.X, -offset.Y);
                    this.InvokePaint(ctrl, e);
                    graphics.Restore(gs);
                }
                catch
                {
                 }
            }
            else
            {
                // Without a GradientPanel ancestor, the flag sits on plain white.
                graphics.FillRectangle(Brushes.White, this.ClientRectangle);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            //do nothing
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Premultiplied 32-bit back buffer; everything is composed here and copied to
            // e.Graphics in a single DrawImage at the end.
            Bitmap offscreen = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(offscreen);
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.Clear(this.BackColor);
            ColorMatrix colorMatrix = new ColorMatrix();
            this.PaintBackgroundFromParent(g);

            // Layers are inset one pixel at a time. For a 40×20 flag, the translucent white band
            // is (1,0,40,20), the dark grey (0,0,40,19), the highlighted gradient (0,1,39,18) and
            // the plain gradient (0,2,38,17). Each earlier layer therefore shows as a one-pixel
            // rim along the top and right.
            Rectangle rect = new Rectangle(0, 0, this.ClientRectangle.Width,
                this.ClientRectangle.Height);
            rect.Offset(1, 0);

            SolidBrush brush = new SolidBrush(Color.FromArgb(178, 255, 255, 255));
            g.FillRectangle(brush, rect);

            rect = new Rectangle(0, 0, this.ClientRectangle.Width,
                this.ClientRectangle.Height - 1);

            using (GraphicsPath path = GraphicsUtilities.GetRoundPath(rect, 1,
                GraphicsUtilities.RectangleCorners.TopLeft |
                GraphicsUtilities.RectangleCorners.TopRight))
            {
                brush = new SolidBrush(Color.FromArgb(255, 77, 77, 77));
                g.FillPath(brush, path);
            }

            rect = new Rectangle(0, 1, this.ClientRectangle.Width - 1,
                this.ClientRectangle.Height - 2);
            using (GraphicsPath path = GraphicsUtilities.GetRoundPath(rect, 1,
                GraphicsUtilities.RectangleCorners.TopLeft |
                GraphicsUtilities.RectangleCorners.TopRight))
            {
                // The yellow scheme gets a stronger white highlight (alpha 89 instead of 59).
                if (ControlColors.GaugeFlagYellow.Equals(this.Colors))
                    brush = new SolidBrush(Color.FromArgb(89, 255, 255, 255));
                else
                    brush = new SolidBrush(Color.FromArgb(59, 255, 255, 255));
                ControlColors.PaintGradients(g, this.Colors, path, rect,
                    brush);
            }

            rect = new Rectangle(0, 2, this.ClientRectangle.Width - 2,
                this.ClientRectangle.Height - 3);
            using (GraphicsPath path = GraphicsUtilities.GetRoundPath(rect, 1,
                GraphicsUtilities.RectangleCorners.TopLeft |
                GraphicsUtilities.RectangleCorners.TopRight))
            {
                ControlColors.PaintGradients(g, this.Colors, path, rect, null);
            }

            Font font = QuateLix.Utilities.FontMgr.RetrieveFont("Gauge-Flag");

            // Text is drawn twice: first in TextEffect one pixel up, then in Text at the original
            // position, giving a one-pixel offset effect. It is right-aligned and vertically
            // centered in the innermost rectangle.
            rect.Offset(0, -1);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;

            ControlColors cC = this.Colors;
            using (Brush TextEffect = new SolidBrush(cC.TextEffect))
            {
                g.DrawString(this.ToString(), font, TextEffect, rect, format);
            }

            rect.Offset(0, 1);
            using (Brush TextBrush = new SolidBrush(this.Colors.Text))
            {
                g.DrawString(this.ToString(), font, TextBrush, rect, format);
            }

            // The ColorMatrix is the default identity, so the copy to the screen leaves colors
            // unchanged.
            ImageAttributes imageAttribute = new ImageAttributes();
            imageAttribute.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            e.Graphics.DrawImage(offscreen, this.ClientRectangle, 0, 0, offscreen.Width, offscreen.Height, GraphicsUnit.Pixel, imageAttribute);
            g.Dispose();
            offscreen.Dispose();
        }
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// The component container is released only on an explicit Dispose, not on the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion
    }
}
