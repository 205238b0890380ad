using System.Drawing;

namespace QuateLix.Controls
{
    /// <summary>
    /// The "i" button that opens a screen's help: a picture button whose normal, mouse-over and
    /// pressed pictures are set under these names. The frame and shadow settings the designers
    /// give are kept with it.
    /// </summary>
    public class InfoButton : PictureButton
    {
        public Image ImageNormal
        {
            get { return Normal; }
            set { Normal = value; }
        }

        public Image ImageMouseOver
        {
            get { return Rollover; }
            set { Rollover = value; }
        }

        public Image ImagePressed
        {
            get { return Pressed; }
            set { Pressed = value; }
        }

        public Image ImageFocused { get; set; }
        public Image ImageInactive { get; set; }
        public Color BorderColor { get; set; }
        public Color ImageBorderColor { get; set; }
        public Color InnerBorderColor { get; set; }
        public Color InnerBorderColor_Focus { get; set; }
        public Color InnerBorderColor_MouseOver { get; set; }
        public bool FocusRectangleEnabled { get; set; }
        public bool ImageBorderEnabled { get; set; }
        public bool ImageDropShadow { get; set; }
        public bool OffsetPressedContent { get; set; }
        public bool StretchImage { get; set; }
        public bool TextDropShadow { get; set; }
    }
}
