/*
 * Defines a gradient button that builds three fixed color schemes, for its normal, pressed and
 * rollover looks, once in its constructor. It hands them to the GradientButton base through the
 * overridden scheme properties. Its MinimumSize setter keeps the width at 144 or more and the
 * height at exactly 32.
 */
using System;
using System.Drawing;

namespace QuateLix.Controls
{
	/// <summary>
	/// Summary description for SecondaryButton.
	/// </summary>
	public class SecondaryButton : GradientButton
	{
		/// <summary>
		/// These are filled in the constructor and never replaced elsewhere in this class. Being
		/// protected, a subclass can change them, and the overridden properties below return
		/// whatever these fields then hold.
		/// </summary>
		protected ColorScheme _normalColors;
		protected ColorScheme _pressedColors;
		protected ColorScheme _rolloverColors;
		
		/// <summary>
		/// All three schemes share white text and the same SolidColor. They differ in the text
		/// effect and the gradient stops, and the pressed scheme uses the darkest values.
		/// </summary>
		public SecondaryButton()
		{
			this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Button-Standard");

			_normalColors = new ColorScheme();
			_normalColors.Text							= Color.FromArgb(255, 255, 255);
			_normalColors.TextEffect					= Color.FromArgb(107, 107, 110);
			_normalColors.TopUpper1						= Color.FromArgb(165, 167, 169);
			_normalColors.TopUpper2						= Color.FromArgb(140, 141, 143);
			_normalColors.TopLower1						= Color.FromArgb(110, 112, 115);
			_normalColors.TopLower2						= Color.FromArgb(143, 145, 148);
			_normalColors.MiddleUpper1					= Color.FromArgb(188, 189, 191);
			_normalColors.MiddleUpper2					= Color.FromArgb(167, 169, 169);
			_normalColors.MiddleLower1					= Color.FromArgb(144, 145, 147);
			_normalColors.MiddleLower2					= Color.FromArgb(172, 174, 176);
			_normalColors.SolidColor					= Color.FromArgb(77, 77, 77);

			_pressedColors = new ColorScheme();
			_pressedColors.Text							= Color.FromArgb(255, 255, 255);
			_pressedColors.TextEffect					= Color.FromArgb(65, 66, 67);
			_pressedColors.TopUpper1					= Color.FromArgb(115, 117, 120);
			_pressedColors.TopUpper2					= Color.FromArgb(89, 91, 93);
			_pressedColors.TopLower1					= Color.FromArgb(48, 50, 52);
			_pressedColors.TopLower2					= Color.FromArgb(80, 82, 86);
			_pressedColors.MiddleUpper1					= Color.FromArgb(150, 151, 153);
			_pressedColors.MiddleUpper2					= Color.FromArgb(128, 129, 130);
			_pressedColors.MiddleLower1					= Color.FromArgb(95, 97, 98);
			_pressedColors.MiddleLower2					= Color.FromArgb(124, 126, 129);
			_pressedColors.SolidColor					= Color.FromArgb(77, 77, 77);

			_rolloverColors = new ColorScheme();
			_rolloverColors.Text						= Color.FromArgb(255, 255, 255);
			_rolloverColors.TextEffect					= Color.FromArgb(112, 114, 168);
			_rolloverColors.TopUpper1					= Color.FromArgb(140, 141, 143);
			_rolloverColors.TopUpper2					= Color.FromArgb(111, 111, 113);
			_rolloverColors.TopLower1					= Color.FromArgb(74, 74, 76);
			_rolloverColors.TopLower2					= Color.FromArgb(110, 111, 114);
			_rolloverColors.MiddleUpper1				= Color.FromArgb(169, 169, 171);
			_rolloverColors.MiddleUpper2				= Color.FromArgb(145, 145, 145);
			_rolloverColors.MiddleLower1				= Color.FromArgb(116, 116, 117);
			_rolloverColors.MiddleLower2				= Color.FromArgb(147, 147, 150);
			_rolloverColors.SolidColor					= Color.FromArgb(77, 77, 77);
		}

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base property. Code that holds
        /// this control through a base-typed reference sets MinimumSize without this clamp.
        /// </summary>
        public new Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                // Width is raised to 144 if smaller, and height is always 32 whatever was asked.
                // For example, (100, 50) becomes (144, 32) and (200, 10) becomes (200, 32).
                base.MinimumSize = new Size(Math.Max(144, value.Width), 32);
            }
        }

		#region Drawing Properties and Methods
		protected override ColorScheme NormalColors
		{
			get
			{
				return _normalColors;
			}
		}

		protected override ColorScheme PressedColors
		{
			get
			{
				return _pressedColors;
			}
		}

		protected override ColorScheme RolloverColors
		{
			get
			{
				return _rolloverColors;
			}
		}
		#endregion
	}
}
