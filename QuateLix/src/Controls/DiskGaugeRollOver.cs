/*
 * Gives a disk gauge a tooltip that draws its own content. When the tip pops up, it reads the
 * hovered DiskGaugeContent's TipInfo. Popup measures that info's lines to size the tip. Draw reads
 * the same info again and paints two nested vertical gradients with each line in its own font. Any
 * other control falls back to the standard tooltip look.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QuateLix.Utilities;

namespace QuateLix.Controls
{
    /// <summary>
    /// The tip a DiskGauge shows over a category: its lines (name, size) in their own fonts on the
    /// category's gradient, taken from the content when it pops up, so it always shows the latest
    /// totals.
    /// </summary>
    public class DiskGaugeRollover : ToolTip
    {
        /// <summary>
        /// Padding in pixels on every side of the text, used by both sizing and drawing so their
        /// results agree.
        /// </summary>
        private const int Margin = 6;

        public DiskGaugeRollover()
        {
            // Without OwnerDraw the Draw event is never raised and the custom painting below would
            // not run.
            OwnerDraw = true;
            Popup += OnPopup;
            Draw += OnDraw;
        }

        /// <summary>
        /// Exposes the base int delay as unsigned, casting in both directions.
        /// </summary>
        public new uint AutoPopDelay
        {
            get { return (uint)base.AutoPopDelay; }
            set { base.AutoPopDelay = (int)value; }
        }

        public new uint InitialDelay
        {
            get { return (uint)base.InitialDelay; }
            set { base.InitialDelay = (int)value; }
        }

        /// <summary>
        /// The widest a tip gets; longer lines wrap.
        /// </summary>
        public uint MaximumWidth { get; set; }

        /// <summary>
        /// A content is registered with no text of its own: its tip is built when it pops up.
        /// </summary>
        public new void SetToolTip(Control control, string caption)
        {
            // WinForms removes a tooltip whose caption is empty, so a single space keeps the
            // control registered and Popup still fires for it.
            base.SetToolTip(control, string.IsNullOrEmpty(caption) ? " " : caption);
        }

        private static DiskGaugeTipInfo TipOf(Control control)
        {
            DiskGaugeContent content = control as DiskGaugeContent;
            // A null or non-DiskGaugeContent control gives null, so Popup keeps the default size
            // and Draw uses standard rendering.
            return content != null ? content.TipInfo : null;
        }

        private Size LineSize(DiskGaugeTipInfo.TipLine line)
        {
            // The wrap width is MaximumWidth less both margins, e.g. 300 gives 288; zero means no
            // limit.
            int width = MaximumWidth > 0 ? (int)MaximumWidth - 2 * Margin : int.MaxValue;
            return TextRenderer.MeasureText(line.Text ?? string.Empty, FontMgr.RetrieveFont(line.FontAlias),
                new Size(width, int.MaxValue), TextFormatFlags.WordBreak);
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            DiskGaugeTipInfo tip = TipOf(e.AssociatedControl);
            if (tip == null)
            {
                return;
            }
            int width = 0;
            int height = 0;
            foreach (DiskGaugeTipInfo.TipLine line in tip.Lines)
            {
                Size size = LineSize(line);
                width = Math.Max(width, size.Width);
                height += size.Height;
            }
            // Widest line plus margins by summed heights plus margins: lines of 120x15 and 90x13
            // give a 132x40 tip.
            e.ToolTipSize = new Size(width + 2 * Margin, height + 2 * Margin);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            DiskGaugeTipInfo tip = TipOf(e.AssociatedControl);
            if (tip == null)
            {
                e.DrawBackground();
                e.DrawBorder();
                e.DrawText();
                return;
            }
            Rectangle bounds = e.Bounds;
            using (LinearGradientBrush outer = new LinearGradientBrush(bounds,
                Color.FromArgb(tip.ColorLayer1B1), Color.FromArgb(tip.ColorLayer1B2), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(outer, bounds);
            }
            // Shrinking by two pixels leaves the outer gradient showing as a two-pixel frame
            // around the inner one.
            Rectangle inner = Rectangle.Inflate(bounds, -2, -2);
            using (LinearGradientBrush brush = new LinearGradientBrush(inner,
                Color.FromArgb(tip.ColorLayer2B1), Color.FromArgb(tip.ColorLayer2B2), LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, inner);
            }

            int top = bounds.Top + Margin;
            foreach (DiskGaugeTipInfo.TipLine line in tip.Lines)
            {
                Size size = LineSize(line);
                Font font = FontMgr.RetrieveFont(line.FontAlias);
                // Each line takes the height Popup measured, so lines stack exactly into the size
                // Popup chose.
                Rectangle text = new Rectangle(bounds.Left + Margin, top, bounds.Width - 2 * Margin, size.Height);
                // The shadow is drawn one pixel higher, then the text at its real position on top.
                text.Offset(0, -1);
                TextRenderer.DrawText(e.Graphics, line.Text, font, text, Color.FromArgb(tip.TextShadowColor), TextFormatFlags.WordBreak);
                text.Offset(0, 1);
                TextRenderer.DrawText(e.Graphics, line.Text, font, text, Color.FromArgb(tip.TextColor), TextFormatFlags.WordBreak);
                top += size.Height;
            }
        }
    }
}
