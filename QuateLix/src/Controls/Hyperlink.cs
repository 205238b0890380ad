/*
 * Hyperlink is a LinkLabel given a font from FontMgr, padding and a link color. EcoSystemPanel
 * puts an inner panel inside itself once its handle exists, and its Controls property returns that
 * inner panel's children. It scrolls sideways by moving the inner panel's Left one child width at
 * a time and raising Scroll each time.
 */
using System;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using QuateLix.Utilities;

namespace QuateLix.Controls {
	[Designer(typeof(HyperlinkDesigner))]
	public class Hyperlink : LinkLabel {
		private void InitializeComponent() {
			Font = FontMgr.RetrieveFont("Text-Hyperlink");
			Padding = new Padding(2);
			LinkColor = Color.FromArgb(255, 9, 143, 187);
		}
		public Hyperlink() {
			InitializeComponent();
		}
	}
	public class EcoSystemPanel : Panel {
		protected Panel display;

		// Fields
		private IContainer components;

		public EcoSystemPanel()
		{
			this.InitializeComponent();
			this.AutoScroll = false;
		}


		#region override methods
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			display = new Panel();
			display.Width = this.Width;
			display.Height = this.Height;
			display.Left = 0;
			display.Top = 0;
			display.AutoSize = true;

			display.ControlRemoved += new ControlEventHandler(displayControlRemoved);
			// base.Controls is needed here because this class's Controls property returns
			// display.Controls.
			base.Controls.Add(display);
		}

		protected void displayControlRemoved(object sender, EventArgs e) {
			// After a child is removed, the inner panel takes the outer panel's width again and
			// returns to the start.
			display.Width = this.Width;
			if (this.Width == display.Width) {
				display.Left = 0;
			}
		}
		#endregion

		#region Intercept HScroll Methods
		// intercept HScroll
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public ControlCollection Controls {
			get { return display.Controls; }
		}

		public bool CanScrollRight {
			get {
				int width = 0;
				foreach (Control control in display.Controls) {
					width += control.Width;  //calculate 'true' items width
				}
				// Sums the child widths and subtracts the current offset and the visible width.
				// For example, 300 - 100 - 150 = 50, which is above 0, so it can scroll right.
				return ((width - Math.Abs(display.Left) - this.Width) > 0);
			}
		}

		public void ScrollRight() {
			ScrollEventArgs se;
			foreach (Control control in display.Controls) {
				// It steps only when a child's left edge equals the current offset. If no child
				// lines up, nothing moves and no Scroll is raised.
				if (Math.Abs(display.Left) == control.Left) {
					display.Left -= control.Width;
					se = new ScrollEventArgs(ScrollEventType.LargeIncrement, display.Left);
					OnScroll(se);

					break;
				}
			}
		}

		public bool CanScrollLeft {
			get {
				return display.Left < 0;
			}
		}

		public void ScrollLeft() {
			ScrollEventArgs se;
			foreach (Control control in display.Controls) {
				// This mirrors ScrollRight by matching a child's right edge to the offset.
				if (Math.Abs(display.Left) == (control.Left + control.Width)) {
					display.Left += control.Width;
					se = new ScrollEventArgs(ScrollEventType.LargeDecrement, display.Left);
					OnScroll(se);

					break;
				}
			}
		}

		/// <summary>
		/// The empty override skips the base scrollbar handling, so only ScrollLeft and ScrollRight
		/// move the content.
		/// </summary>
		protected override void AdjustFormScrollbars(bool displayScrollbars) {
			//do nothing
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
		}
	}
}
