/*
 * Draws a panel shaped like a folder tab: a raised tab is drawn in the top strip where the
 * associated TabButton sits, and the hosted content fills the area below. On each resize the
 * outline is rebuilt as a GraphicsPath, the control's Region is clipped to it and the cached
 * background is dropped. The next background paint redraws the gradient, tab text and borders into
 * a bitmap and blits it everywhere outside the content area. Painting relies on the path built
 * during resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuateLix.Controls
{
    public class TabbedPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Panel panelTab;
        private Panel panelContent;
        private Color _gradientStartColor = Color.FromArgb(255, 239, 239, 240);
        private Color _gradientEndColor   = Color.FromArgb(255, 188, 190, 192);
        protected TabButton _tab;
        protected GraphicsPath _path;
        protected Control _content;
        protected Bitmap _bitmap;

        /// <summary>
        /// The content is docked to fill panelContent. The tab button is not added here; only its
        /// position, font and text are read when the outline and image are made.
        /// </summary>
        public TabbedPanel(TabButton tab, Control content)
        {
            InitializeComponent();
            Padding = new System.Windows.Forms.Padding(4);
            content.Dock = DockStyle.Fill;
            panelContent.Controls.Add(content);
            _content = content;
            _tab = tab;
        }

        public Control Content
        {
            get { return _content; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_tab != null)
            {
                // Corners are 8-pixel arcs. The body's top edge sits at the tab strip's height, so
                // the strip lies outside the outline except where the tab rises into it.
                _path = new GraphicsPath();
                // Create the control border
                _path.AddArc(Width-8, panelTab.Height, 8, 8, 270, 90);
                _path.AddArc(Width-8, Height-8, 8, 8, 0, 90);
                _path.AddArc(0, Height-8, 8, 8, 90, 90);
                _path.AddArc(0, panelTab.Height, 8, 8, 180, 90);
                // Create the tab in the control picture
                Rectangle r = _tab.ClientRectangle;
                // Subtracts this panel's Location.X to put the tab button into this panel's x
                // coordinates; for example, a button at X 120 over a panel at X 20 gives r.Left
                // 100.
                r.Offset(_tab.Location.X - Location.X, 0);
                // Two-pixel flares join the body edge to the tab's sides; with a 29-pixel strip
                // and r.Left 100, the left flare runs through (98,29), (99,28) and (100,27).
                PointF[] pts = new PointF[] 
                {
                    new PointF(r.Left-2, panelTab.Height), 
                    new PointF(r.Left-1, panelTab.Height-1), 
                    new PointF(r.Left, panelTab.Height-2)
                };
                _path.AddLines(pts);
                _path.AddArc(r.Left, 0, 8, 8, 180, 90);
                _path.AddArc(r.Left+r.Width-8, 0, 8, 8, 270, 90);
                pts = new PointF[] 
                {
                    new PointF(r.Left+r.Width, panelTab.Height-2), 
                    new PointF(r.Left+r.Width+1, panelTab.Height-1), 
                    new PointF(r.Left+r.Width+2, panelTab.Height)
                };
                _path.AddLines(pts);
                // We now define the control boundary
                _path.CloseFigure();
                // Setting Region clips both painting and mouse hits to the tab shape.
                Region = new Region(_path);
            }
            if (_bitmap != null) _bitmap.Dispose();
            _bitmap = null;
        }

        private void InitializeComponent()
        {
            this.panelTab = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // panelTab
            //
            this.panelTab.BackColor = System.Drawing.Color.Transparent;
            this.panelTab.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTab.Location = new System.Drawing.Point(0, 0);
            this.panelTab.Name = "panelTab";
            this.panelTab.Size = new System.Drawing.Size(596, 29);
            this.panelTab.TabIndex = 0;
            //
            // panelContent
            //
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 29);
            this.panelContent.Margin = new System.Windows.Forms.Padding(0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(596, 353);
            this.panelContent.TabIndex = 1;
            //
            // TabbedPanel
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelTab);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TabbedPanel";
            this.Size = new System.Drawing.Size(596, 382);
            this.ResumeLayout(false);

        }

        protected void CreateBackgroundImage()
        {
            _bitmap = null;         // Create a new image each time in case the parent control or the form has been resized.
            if (_bitmap == null)
            {
                // Create the background image
                _bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                using (Graphics g = Graphics.FromImage(_bitmap))
                {
                    Region r = new Region(_path);                   // r must be a copy (region) of _path because bounds are being
                                                                    // excluded from it.
                    r.Exclude(new Rectangle(new Point(panelContent.Location.X, panelContent.Location.Y), new Size(panelContent.Width, panelContent.Height)));
                    g.SetClip(r, CombineMode.Replace);
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, _gradientStartColor, _gradientEndColor, LinearGradientMode.Vertical))
                    {
                        g.FillPath(brush, _path);
                    }
                    ControlColors cc = ControlColors.BlueActive;
                    StringFormat centerFormat = new StringFormat();
                    centerFormat.Alignment = StringAlignment.Center;
                    centerFormat.LineAlignment = StringAlignment.Center;
                    centerFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

                    Rectangle rect = _tab.ClientRectangle;
                    rect.Offset(_tab.Location.X - Location.X, 0);
                    Brush brushText = new SolidBrush(cc.TextEffect);
                    g.DrawString(_tab.Text, _tab.Font, brushText, rect, centerFormat);
                    // The wide white stroke is drawn first and the narrower dark stroke over its
                    // centre, which leaves white on either side of the dark line.
                    g.DrawPath(new Pen(Color.White, 4f), _path);
                    g.DrawPath(new Pen(Color.FromArgb(64, 64, 64), 2f), _path);
                }
            }
        }

        /// <summary>
        /// Left empty so that nothing is drawn over the background image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_bitmap == null) CreateBackgroundImage();
            using (Region region = new Region(_path))
            {
                // Excluding the content rectangle keeps the blit from covering the hosted control.
                region.Exclude(new Rectangle(new Point(panelContent.Location.X, panelContent.Location.Y), new Size(panelContent.Width, panelContent.Height)));
                GDI32Utilities.DrawImageUnscalled(e.Graphics, _bitmap, region);
            }
        }

    }   // End of TabbedPanel
}
