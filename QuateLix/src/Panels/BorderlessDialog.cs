/*
 * A borderless white form whose window is clipped to a rounded rectangle every time its size
 * changes, and whose background paint draws two optional bands of gray rule lines and a dark
 * rounded border inset 6 pixels from the client edge. The constructor turns both bands on.
 * ShowTopRuleLine and ShowBottomRuleLine only store the flag, so a change shows up on the next
 * background paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuateLix.Controls;

namespace QuateLix.Panels
{
	[Obsolete]
	public class BorderlessDialog : Form
	{
		public BorderlessDialog()
		{
			InitializeComponent();

			// Both bands start enabled; this runs after InitializeComponent, so the designer setup
			// does not touch these flags.
			_showBottomRule = true;
			_showTopRule = true;
		}

		#region Overrides

		/// <summary>
		/// The region is rebuilt from the current ClientRectangle on every resize, so the rounded
		/// outline follows the new size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			SetEllipseRegion();
		}

		#endregion

		public virtual Boolean ShowTopRuleLine
		{
			get { return _showTopRule; }
			set { _showTopRule = value; }
		}

		public virtual Boolean ShowBottomRuleLine
		{
			get { return _showBottomRule; }
			set { _showBottomRule = value; }
		}
		#region Private Methods

		/// <summary>
		/// Replaces the window Region with a rounded path of the whole client area with a corner
		/// value of 5; anything outside that path is neither drawn nor hit-tested.
		/// </summary>
		private void SetEllipseRegion()
		{
			using (var gp = new System.Drawing.Drawing2D.GraphicsPath())
			{
				Region = new Region(GraphicsUtilities.GetRoundPath(ClientRectangle, 5));
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Nine colors, one per pixel row, fading from white to a light gray; together they form a
		/// 9-pixel band.
		/// </summary>
		private Color[] topRuleLineColors = { 
                                              Color.FromArgb(255, 255, 255), 
                                              Color.FromArgb(249, 249, 249),
                                              Color.FromArgb(246, 246, 246), 
                                              Color.FromArgb(245, 245, 245),
                                              Color.FromArgb(244, 244, 244), 
                                              Color.FromArgb(243, 243, 243),
                                              Color.FromArgb(242, 242, 242), 
                                              Color.FromArgb(241, 241, 241),
                                              Color.FromArgb(240, 240, 240),
                                          };

		/// <summary>
		/// Four rows running from darker to lighter gray, drawn top to bottom as the lower band.
		/// </summary>
		private Color[] bottomRuleLineColors = {
                                                 Color.FromArgb(165, 167, 170),
                                                 Color.FromArgb(186, 188, 190),
                                                 Color.FromArgb(207, 208, 210), 
                                                 Color.FromArgb(228, 228, 230),
                                             };

		protected Boolean _showTopRule;
		protected Boolean _showBottomRule;



		#endregion

		#region Event Handlers

		protected override void OnPaintBackground(PaintEventArgs peArgs)
		{
			Graphics g = peArgs.Graphics;
			Rectangle innerArea = ClientRectangle;

			base.OnPaintBackground(peArgs);

			g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			// Shrinks the area by 6 on each side; with the default 530x316 client size, innerArea
			// becomes (6,6) with size 518x304.
			innerArea.Inflate(-6, -6);

			// The top band starts at a fixed y of 34, not relative to innerArea; with the default
			// size it spans x 8 to 522.
			Point point = new Point(innerArea.Left + 2, 34);
			Point point2 = new Point(innerArea.Right - 2, 34);

			if (_showTopRule)
			{
				for (int penIndex = 0; penIndex < topRuleLineColors.Length; penIndex++)
				{
					Pen topRuleLinePen = new Pen(topRuleLineColors[penIndex]);
					g.DrawLine(topRuleLinePen, point, point2);
					// Both endpoints move down one pixel, so each color gets its own row.
					point.Offset(0, 1);
					point2.Offset(0, 1);
				}
			}

			// The bottom band is anchored 48 pixels above innerArea.Bottom; with the default size
			// that gives y 262 to 265 and x 14 to 516.
			point = new Point(innerArea.Left + 8, innerArea.Bottom - 48);
			point2 = new Point(innerArea.Right - 8 , innerArea.Bottom - 48);

			if (_showBottomRule)
			{
				for (int penIndex = 0; penIndex < bottomRuleLineColors.Length; penIndex++)
				{
					Pen bottomRuleLinePen = new Pen(bottomRuleLineColors[penIndex]);
					g.DrawLine(bottomRuleLinePen, point, point2);
					point.Offset(0, 1);
					point2.Offset(0, 1);
				}
			}

			//add dark border
			Pen borderPen = new Pen(Color.FromArgb(77, 77, 77), 2);
			// A 2-pixel pen traces the same rounded shape on the inset area, so the border sits
			// inside the clipped window edge.
			g.DrawPath(borderPen, GraphicsUtilities.GetRoundPath(innerArea, 5));
			borderPen.Dispose();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The components container is disposed only when disposing is true, not when called from a
		/// finalizer.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BorderlessDialog
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.Padding = new System.Windows.Forms.Padding(10);
			ClientSize = new System.Drawing.Size(530, 316);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "BorderlessDialog";
			this.Text = "BorderlessDialog";
			this.ResumeLayout(false);
		}

		private IContainer components;

		#endregion
	}
}
