using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using QuateLix.Model;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
	/// <summary>
	/// A Combo that paints itself with rounded gradients.
	/// </summary>
	[Designer(typeof(GradientCombo.GradientComboDesigner))]
	public class GradientCombo : ComboBox
	{
		#region Members
		private List<Font> _foreignLanguages;
		protected float outerRadius = 3.0F;
		protected Font _font;
		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components = null;
		private ToolTip toolTip;
		#endregion

		#region Methods

		/// <summary>
		/// Font (the new property below) returns _font, so _font must be assigned before the
		/// Unicode font at 47 reads Font.Size.
		/// </summary>
		public GradientCombo() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_font = FontMgr.RetrieveFont("Entry-Field");		
			// Opaque stops the base from erasing the background; every pixel of the face is filled
			// by DoPaint instead.
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.FixedHeight, true);
			SetStyle(ControlStyles.FixedWidth, true);
			// BackColor is also listed in the designer filter below, so it is only set from code,
			// here.
			BackColor = Color.FromArgb(233,233,233);

			_foreignLanguages = new List<Font>();
			// One Unicode font is created and shared by all four slots; the slot order is zh-CN,
			// zh-TW, ja-JP, ko-KR, matching GetItemFont.
			Font font = new Font("Arial Unicode MS", Font.Size);
			_foreignLanguages.Add(font);
			_foreignLanguages.Add(font);
			_foreignLanguages.Add(font);
			_foreignLanguages.Add(font);
			// OwnerDrawVariable makes OnMeasureItem run for each item, so culture entries can get
			// their own height and width.
			this.DrawMode = DrawMode.OwnerDrawVariable;
		}
		/// <summary>
		/// Releases the Unicode font list when the combo is finalised; the list holds one instance
		/// four times.
		/// </summary>
		~GradientCombo()
		{
			if (_foreignLanguages != null)
			{
				foreach (Font font in _foreignLanguages)
				{
					font.Dispose();
				}
			}
		}
		/// <summary>
		/// Clips the window to a rounded rectangle of the full size, so the corners outside the
		/// face are never shown.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// The corners we are going to paint with a rounder
			GraphicsUtilities.RectangleCorners corners =
			  GraphicsUtilities.RectangleCorners.All;

			Rectangle rect = new Rectangle(0, 0, Width, Height);
			using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
			   rect, outerRadius, corners))
			{
				// Give the path to the region creator
				Region = new Region(path);
			}
		}
		protected Rectangle Layer1Rectangle()
		{
			// The inner dark frame, 1 pixel in on every side.
			return new Rectangle(1, 1, Width - 2, Height - 2);
		}
		protected Rectangle Layer2Rectangle()
		{
			// For Width 100 and Height 24 this gives (2, 2, 97, 19): it is inset 2 at the top and
			// left, and it is shorter at the bottom than at the right.
			return new Rectangle(2, 2, Width - 3, Height - 5);
		} 
		/// <summary>
		/// A culture item with a mapped font switches the control's font to that font. Every other
		/// item, or no selection (-1), falls back to the current font. The tooltip always gets the
		/// text that is now shown.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			Font font = Font;
			if (-1 != SelectedIndex)
			{
				font = GetItemFont(SelectedIndex);
				if (font == null)
				{
					font = Font;
				}
			}
			_font = font;
			base.Font = _font;
			this.toolTip.SetToolTip(this, this.Text);
		}
		/// <summary>
		/// Paints the whole face in this order: light outer fill, dark frame, gradient body, text,
		/// arrow. Each step covers part of the one before it.
		/// </summary>
		protected void DoPaint(Graphics graphics)
		{
			// Only the client area is drawn into; the window region set in OnSizeChanged then
			// rounds the corners.
			graphics.SetClip(ClientRectangle);
			graphics.PixelOffsetMode = PixelOffsetMode.Half;
			graphics.SmoothingMode = SmoothingMode.HighQuality;

			// The corners we are going to paint with a rounded gradient
			GraphicsUtilities.RectangleCorners corners = GraphicsUtilities.RectangleCorners.All;

			// First paint an outer rectangle
			Rectangle outerRect = new Rectangle(0, 0, Width, Height);

			using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
			   outerRect, outerRadius, 0, corners))
			{
				graphics.FillPath(new SolidBrush(Color.FromArgb(240, 240, 240)), path);
			}

			// Now Fill an inner rectangle with a solid fill 
			Rectangle rect = Layer1Rectangle();
			using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
			   rect, outerRadius, 0, corners))
			{
				graphics.FillPath(new SolidBrush(Color.FromArgb(77,77,77)), path);
			}


			// Get the correct colour scheme 
			ControlColors colours = (DroppedDown ?
				ControlColors.TertiaryPressed : ControlColors.TertiaryNormal);

			Rectangle layer2Rect;

			// Have to paint differently when the drop down of not dropped
			if (DroppedDown)
			{
				// When dropped down, the gradient is shifted down 1 pixel with the pressed
				// colours, so the face looks pushed in.
				layer2Rect = Layer2Rectangle();
				Rectangle layer1Rect = new Rectangle(layer2Rect.Left,
					layer2Rect.Top + 1, layer2Rect.Width - 1, layer2Rect.Height);

				// Get a path for a rounded gradient rectangle
				using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
				 layer1Rect, outerRadius, 0, corners))
				{
					// Paint it in gray
					ControlColors.PaintGradient(graphics, colours, path, layer1Rect);
				}
			}
			else
			{
				layer2Rect = Layer2Rectangle();
				Rectangle layer1Rect = new Rectangle(layer2Rect.Left,
					layer2Rect.Top, layer2Rect.Width - 1, layer2Rect.Height + 2);

				// Get a path for a rounded gradient rectangle
				using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
				 layer1Rect, outerRadius, 0, corners))
				using (Region r = new Region(path))
				{
					// Paint it in gray
					Brush br = new SolidBrush(Color.FromArgb(59, 255, 255, 255));
					ControlColors.PaintGradients(graphics, colours, r, layer1Rect, br);
				}

				// In the closed state a second, smaller gradient is laid over the first, 1 pixel
				// further in.
				layer2Rect.Inflate(-1, -1);
				layer1Rect = new Rectangle(layer2Rect.Left,
					layer2Rect.Top, layer2Rect.Width - 1, layer2Rect.Height);

				// Get a path for a rounded gradient rectangle
				using (GraphicsPath path = GraphicsUtilities.GetRoundPath(
				 layer1Rect, outerRadius, 0, corners))
				using (Region r = new Region(path))
				{
					// Paint it in gray
					ControlColors.PaintGradients(graphics, colours, r, layer1Rect);
				}
			}

			// The text rect
			StringFormat SF = new StringFormat();
			SF.Alignment = StringAlignment.Near;
			SF.LineAlignment = StringAlignment.Center;
			SF.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			SF.Trimming = StringTrimming.EllipsisPath;
			SF.FormatFlags = StringFormatFlags.NoWrap;

			// Text runs from x = 6 up to where the arrow image starts. With layer2Rect.Width 97
			// and an arrow 9 wide, the width is 97 - 15 = 82.
			RectangleF rectF = new RectangleF(6, 0, layer2Rect.Width - (6 + Resources.disclosure_triangle_down.Width),
				Height);
			// The effect colour is drawn 1 pixel above the main text. The rectangle is moved back
			// before the main text is drawn.
			rectF.Offset(0f, -1.0F);

			using (Brush br = new SolidBrush(colours.TextEffect))
			{
				graphics.DrawString(Text, Font, br, rectF, SF);
			}
			rectF.Offset(0f, 1.0F);

			using (Brush br = new SolidBrush(colours.Text))
			{
				graphics.DrawString(Text, Font, br, rectF, SF);
			}
			// The drop-down arrow
			Point arrow = new Point(Width - (Resources.disclosure_triangle_down.Width + 4 + Resources.disclosure_triangle_down.Width / 2),
				Height / 2 - Resources.disclosure_triangle_down.Height / 2);
			graphics.DrawImage(Resources.disclosure_triangle_down, arrow);
		}

		/// <summary>
		/// Paints from inside WM_PAINT. BeginPaint and EndPaint must be paired so that Windows
		/// treats the update region as painted and does not send WM_PAINT again at once.
		/// </summary>
		protected void OnPaint()
		{
			User32.PAINTSTRUCT ps = new User32.PAINTSTRUCT();
			IntPtr hdc = User32.BeginPaint(Handle, ref ps);

			using (Graphics graphics = Graphics.FromHdc(hdc))
			{
				DoPaint(graphics);
			}

			User32.EndPaint(Handle, ref ps);
		}

		/// <summary>
		/// The Windows message handler for the window
		/// </summary>
		/// <param name="m">The windows message in question</param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// WM_PAINT is handled here and never reaches the base ComboBox, so the native
				// combo face is not drawn over this one.
				case Win32.WM_PAINT:
					OnPaint();
					return;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Called just before the user drops down the combo box. We use
		/// this opportunity to resize the drop down width to fit in the
		/// longest entries.
		/// </summary>
		/// <param name="e">Ignored</param>
		protected override void OnDropDown(EventArgs e)
		{
			// Starting from Width keeps the drop-down at least as wide as the control. Each item
			// then adds 10 pixels of slack to its measured width.
			int maxWidth = Width;

			Graphics graphics = Graphics.FromHwnd(Handle);
			for (int index = 0; index < Items.Count; index++)
			{
				string itemText = GetItemText(Items[index]);
				Font itemFont = GetItemFont(index);
				if (itemFont == null)
				{
					itemFont = Font;
				}
				if (itemFont != null)
				{
					SizeF ItemSize = graphics.MeasureString(itemText, itemFont);
					maxWidth = (int)Math.Max(maxWidth, Math.Ceiling(ItemSize.Width + 10.0F));
				} 
			}
			graphics.Dispose();

			// The width must be set before base.OnDropDown so that the list opens at the new size.
			this.DropDownWidth = maxWidth;

			base.OnDropDown(e);
			Invalidate();
		}

		/// <summary>
		/// Called when we get the keyboard focus
		/// </summary>
		/// <param name="e">EvenArgs</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}


		/// <summary>
		/// Called when we lose the keyboard focus
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Called when the drop down is dismissed
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnDropDownClosed(EventArgs e)
		{
			base.OnDropDownClosed(e);
			Invalidate();
		}

		/// <summary>
		/// The base font is set again once the handle exists, so the native control uses _font and
		/// not the default font.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The dll loader seems to load the .NET versions of the Win32 fonts.. 
			// They came out fine from the resource file
			if (_font != null)
			{
				base.Font = _font;
			}
		}
		// the thread that is loading the font doesnt like it when the a new font is assigned... 
		//	make this a sealed call of do nothling say to enforce using the _font.
		public new Font Font
		{
			get { return _font; }
			set {}
		}


		/// <summary>
		/// Called before the actual selected item is drawn into the box
		/// itself, and when the drop-down items have to be painted
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Drop-down list items are drawn here. The ComboBoxEdit state means the closed face,
			// which is repainted in full by DoPaint.
			if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
			{
				// Calculate item size
				Rectangle rect = new Rectangle(
					e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

				// Calculate the text color
				Brush textColor = Brushes.Black;
				Font font = null;

				// Draw the background for the selected item
				if (e.Index >= 0
				 && (e.State & DrawItemState.Selected) != 0)
				{
					e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 140, 204, 229)), rect);

					// The highlight is inset 1 pixel at the top and bottom. The upper half is 0.5
					// pixel taller and the lower half starts 0.5 pixel higher, so they overlap
					// with no gap. With a height of 18: upper 9.5, lower from 9.0 with height 8.5.
					rect.Inflate(0, -1);

					RectangleF gradientUpper = new RectangleF(rect.X, rect.Y,
						rect.Width, rect.Height / 2.0F + 0.5F);

					RectangleF gradientLower = new RectangleF(rect.X,
						gradientUpper.Bottom - 0.5F,
						rect.Width, rect.Height - gradientUpper.Height);

					using (LinearGradientBrush upperBrush =
							new LinearGradientBrush(gradientUpper,
								Color.FromArgb(255, 168, 206, 222),
								Color.FromArgb(255, 137, 186, 202),
								LinearGradientMode.Vertical))
						{
							e.Graphics.FillRectangle(upperBrush,
								gradientUpper);
						}

						using (LinearGradientBrush lowerBrush =
							new LinearGradientBrush(gradientLower,
								Color.FromArgb(255, 137, 186, 202),
								Color.FromArgb(255, 166, 214, 231),
								LinearGradientMode.Vertical))
						{
							e.Graphics.FillRectangle(lowerBrush, gradientLower);
						}

						textColor = Brushes.White;
				}
				// If the item isn't selected, draw in white
				else
				{
					e.Graphics.FillRectangle(Brushes.White, rect);
				}
				// Index -1 (no item) gets only the background, with no text.
				if (-1 != e.Index)
				{
					font = GetItemFont(e.Index);
					if (font == null)
					{
						font = e.Font;
					}
					// align the text on the left side with a little space.
					Rectangle rectangle = e.Bounds;
					rect = new Rectangle(rectangle.Location,e.Bounds.Size);
		   
					// Text starts 5 pixels in from the left of the item.
					rect.Offset(5, 0);
				
					// Paint the text
					e.Graphics.DrawString(GetItemText(Items[e.Index]),
						font,textColor, rect);
				}
			}
			else
			{
				// Its the edit box that needs updating
				using (Graphics graphics = Graphics.FromHwnd(Handle))
				{
					DoPaint(graphics);
				}
			}
		}
		/// <summary>
		/// Culture items are sized with their Unicode font. Every other item keeps the base height
		/// and width.
		/// </summary>
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			string itemText = GetItemText(Items[e.Index]);
			Font itemFont = GetItemFont(e.Index);
			if (itemFont != null)
			{
				SizeF ItemSize = e.Graphics.MeasureString(itemText, itemFont);
				e.ItemHeight = (int)ItemSize.Height;
				e.ItemWidth = (int)ItemSize.Width;
			}
			else
			{
				base.OnMeasureItem(e);
			}
		}
        protected override void OnSelectedItemChanged(System.EventArgs args)
        {
		// The list is made tall enough for every item. With ItemHeight 15 and 4 items: (15 + 1) *
		// 4 + 10 = 74.
		DropDownHeight = (ItemHeight + 1) * Items.Count + 10;
		base.OnSelectedItemChanged(args);
        }
		/// <summary>
		/// Left empty on purpose: all painting goes through WM_PAINT and DoPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
		}
		/// <summary>
		/// Only an exact WDCultureInfo matches, not a subclass. Cultures other than the four
		/// listed, and all other items, return null so that callers fall back to Font.
		/// </summary>
		private Font GetItemFont(int index)
		{			
			Font itemFont = null;
			object item = Items[index];
			if (typeof(WDCultureInfo) ==item.GetType())
			{
				WDCultureInfo _item = (WDCultureInfo) item;
				if (_item.Culture.TextInfo.CultureName.Equals("zh-CN"))
					itemFont = _foreignLanguages[0];
				else if (_item.Culture.TextInfo.CultureName.Equals("zh-TW"))
					itemFont = _foreignLanguages[1];
				else if (_item.Culture.TextInfo.CultureName.Equals("ja-JP"))
					itemFont = _foreignLanguages[2];
				else if (_item.Culture.TextInfo.CultureName.Equals("ko-KR"))
					itemFont = _foreignLanguages[3];
			}
			return itemFont;
		}
		/// <summary>
		/// The tooltip is drawn in the control's current font, so CJK text shows in the Unicode
		/// font.
		/// </summary>
		private void OnDrawTip(object sender, System.Windows.Forms.DrawToolTipEventArgs e)
		{
			DrawToolTipEventArgs args = new DrawToolTipEventArgs(e.Graphics,
				e.AssociatedWindow, e.AssociatedControl, e.Bounds,
				e.ToolTipText, this.toolTip.BackColor, this.toolTip.ForeColor, this.Font);
			args.DrawBackground();
			args.DrawBorder();
			args.DrawText();
		}

		private void OnPopup(object sender, System.Windows.Forms.PopupEventArgs e)
		{
			// The tip is sized with the same font that OnDrawTip uses, so the text fits its box.
			SizeF tipSize = e.AssociatedControl.CreateGraphics().MeasureString(this.toolTip.GetToolTip(e.AssociatedControl), this.Font);
			e.ToolTipSize = new Size(Convert.ToInt32(tipSize.Width), Convert.ToInt32(tipSize.Height));
		}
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
			this.toolTip = new ToolTip(this.components);
			this.SuspendLayout();

			this.toolTip.OwnerDraw = true;
			this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.OnPopup);
			this.toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.OnDrawTip);
			// GradientCombo
			this.ResumeLayout(false);

		}
		#endregion

		#region Designer

		/// <summary>
		/// Hides Font, ForeColor, BackColor and Padding from the property grid. The control sets
		/// them itself, and the Font setter ignores values anyway.
		/// </summary>
		public class GradientComboDesigner : ControlDesigner
		{
			protected override void PreFilterProperties(System.Collections.IDictionary properties)
			{
				properties.Remove("Font");
				properties.Remove("ForeColor");
				properties.Remove("BackColor");
				properties.Remove("Padding");
			}
		}

		#endregion

		#endregion

	}
}
