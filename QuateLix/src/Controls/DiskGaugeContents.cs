using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace QuateLix.Controls{
	/// <summary>
	/// Custom panel to display DiskGauge Content controls and to sizing their heights
	/// to fit the panel height
	/// </summary>
	public class DiskGaugeContents:Panel
	{
		#region Attributes and Properties

		/// <summary>
		/// Maximum height allowed for the contents
		/// </summary>
		protected int _maximumHeight;

		/// <summary>
		/// Panel size changing lock
		/// </summary>
		protected bool _scalling = false;

		// Fields
		private IContainer components;

		/// <summary>
		/// Synchronization lock object
		/// </summary>
		protected object objectLock = new Object();

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Empty Constructor to support inheritance and usage with the designer
		/// </summary>
		public DiskGaugeContents()
		{
			this.InitializeComponent();
			this.DoubleBuffered = true;
			this.BackColor = Color.FromArgb(255, 191, 191, 191);
		}
		#endregion

		#region Overriden Control Events
		protected override void OnPaint(PaintEventArgs e) {
		}
		#endregion

		#region Control Scalling Methods
		///<summary>
		/// Gets or sets maximum height allowed for disk gauge contents instances.
		/// Used to pass desired height from DiskGaugePanel to its contents control
		/// (Forms maximum screen usability problem tricking solution)
		/// </summary>
		public int MaximumHeight {
			set {
				if (value != _maximumHeight) {
					_maximumHeight = value;
					ScaleControls();
				}
			}
		}

		/// <summary>
		/// Method to perform controls rescale to fit maxheight
		/// </summary>
		/// <returns>
		///		Whether has perform rescaling
		/// </returns>
		protected bool ScaleControls() {
			// Sections at or below MinimumContentHeight keep their height, and that height comes
			// off the budget given to the rest.
			bool scalled = false;
			int maxheight = _maximumHeight;
			int totalHeight = 0;
			List<Control> lst = new List<Control>(); // may avoid controls used for scalling

			foreach (Control control in this.Controls) {
				if (control is DiskGaugeContent) {
					if (control.Height > DiskGaugeContent.MinimumContentHeight) {
						totalHeight += control.Height;
						lst.Add(control);
					} else {
						maxheight -= control.Height;
					}
				} else {
					maxheight -= control.Height;
				}
			}

			Control scaledControl;
			for (int index = 0; index < lst.Count; index++) {
				scaledControl = lst[index];
				// Shares the budget out by current height: sections 200 and 100 with budget 150
				// become 100 and 50.
				scaledControl.Height = (int)((float)scaledControl.Height / (float)totalHeight * maxheight);
				// Any section clamped to the minimum makes the method return true, so the caller
				// runs the share-out again.
				if (scaledControl is DiskGaugeContent && scaledControl.Height < DiskGaugeContent.MinimumContentHeight) {
					scaledControl.Height = DiskGaugeContent.MinimumContentHeight;
					scalled = true;
				}
			}
			return scalled;
		}

		/// <summary>
		/// Method to rescale all disk gauge controls with its controls
		/// </summary>
		protected void RescaleContent() {
			// _scalling stops re-entry, because Scale() on a section can raise ControlScaled and
			// call back into this method.
			if (!_scalling) {
				try {
					_scalling = true;
					this.SuspendLayout();
					foreach (Control control in this.Controls) {
						DiskGaugeContent diskcontent = control as DiskGaugeContent;
						if (diskcontent != null) {
							diskcontent.Scale();
						}
					}
					this.ResumeLayout();
					this.Invalidate();
				} finally {
					// The finally clears the flag even when a section throws, so later rescales
					// still run.
					_scalling = false;
				}
			}
		}

		private void OnVisibleChanged(object sender, EventArgs e) {
			RescaleContent();
			// Setting the height to 0 makes layout size the panel again, which forces a full
			// repaint.
			this.Height = 0;  //to refresh the incomplete repaint
		}

		private void OnControlScaled(object sender, EventArgs e) {
			RescaleContent();
		}

		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded(e);
			DiskGaugeContent content = e.Control as DiskGaugeContent;
			if (content != null) {
				content.ControlScaled += new EventHandler(OnControlScaled);
				content.VisibleChanged += new EventHandler(OnVisibleChanged);
			}
		}

		///<summary>
		/// Overriden GetPreferredSize to scale items generating parent main form
		/// suitable height.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize) {
			this.SuspendLayout();

			int totalheight = 0;
			foreach (Control control in this.Controls) {
				totalheight += control.Height;
			}

			if (totalheight > _maximumHeight) {
				// Repeats until no section needs clamping, so minimums and the budget settle
				// together.
				while (ScaleControls()) {
					;
				}
			}

			// totalheight is the sum before scaling, capped at _maximumHeight, so the reported
			// height never goes above the limit.
			proposedSize = new Size(this.Width, Math.Min(totalheight, _maximumHeight));

			this.ResumeLayout();
			this.Invalidate();

			return proposedSize;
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
