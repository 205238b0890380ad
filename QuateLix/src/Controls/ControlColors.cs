using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuateLix.Controls
{
    /// <summary>
    /// The shared palette of the drawn controls: a solid edge colour, the text and its effect, and
    /// two pairs of vertical gradients (top, middle), each split into an upper and a lower half.
    /// </summary>
    public class ControlColors
    {
        public static readonly ControlColors TertiaryNormal = new ControlColors(
            Color.FromArgb(77, 77, 77), Color.FromArgb(77, 77, 77), Color.FromArgb(77, 255, 255, 255),
            Color.FromArgb(220, 221, 222), Color.FromArgb(201, 203, 204), Color.FromArgb(178, 180, 182), Color.FromArgb(214, 215, 216),
            Color.FromArgb(230, 231, 231), Color.FromArgb(214, 215, 216), Color.FromArgb(197, 198, 200), Color.FromArgb(227, 227, 228));

        public static readonly ControlColors TertiaryPressed = new ControlColors(
            Color.FromArgb(77, 77, 77), Color.FromArgb(255, 255, 255), Color.FromArgb(77, 0, 0, 0),
            Color.FromArgb(128, 130, 133), Color.FromArgb(192, 193, 195), Color.FromArgb(128, 130, 133), Color.FromArgb(192, 193, 195),
            Color.FromArgb(128, 130, 133), Color.FromArgb(160, 161, 164), Color.FromArgb(160, 161, 164), Color.FromArgb(192, 193, 195));

        public static readonly ControlColors TertiaryRollover = new ControlColors(
            Color.FromArgb(77, 77, 77), Color.FromArgb(77, 77, 77), Color.FromArgb(77, 255, 255, 255),
            Color.FromArgb(198, 200, 202), Color.FromArgb(180, 181, 183), Color.FromArgb(147, 149, 152), Color.FromArgb(183, 185, 187),
            Color.FromArgb(214, 215, 216), Color.FromArgb(197, 198, 200), Color.FromArgb(172, 174, 176), Color.FromArgb(204, 205, 207));

        public static readonly ControlColors BlueActive = new ControlColors(
            Color.FromArgb(8, 110, 150), Color.FromArgb(255, 255, 255), Color.FromArgb(112, 114, 168),
            Color.FromArgb(98, 197, 231), Color.FromArgb(59, 166, 201), Color.FromArgb(9, 143, 187), Color.FromArgb(85, 174, 210),
            Color.FromArgb(137, 213, 238), Color.FromArgb(105, 187, 214), Color.FromArgb(65, 168, 202), Color.FromArgb(130, 195, 222));

        public static readonly ControlColors GaugeFlagYellow = new ControlColors(
            Color.FromArgb(153, 122, 0), Color.FromArgb(77, 77, 77), Color.FromArgb(77, 255, 255, 255),
            Color.FromArgb(255, 232, 115), Color.FromArgb(250, 214, 60), Color.FromArgb(235, 190, 0), Color.FromArgb(250, 215, 70),
            Color.FromArgb(255, 240, 160), Color.FromArgb(250, 222, 100), Color.FromArgb(240, 200, 40), Color.FromArgb(252, 226, 110));

        public static readonly ControlColors TableRowSelected = new ControlColors(
            Color.FromArgb(140, 204, 229), Color.FromArgb(255, 255, 255), Color.FromArgb(77, 0, 0, 0),
            Color.FromArgb(168, 206, 222), Color.FromArgb(137, 186, 202), Color.FromArgb(137, 186, 202), Color.FromArgb(166, 214, 231),
            Color.FromArgb(168, 206, 222), Color.FromArgb(137, 186, 202), Color.FromArgb(137, 186, 202), Color.FromArgb(166, 214, 231));

        public ControlColors(Color solidColor, Color text, Color textEffect,
            Color topUpper1, Color topUpper2, Color topLower1, Color topLower2,
            Color middleUpper1, Color middleUpper2, Color middleLower1, Color middleLower2)
        {
            SolidColor = solidColor;
            Text = text;
            TextEffect = textEffect;
            TopUpper1 = topUpper1;
            TopUpper2 = topUpper2;
            TopLower1 = topLower1;
            TopLower2 = topLower2;
            MiddleUpper1 = middleUpper1;
            MiddleUpper2 = middleUpper2;
            MiddleLower1 = middleLower1;
            MiddleLower2 = middleLower2;
        }

        public Color SolidColor { get; private set; }
        public Color Text { get; private set; }
        public Color TextEffect { get; private set; }
        public Color TopUpper1 { get; private set; }
        public Color TopUpper2 { get; private set; }
        public Color TopLower1 { get; private set; }
        public Color TopLower2 { get; private set; }
        public Color MiddleUpper1 { get; private set; }
        public Color MiddleUpper2 { get; private set; }
        public Color MiddleLower1 { get; private set; }
        public Color MiddleLower2 { get; private set; }

        /// <summary>
        /// The pressed look: one vertical gradient from TopUpper1 to TopUpper2 over the whole path.
        /// </summary>
        public static void PaintGradient(Graphics graphics, ControlColors colors, GraphicsPath path, Rectangle rect)
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, colors.TopUpper1, colors.TopUpper2, LinearGradientMode.Vertical))
            {
                graphics.FillPath(brush, path);
            }
        }

        public static void PaintGradients(Graphics graphics, ControlColors colors, GraphicsPath path, Rectangle rect, Brush highlight)
        {
            using (Region region = new Region(path))
            {
                PaintGradients(graphics, colors, region, rect, highlight);
            }
        }

        public static void PaintGradients(Graphics graphics, ControlColors colors, Region region, Rectangle rect)
        {
            PaintGradients(graphics, colors, region, rect, null);
        }

        /// <summary>
        /// Fills the region with an upper and a lower gradient, split at half the rectangle's
        /// height. With a highlight brush this is the outer, lighter layer: the middle gradients
        /// with the brush laid over them, which shows as a bright edge around the inner layer
        /// painted next. Without one it is the inner layer, in the top gradients.
        /// </summary>
        public static void PaintGradients(Graphics graphics, ControlColors colors, Region region, Rectangle rect, Brush highlight)
        {
            int halfHeight = rect.Height / 2;
            Rectangle upperRect = new Rectangle(rect.X, rect.Y, rect.Width, halfHeight);
            Rectangle lowerRect = new Rectangle(rect.X, rect.Y + halfHeight, rect.Width, rect.Height - halfHeight);
            bool outer = highlight != null;

            using (LinearGradientBrush upper = new LinearGradientBrush(upperRect,
                outer ? colors.MiddleUpper1 : colors.TopUpper1, outer ? colors.MiddleUpper2 : colors.TopUpper2, LinearGradientMode.Vertical))
            using (LinearGradientBrush lower = new LinearGradientBrush(lowerRect,
                outer ? colors.MiddleLower1 : colors.TopLower1, outer ? colors.MiddleLower2 : colors.TopLower2, LinearGradientMode.Vertical))
            using (Region upperRegion = region.Clone())
            using (Region lowerRegion = region.Clone())
            {
                upperRegion.Intersect(upperRect);
                lowerRegion.Intersect(lowerRect);
                graphics.FillRegion(upper, upperRegion);
                graphics.FillRegion(lower, lowerRegion);
            }

            if (outer)
            {
                graphics.FillRegion(highlight, region);
            }
        }
    }
}
