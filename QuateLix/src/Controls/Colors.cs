using System.Drawing;

namespace QuateLix.Controls
{
    /// <summary>
    /// The colours the labels and panels share.
    /// </summary>
    public static class Colors
    {
        public static readonly Color TextColor = Color.FromArgb(77, 77, 77);
        public static readonly Color WarningColor = Color.FromArgb(193, 39, 45);
        public static readonly Color VerticalLineColor = Color.FromArgb(178, 178, 178);
        public static readonly Color HorizontalLineColor = Color.FromArgb(178, 178, 178);
    }
}
