/*
 * Draws a radio button entirely by hand: a 16-pixel checked or unchecked glyph, an optional focus
 * rectangle and the caption, placed according to CheckAlign and TextAlign. OnPaint renders the
 * glyph and focus rectangle into an off-screen bitmap and copies it to the screen at half alpha
 * when disabled. The caption is then drawn straight onto the control. GetPreferredSize uses the
 * same glyph width, gap and string format to size the control when AutoSize is on. A nested
 * designer hides the appearance properties that the control fixes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
	[Designer(typeof (ThemedRadioButton.ThemedRadioButtonDesigner))]
	public class ThemedRadioButton : RadioButton
	{
		// declare the members
		protected Font _font;

		// boiler plate code
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}

		public ThemedRadioButton()
		{
			InitializeComponent();

			this.SetStyle(ControlStyles.FixedHeight, true);
			this.SetStyle(ControlStyles.FixedWidth, true);
			this.SetStyle(ControlStyles.Opaque, false);
			// A transparent back colour, together with turning off the Opaque style, lets the
			// parent show around the glyph and text.
			this.BackColor = Color.Transparent;
			this.ForeColor = Colors.TextColor;
			// The font is read once here, and the Font property always returns it.
			_font = FontMgr.RetrieveFont("Text-Checkbox");
		}

		public new Font Font
		{
			get { return _font; }
			// Assignments are discarded, so the font stays the one retrieved in the constructor.
			set { }
		}

		/// <summary>
		/// Each mask combines one row or column of ContentAlignment values, so a single AND tells
		/// whether an alignment falls in it. Top and left match no mask and keep the Near defaults.
		/// </summary>
		private static ContentAlignment anyBottom = ContentAlignment.BottomCenter | ContentAlignment.BottomLeft | ContentAlignment.BottomRight;
		private static ContentAlignment anyMiddle = ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight;
		private static ContentAlignment anyRight = ContentAlignment.BottomRight | ContentAlignment.MiddleRight | ContentAlignment.TopRight;
		private static ContentAlignment anyCenter = ContentAlignment.BottomCenter | ContentAlignment.MiddleCenter | ContentAlignment.TopCenter;

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;

			Bitmap b = new Bitmap(r.Width, ClientRectangle.Height, PixelFormat.Format32bppPArgb);
			Graphics g = Graphics.FromImage(b);
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.Clear(Color.Transparent);

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Near;
			sf.FormatFlags = StringFormatFlags.LineLimit;
			sf.Trimming = StringTrimming.EllipsisWord;

			// For example, MiddleRight sets LineAlignment to Center and Alignment to Far.
			if ((TextAlign & anyBottom) != 0) sf.LineAlignment = StringAlignment.Far;
			if ((TextAlign & anyMiddle) != 0) sf.LineAlignment = StringAlignment.Center;
			if ((TextAlign & anyRight) != 0) sf.Alignment = StringAlignment.Far;
			if ((TextAlign & anyCenter) != 0) sf.Alignment = StringAlignment.Center;

			// By default the text starts 2 pixels right of the glyph. Centred or right glyphs
			// reset the offset to 0, so the text box starts at the left edge.
			int offset = Properties.Resources.RadioButton_checked_16.Width + 2;
			Point p = new Point(0, 0);

			if ((CheckAlign & anyBottom) != 0) p.Y = Height - Properties.Resources.RadioButton_checked_16.Height;
			if ((CheckAlign & anyCenter) != 0)
			{
				// For example, Width 100 and a 16-pixel glyph give X = 50 - 8 = 42.
				p.X = (int)(Width / 2.0f - Properties.Resources.RadioButton_checked_16.Width / 2.0f);
				offset = 0;
			}
			if ((CheckAlign & anyMiddle) != 0) p.Y = (int)(Height / 2.0f - Properties.Resources.RadioButton_checked_16.Height / 2.0f);
			if ((CheckAlign & anyRight) != 0)
			{
				p.X = Width - Properties.Resources.RadioButton_checked_16.Width;
				offset = 0;
			}

			g.DrawImage(Checked ? Properties.Resources.RadioButton_checked_16 : Properties.Resources.RadioButton_unchecked_16, p);

			Rectangle textRect = new Rectangle(new Point(offset, 0), new Size(Width - offset, Height));
			if (Focused)
				ControlPaint.DrawFocusRectangle(g, textRect, Color.White, Color.Black);

			ColorMatrix opMatrix = new ColorMatrix();
			// Element [3,3] scales alpha. When disabled, 0.5 halves the bitmap's opacity;
			// otherwise the identity matrix leaves it unchanged.
			if (!Enabled) opMatrix[3, 3] = 0.5f;

			ImageAttributes ia = new ImageAttributes();
			ia.SetColorMatrix(opMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			e.Graphics.DrawImage(b, ClientRectangle, 0, 0, Width, Height, GraphicsUnit.Pixel, ia);
			g.Dispose();
			b.Dispose();

			// The caption is drawn directly on e.Graphics, outside the faded bitmap, so disabled
			// text gets gray instead of half alpha.
			if (Enabled)
			{
				using (Brush brush = new SolidBrush(ForeColor))
					e.Graphics.DrawString(Text, Font, brush, textRect, sf);
			}
			else
				e.Graphics.DrawString(Text, Font, Brushes.Gray, textRect, sf);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size result;
			if (AutoSize)
			{
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Near;
				sf.FormatFlags = StringFormatFlags.LineLimit;
				sf.Trimming = StringTrimming.EllipsisWord;
				// Reading Handle creates the window handle if it does not exist yet.
				using (Graphics g = Graphics.FromHwnd(Handle))
				{
					g.PageUnit = GraphicsUnit.Pixel;
					// The text wraps at the proposed width.
					SizeF size = g.MeasureString(Text, Font, proposedSize.Width, sf);
					// The glyph width is added unless the glyph is centred, matching the zero
					// offset OnPaint uses in that case.
					if ((CheckAlign & anyCenter) == 0) size.Width += Properties.Resources.RadioButton_checked_16.Width;
					size.Width += 2;
					// Height never drops below the glyph's. For example, 40x13 text beside a
					// 16-pixel glyph gives 58x16.
					result = new Size((int)Math.Ceiling(size.Width), Math.Max((int)Math.Ceiling(size.Height), Properties.Resources.RadioButton_checked_16.Height));
				}
			}
			else
				return proposedSize;
			return result;
		}

		public class ThemedRadioButtonDesigner : System.Windows.Forms.Design.ControlDesigner
		{
			protected override void PreFilterProperties(System.Collections.IDictionary properties)
			{

				// These properties are removed only from the designer's property grid.
				properties.Remove("Font");
				properties.Remove("ForeColor");
				properties.Remove("BackColor");
				properties.Remove("Padding");
			}
		}
	}

}
