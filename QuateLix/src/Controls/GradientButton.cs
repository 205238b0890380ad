using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel.Design;

namespace QuateLix.Controls
{
	/// <summary>
	/// Base class for gradient buttons
	/// Writing a new button is simply a metter of writing a deriving class that 
	/// sets up the correct colours
	/// </summary>
	[Designer(typeof(GradientButtonDesigner))]
	public abstract class GradientButton : Button
	{

		#region Members

			/// <summary>Required designer variable.</summary>
			private System.ComponentModel.IContainer components = null;

			/// <summary>
			/// Chooses which cached bitmap OnPaint draws. The mouse handlers below change it.
			/// </summary>
			protected PushButtonState	_buttonState = PushButtonState.Normal;
			/// <summary>
			/// Pre-rendered faces at the current size. Each one is rebuilt together with the others
			/// in CreateBiptmaps.
			/// </summary>
			protected Bitmap			_normal, _pressed, _hot;

		#endregion

	#region Methods

			public GradientButton() : base()
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();
			
				SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				this.SetStyle(ControlStyles.Opaque, false);
				BackColor = Color.Transparent;
			}

			/// <summary>
			/// With AutoSize on, the width is the measured text plus 30 pixels of padding, and
			/// never less than MinimumSize.Width. The height stays the current Height, raised to
			/// MinimumSize.Height if needed.
			/// </summary>
			public override Size GetPreferredSize(Size proposedSize)
			{
				if (AutoSize)
				{
					int maxWidth = proposedSize.Width;

					// Needs a window handle, so reading this forces the handle to be created.
					using (Graphics graphics = Graphics.FromHwnd(Handle))
					{
						StringFormat format = new StringFormat();
						format.Alignment = StringAlignment.Near;
						format.LineAlignment = StringAlignment.Near;
						format.FormatFlags = StringFormatFlags.LineLimit;
						format.Trimming = StringTrimming.None;
						graphics.PageUnit = GraphicsUnit.Pixel;
						maxWidth = (int)Math.Ceiling(graphics.MeasureString(
							Text, Font, maxWidth, format).Width) + 30;
					}
					return new Size(Math.Max(maxWidth, MinimumSize.Width),
						Math.Max(Height, MinimumSize.Height));
				}
				else
				{
					return base.GetPreferredSize(proposedSize);
				}
			}

		/// <summary>
		/// The text is baked into the bitmaps, so a text change must rebuild them.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			CreateBiptmaps();
			Invalidate();
		}

			/// <summary>
			/// The bitmaps are sized to Width and Height, so a resize must rebuild them.
			/// </summary>
			protected override void OnSizeChanged( EventArgs e )
			{
				base.OnSizeChanged( e );
				CreateBiptmaps();
				Invalidate();
			}
			
			/// <summary>
			/// Renders the normal, pressed and rollover images
			/// for the current size
			/// </summary>
			protected void CreateBiptmaps()
			{
				DisposeBitmaps();
				_normal = null;
				_pressed = null;
				_hot = null;

				if (Width <= 0 || Height <= 0)
					return;

				// A premultiplied 32-bit format keeps the transparent corners, which
				// Clear(Color.Transparent) leaves in DrawButton.
				_normal = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
				_pressed = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
				_hot = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);

				DrawNormal(_normal, ClientRectangle);
				DrawRollover(_hot, ClientRectangle);
				DrawPressed(_pressed, ClientRectangle);
			}

			private void DisposeBitmaps()
			{
				if (_normal != null) _normal.Dispose();
				if (_pressed != null) _pressed.Dispose();
				if (_hot != null) _hot.Dispose();
			}


			/// <summary>
			/// Abstract method that returns the normal colour scheme
			/// </summary>
			protected abstract ColorScheme NormalColors {get;}
			protected abstract ColorScheme PressedColors {get;}
			protected abstract ColorScheme RolloverColors {get;}

			/// <summary>
			/// Default method draws with normal method
			/// </summary>
			/// <param name="bitmap"></param>
			/// <param name="rect"></param>
            protected virtual void DrawNormal(Bitmap bitmap, Rectangle rect)
            {
                DrawButton(bitmap, rect, NormalColors);
            }

            /// <summary>
            /// Default method draws with the rollover colours
            /// </summary>
            /// <param name="bitmap"></param>
            /// <param name="rect"></param>
            protected virtual void DrawRollover(Bitmap bitmap, Rectangle rect)
            {
                DrawButton(bitmap, rect, RolloverColors);
            }

            /// <summary>
            /// Default method draws with the pressed colours
            /// </summary>
            /// <param name="bitmap"></param>
            /// <param name="rect"></param>
            protected virtual void DrawPressed(Bitmap bitmap, Rectangle rect)
            {
                DrawButton(bitmap, rect, PressedColors);
            }
			/// <summary>
			/// Every layer takes rect by ref and shrinks it for the next one: shadow 3, bottom 1,
			/// middle 1, top 2, so 7 per side in all. For a 100 x 30 client area the text gets (7,
			/// 7, 86, 16). Reordering the layers changes every inset.
			/// </summary>
			protected void DrawButton(Bitmap bitmap, Rectangle rect, ColorScheme colors)
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.Clear(Color.Transparent);

					DrawShadowLayer(graphics, ref rect);
					DrawBottomLayer(graphics, ref rect, colors);
					DrawMiddleLayer(graphics, ref rect, colors);
					DrawTopLayer(graphics, ref rect, colors);
					DrawTextShadow(graphics, ref rect, colors);
					DrawText(graphics, ref rect, colors);
				}
			}

			/// <summary>
			/// Three stacked black fills with alpha 5, 7 and 9, each 1 pixel smaller. The overlaps
			/// darken toward the inside, which gives a soft edge.
			/// </summary>
			protected void DrawShadowLayer(Graphics graphics, ref Rectangle rect)
			{
				// Outer shadow
				byte[] shades ={ 5, 7, 9 };
				for (int i = 0; i < 3; ++i)
				{
					using (GraphicsPath path =
					  GraphicsUtilities.GetRoundPath(rect, 4))
					{
						Color clr = Color.FromArgb(shades[i], 0, 0, 0);
						using (SolidBrush br = new SolidBrush(clr))
						{
							graphics.FillPath(br, path);
							rect.Inflate(-1, -1);
						}
					}
				}
			}

			protected void DrawBottomLayer(Graphics graphics, ref Rectangle rect,
				ColorScheme colors)
			{
				// A solid filled rectangle
				using (GraphicsPath path =
				  GraphicsUtilities.GetRoundPath(rect, 2))
				{
					using (SolidBrush br = new SolidBrush(colors.SolidColor))
					{
						graphics.FillPath(br, path);
					}
					rect.Inflate(-1, -1);
				}
			}

			protected void DrawMiddleLayer(Graphics graphics, ref Rectangle rect, ColorScheme colors)
			{
				// An upper and lower gradient along with a bright edge
				using (GraphicsPath path =
				  GraphicsUtilities.GetRoundPath(rect, 2))
				{
					// An odd height puts the extra pixel in the lower half: 21 gives 10 above and
					// 11 below.
					int halfHeight = rect.Height / 2;
					int heights = rect.Height - halfHeight;
					// Get the rectangles over which the upper and lower gradients
					// apply
					Rectangle upperRect = new Rectangle(rect.X, rect.Y,
							  rect.Width, halfHeight);
					Rectangle lowerRect = new Rectangle(rect.X, rect.Y + halfHeight,
							  rect.Width, heights);
					// Create upper and lower brushes
					if (halfHeight > 0 && rect.Width > 0)
					{
					LinearGradientBrush upper =
					  new LinearGradientBrush(upperRect, 
							colors.MiddleUpper1, colors.MiddleUpper2,
						LinearGradientMode.Vertical);
					LinearGradientBrush lower =
					  new LinearGradientBrush(lowerRect,
							colors.MiddleLower1, colors.MiddleLower2,
						LinearGradientMode.Vertical);
					Region upperRegion = new Region(path);
					upperRegion.Intersect(upperRect);
					Region lowerRegion = new Region(path);
					lowerRegion.Intersect(lowerRect);
					graphics.FillRegion(upper, upperRegion);
					graphics.FillRegion(lower, lowerRegion);
					}
					// The top layer is drawn 1 pixel inside this one, so this layer's edge stays
					// visible as a thin border.
					rect.Inflate(-1, -1);
				}
			}

			protected void DrawTopLayer(Graphics graphics, ref Rectangle rect, 
				ColorScheme colors)
			{
				// As above but with two smaller gradiants and no edges
				using (GraphicsPath path =
				  GraphicsUtilities.GetRoundPath(rect, 1))
				{
					int halfHeight = rect.Height / 2;
					int heights = rect.Height - halfHeight;
					// Get the rectangles over which the upper and lower gradients
					// apply
					Rectangle upperRect = new Rectangle(rect.X, rect.Y,
							  rect.Width, halfHeight);
					Rectangle lowerRect = new Rectangle(rect.X, rect.Y + halfHeight,
							  rect.Width, heights);
					// Create upper and lower brushes
					if (halfHeight > 0 && rect.Width > 0)
					{
					LinearGradientBrush upper =
					  new LinearGradientBrush(upperRect,
							colors.TopUpper1, colors.TopUpper2,
						LinearGradientMode.Vertical);
					LinearGradientBrush lower =
					  new LinearGradientBrush(lowerRect,
							colors.TopLower1, colors.TopLower2,
						LinearGradientMode.Vertical);
					Region upperRegion = new Region(path);
					upperRegion.Intersect(upperRect);
					Region lowerRegion = new Region(path);
					lowerRegion.Intersect(lowerRect);
					graphics.FillRegion(upper, upperRegion);
					graphics.FillRegion(lower, lowerRegion);
					}
					// The text step uses whatever rect is left after this 2-pixel inset.
					rect.Inflate(-2, -2);
				}
			}

			/// <summary>
			/// Gets the correct text metric so we know how to draw the text
			/// </summary>
			/// <param name="graphics">Graphics device</param>
			/// <param name="font">Font in question</param>
			/// <returns>A TEXTMETRIC structure</returns>
			protected User32.TEXTMETRIC GetTextMetrics(Graphics graphics, Font font)
			{
				// Win32 calls!
				IntPtr hDC = graphics.GetHdc();
				// Create a TEXTMETRIC
				User32.TEXTMETRIC metric = new User32.TEXTMETRIC();

				// Create the correct HFONT for this font
				IntPtr hFont = font.ToHfont();
				// The HFONT must be deleted and the HDC released even if a GDI call throws. Until
				// ReleaseHdc runs, the Graphics cannot be used for drawing.
				try
				{
					// Select it into the Window's hDC
					IntPtr hOldFont = User32.SelectObject(hDC, hFont);
					// Call the GDI
					User32.GetTextMetrics(hDC, ref metric);
					// Deselect
					User32.SelectObject(hDC, hOldFont);
				}
				finally
				{
					// Ensure we do not leak GDI handles
					User32.DeleteObject(hFont);
					// Releasing here hands the device context back before the caller draws text
					// with GDI+.
					graphics.ReleaseHdc(hDC);
				}
				// Return the metrics to the user
				return metric;
			}

			/// <summary>
			/// Draws the shadow text
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="rect"></param>
			/// <param name="colors"></param>
			protected void DrawTextShadow(Graphics graphics,
				ref Rectangle rect, ColorScheme colors)
			{
				// The vertical position comes from the control's full Height, not from rect, so
				// the text is centred on the whole button. The shadow sits 1 pixel above the main
				// text.
				User32.TEXTMETRIC metric = GetTextMetrics(graphics, Font);

				RectangleF textRect =
				  new RectangleF(rect.X, (float)(Height / 2f - metric.tmHeight / 2f - 1),
					rect.Width, rect.Height);
				using (SolidBrush br = new SolidBrush(colors.TextEffect))
				{
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = StringAlignment.Center;
						format.FormatFlags |= StringFormatFlags.NoWrap |
						  StringFormatFlags.NoClip;
						graphics.DrawString(Text, Font, br, textRect, format);
					}
				}
			}

			/// <summary>
			/// Draws the main text
			/// </summary>
			/// <param name="graphics"></param>
			/// <param name="rect"></param>
			/// <param name="colors"></param>
			protected void DrawText(Graphics graphics,
				ref Rectangle rect, ColorScheme colors)
			{
				// Same centring as the shadow, without the 1-pixel lift, so the shadow shows just
				// above the main text.
				User32.TEXTMETRIC metric = GetTextMetrics(graphics, Font);

				RectangleF textRect =
				  new RectangleF(rect.X, (float)(Height / 2f - metric.tmHeight / 2f),
					rect.Width, rect.Height);
				using (SolidBrush br = new SolidBrush(colors.Text))
				{
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = StringAlignment.Center;
						format.FormatFlags |= StringFormatFlags.NoWrap |
						  StringFormatFlags.NoClip;
						graphics.DrawString(Text, Font, br, textRect, format);
					}
				}
			}


			/// <summary>
			/// Called when we need painting
			/// </summary>
			/// <param name="e">PaintEventArgs</param>
			protected override void OnPaint(PaintEventArgs e)
			{
				// Bitmaps are built here if no text or size change has built them yet.
				if (_normal == null || _pressed == null || _hot == null)
				{
					CreateBiptmaps();
				}
				if (_normal == null || _pressed == null || _hot == null)
					return;

				ColorMatrix m = new ColorMatrix();
				if (!Enabled)
				{
					// Alpha is scaled by 0.5 when disabled, so the same bitmaps are drawn half
					// transparent.
					m[3, 3] = 0.5f;
				}
				ImageAttributes attributes = new ImageAttributes();
				attributes.SetColorMatrix(m, ColorMatrixFlag.Default,
					   ColorAdjustType.Bitmap);

				switch (_buttonState)
				{
					case PushButtonState.Hot:
						e.Graphics.DrawImage(_hot, ClientRectangle, 0, 0,
						Width, Height, GraphicsUnit.Pixel, attributes);
						break;

					case PushButtonState.Pressed:
						e.Graphics.DrawImage(_pressed, ClientRectangle, 0, 0,
						Width, Height, GraphicsUnit.Pixel, attributes);
						break;

					default:
						e.Graphics.DrawImage(_normal, ClientRectangle, 0, 0,
						Width, Height, GraphicsUnit.Pixel, attributes);
						break;
				}
				return;
			}

			/// <summary>
			/// Called when the mouse moved over the button.. i.e. the mouse entered the boundaries of the button
			/// </summary>
			/// <param name="e">Ignored</param>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);

				// The button's bounds are in parent coordinates, so the mouse point is moved into
				// parent space before the test.
				Rectangle r = new Rectangle(Location.X, Location.Y, Size.Width, Size.Height);
				Point p = this.Parent.PointToClient(this.PointToScreen(new Point(e.X, e.Y)));

				if (r.Contains(p))
				{
					// Is it a left button down?
					if (e.Button == MouseButtons.Left)
					{
						// Holding the left button inside the bounds shows the pressed face while
						// dragging. Moving outside goes back to normal.
						_buttonState = PushButtonState.Pressed;
					}
					else
					{
						_buttonState = PushButtonState.Hot;
					}
				}
				else
				{
					_buttonState = PushButtonState.Normal;
				}
				Invalidate();
			}

			/// <summary>
			/// Called when the mouse enters the control
			/// </summary>
			/// <param name="e">Ignored</param>
			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				// The state is left as it is here; the next OnMouseMove decides between hot and
				// pressed.
				Invalidate();
			}

			/// <summary>
			/// Called when the mouse leave the control
			/// </summary>
			/// <param name="e">Ignored</param>
			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				_buttonState = PushButtonState.Normal;
				Invalidate();
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				_buttonState = PushButtonState.Pressed;
				Invalidate();
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				// Releasing goes to Normal, not Hot, even when the pointer is still over the
				// button, until the next move.
				_buttonState = PushButtonState.Normal;
				Invalidate();
			}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				DisposeBitmaps();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Classes

		/// <summary>
		/// Class that encapsulates the colours for a button rendering
		/// </summary>
		protected class ColorScheme
		{
			public Color SolidColor{get;set;}

			public Color Text{get;set;}

			public Color TextEffect{get;set;}

			public Color TopUpper1{get;set;}
			public Color TopUpper2{get;set;}

			public Color TopLower1{get;set;}
			public Color TopLower2{get;set;}

			public Color MiddleUpper1{get;set;}
			public Color MiddleUpper2{get;set;}

			public Color MiddleLower1{get;set;}
			public Color MiddleLower2{get;set;}
		}
		#endregion

	}

}
