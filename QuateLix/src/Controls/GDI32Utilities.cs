using System.Drawing;

namespace QuateLix.Controls
{
    /// <summary>
    /// Copies a cached background bitmap onto a surface at its own size, from the top left corner.
    /// </summary>
    public static class GDI32Utilities
    {
        public static void DrawImageUnscalled(Graphics graphics, Image image)
        {
            graphics.DrawImageUnscaled(image, 0, 0);
        }

        /// <summary>
        /// Draws only inside the region; the surface's own clip is restored afterwards.
        /// </summary>
        public static void DrawImageUnscalled(Graphics graphics, Image image, Region region)
        {
            Region clip = graphics.Clip;
            graphics.SetClip(region, System.Drawing.Drawing2D.CombineMode.Intersect);
            graphics.DrawImageUnscaled(image, 0, 0);
            graphics.Clip = clip;
        }
    }
}
