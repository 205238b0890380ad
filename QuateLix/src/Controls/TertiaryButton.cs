/*
 * Defines a light gradient button with dark text whose pressed look comes from its own DrawPressed
 * override. It builds normal, pressed and rollover color schemes once in the constructor and
 * exposes them through the overridden scheme properties. When pressed, the layers are painted in a
 * fixed order on a cleared bitmap, and its own top layer insets the rectangle before the text
 * steps run.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuateLix.Controls
{
	/// <summary>
	/// Summary description for TertiaryButton.
	/// </summary>
	public class TertiaryButton : GradientButton
	{
		protected ColorScheme _normalColors;
		protected ColorScheme _pressedColors;
		protected ColorScheme _rolloverColors;
		
		/// <summary>
		/// The normal and rollover schemes pair dark text with a white text effect at alpha 77. The
		/// pressed scheme switches to white text over a black effect at alpha 77 and keeps only its
		/// first two top stops opaque.
		/// </summary>
		public TertiaryButton()
		{
			this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Button-Standard");

			_normalColors = new ColorScheme();
			_normalColors.Text							= Color.FromArgb(77, 77, 77);
			_normalColors.TextEffect					= Color.FromArgb(77, 255, 255, 255);
			_normalColors.TopUpper1						= Color.FromArgb(220, 221, 222);
			_normalColors.TopUpper2						= Color.FromArgb(201, 203, 204);
			_normalColors.TopLower1						= Color.FromArgb(178, 180, 182);
			_normalColors.TopLower2						= Color.FromArgb(214, 215, 216);
			_normalColors.MiddleUpper1					= Color.FromArgb(230, 231, 231);
			_normalColors.MiddleUpper2					= Color.FromArgb(214, 215, 216);
			_normalColors.MiddleLower1					= Color.FromArgb(197, 198, 200);
			_normalColors.MiddleLower2					= Color.FromArgb(227, 227, 228);
			_normalColors.SolidColor					= Color.FromArgb(77, 77, 77);

			_pressedColors = new ColorScheme();
			_pressedColors.Text							= Color.FromArgb(255, 255, 255);
			_pressedColors.TextEffect					= Color.FromArgb(77, 0, 0, 0);
			_pressedColors.TopUpper1					= Color.FromArgb(128, 130, 133);
			_pressedColors.TopUpper2					= Color.FromArgb(192, 193, 195);
			_pressedColors.TopLower1					= Color.Transparent;
			_pressedColors.TopLower2					= Color.Transparent;
			_pressedColors.MiddleUpper1					= Color.Transparent;
			_pressedColors.MiddleUpper2					= Color.Transparent;
			_pressedColors.MiddleLower1					= Color.Transparent;
			_pressedColors.MiddleLower2					= Color.Transparent;
			_pressedColors.SolidColor					= Color.FromArgb(77, 77, 77);

			_rolloverColors = new ColorScheme();
			_rolloverColors.Text						= Color.FromArgb(77, 77, 77);
			_rolloverColors.TextEffect					= Color.FromArgb(77, 255, 255, 255);
			_rolloverColors.TopUpper1					= Color.FromArgb(198, 200, 202);
			_rolloverColors.TopUpper2					= Color.FromArgb(180, 181, 183);
			_rolloverColors.TopLower1					= Color.FromArgb(147, 149, 152);
			_rolloverColors.TopLower2					= Color.FromArgb(183, 185, 187);
			_rolloverColors.MiddleUpper1				= Color.FromArgb(214, 215, 216);
			_rolloverColors.MiddleUpper2				= Color.FromArgb(197, 198, 200);
			_rolloverColors.MiddleLower1				= Color.FromArgb(172, 174, 176);
			_rolloverColors.MiddleLower2				= Color.FromArgb(204, 205, 207);
			_rolloverColors.SolidColor					= Color.FromArgb(77, 77, 77);
		}

        public new Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                // Height is always forced to 32 while the requested width is kept as given, so
                // (100, 50) becomes (100, 32).
                base.MinimumSize = new Size(value.Width, 32);
            }
        }


		#region Drawing Properties and Methods
		protected override void DrawPressed(Bitmap bitmap, Rectangle rect)
		{
			using (Graphics gr = Graphics.FromImage(bitmap))
			{
				gr.PixelOffsetMode	= PixelOffsetMode.HighQuality;
				gr.SmoothingMode	= SmoothingMode.AntiAlias;

				// Clear surface with transparency 
				gr.Clear(System.Drawing.Color.Transparent);

				// Each step takes rect by ref, so any change one step makes, such as the 3-pixel
				// inset in DrawTopLayerEx, carries into the steps after it. Reordering these calls
				// changes both what covers what and which rectangle each step receives.
				DrawShadowLayer(gr, ref rect);
				DrawBottomLayer(gr, ref rect, PressedColors);
				DrawTopLayerEx(gr, ref rect, PressedColors);
				DrawTextShadow(gr, ref rect, PressedColors);
				DrawText(gr, ref rect, PressedColors);
			}
		}

		/// <summary>
		/// Fills the rounded path over rect with a vertical gradient from TopUpper1 to TopUpper2,
		/// then shrinks rect by 3 pixels on every side. For example, a 144 by 32 rectangle at (0,
		/// 0) becomes 138 by 26 at (3, 3).
		/// </summary>
		protected void DrawTopLayerEx(Graphics graphics, ref Rectangle rect, ColorScheme colors)
		{
			using (GraphicsPath path = GraphicsUtilities.GetRoundPath(rect, 2.0f))
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(rect, colors.TopUpper1, colors.TopUpper2, LinearGradientMode.Vertical))
				{
					graphics.FillPath(brush, path);
					rect.Inflate(-3, -3);
				}
			}
		}
		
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
