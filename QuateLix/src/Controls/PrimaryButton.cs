/*
 * A GradientButton subclass that supplies fixed colour sets for its normal, pressed and rollover
 * states, and uses a named standard font. The constructor builds the three ColorScheme objects
 * once per instance. The overridden properties hand those same objects back to GradientButton each
 * time they are read. A hiding MinimumSize setter limits the width and fixes the height.
 */
namespace QuateLix.Controls
{
    using System;
    using System.Drawing;
    using QuateLix.Utilities;

    /// <summary>
    /// A general QuateLix button that includes 'normal', 'pressed' and' rollover'
    /// colors.
    /// </summary>
    public class PrimaryButton : GradientButton
    {
        protected ColorScheme _normalColors;
        protected ColorScheme _pressedColors;
        protected ColorScheme _rolloverColors;

        public PrimaryButton()
        {
            // The font is looked up by key from FontMgr, not set directly.
            this.Font = FontMgr.RetrieveFont("Button-Standard");

            // All three schemes use the same Text, TextEffect and SolidColor values. They differ
            // only in the Top and Middle gradient stops.
            _normalColors = new ColorScheme();
            _normalColors.SolidColor = Color.FromArgb(8, 110, 150);
            _normalColors.Text = Color.FromArgb(255, 255, 255);
            _normalColors.TextEffect = Color.FromArgb(112, 114, 168);
            _normalColors.MiddleUpper1 = Color.FromArgb(137, 213, 238);
            _normalColors.MiddleUpper2 = Color.FromArgb(105, 187, 214);
            _normalColors.MiddleLower1 = Color.FromArgb(65, 168, 202);
            _normalColors.MiddleLower2 = Color.FromArgb(130, 195, 222);
            _normalColors.TopUpper1 = Color.FromArgb(98, 197, 231);
            _normalColors.TopUpper2 = Color.FromArgb(59, 166, 201);
            _normalColors.TopLower1 = Color.FromArgb(9, 143, 187);
            _normalColors.TopLower2 = Color.FromArgb(85, 174, 210);

            _pressedColors = new ColorScheme();
            _pressedColors.Text = Color.FromArgb(255, 255, 255);
            _pressedColors.TextEffect = Color.FromArgb(112, 114, 168);
            _pressedColors.TopUpper1 = Color.FromArgb(62, 156, 210);
            _pressedColors.TopUpper2 = Color.FromArgb(51, 116, 162);
            _pressedColors.TopLower1 = Color.FromArgb(0, 80, 137);
            _pressedColors.TopLower2 = Color.FromArgb(28, 119, 173);
            _pressedColors.MiddleUpper1 = Color.FromArgb(108, 182, 224);
            _pressedColors.MiddleUpper2 = Color.FromArgb(98, 148, 184);
            _pressedColors.MiddleLower1 = Color.FromArgb(59, 120, 164);
            _pressedColors.MiddleLower2 = Color.FromArgb(85, 154, 194);
            _pressedColors.SolidColor = Color.FromArgb(8, 110, 150);

            _rolloverColors = new ColorScheme();
            _rolloverColors.Text = Color.FromArgb(255, 255, 255);
            _rolloverColors.TextEffect = Color.FromArgb(112, 114, 168);
            _rolloverColors.TopUpper1 = Color.FromArgb(80, 174, 218);
            _rolloverColors.TopUpper2 = Color.FromArgb(56, 146, 186);
            _rolloverColors.TopLower1 = Color.FromArgb(6, 118, 168);
            _rolloverColors.TopLower2 = Color.FromArgb(55, 150, 193);
            _rolloverColors.MiddleUpper1 = Color.FromArgb(121, 195, 229);
            _rolloverColors.MiddleUpper2 = Color.FromArgb(102, 171, 202);
            _rolloverColors.MiddleLower1 = Color.FromArgb(64, 150, 188);
            _rolloverColors.MiddleLower2 = Color.FromArgb(105, 177, 210);
            _rolloverColors.SolidColor = Color.FromArgb(8, 110, 150);
        }

        /// <summary>
        /// Minimum size of the button in its standard operation.
        /// </summary>
        public new Size MinimumSize
        {
            get { return base.MinimumSize; }
            // The width is at least 144 and the height is always 32. For example, 100x50 becomes
            // 144x32 and 200x10 becomes 200x32. Because the property uses new rather than
            // override, code that sets MinimumSize through a Control reference reaches
            // base.MinimumSize directly and skips this limit.
            set { base.MinimumSize = new Size(Math.Max(144, value.Width), 32); }
        }

        /// <summary>
        /// Each getter returns the field itself, so changes made to the returned scheme apply to
        /// later paints of this button.
        /// </summary>
        protected override ColorScheme NormalColors
        {
            get { return _normalColors; }
        }

        protected override ColorScheme PressedColors
        {
            get { return _pressedColors; }
        }

        protected override ColorScheme RolloverColors
        {
            get { return _rolloverColors; }
        }
    }
}
