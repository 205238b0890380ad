using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QuateLix.Gartelix;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
    /// <summary>
    /// One category of a DiskGauge: a band whose height is its share of the drive, its bytes
    /// against TotalDiskCapacity over DiskContentHeight. It takes its bytes from the controller's
    /// totals for its CategoryID: on a backup drive (BackupDevice set) the bytes backed up of a
    /// source category, otherwise the category's total.
    /// </summary>
    public class DiskGaugeContent : Control
    {
        public enum DiskGaugeContentStyle
        {
            SourceContent,
            ExcludeFromBackup
        }

        /// <summary>
        /// The height of a category that holds anything, however small.
        /// </summary>
        public static int MinimumContentHeight = 16;

        private readonly GartelixViewControllerEvents _events = new GartelixViewControllerEvents();
        private GartelixViewController _controller;
        private long _totalBytes;
        private double _totalDiskCapacity;
        private int _diskContentHeight;

        public event EventHandler TotalBytesChanged;
        public event EventHandler ControlScaled;

        public DiskGaugeContent()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            _events.TotalEvent += OnTotalEvent;
        }

        public DiskGaugeContentStyle Style { get; set; }

        public string CategoryID { get; set; }

        public string DriveName { get; set; }

        public string SourceDevice
        {
            get { return _events.SourceDevice; }
            set { _events.SourceDevice = value; }
        }

        public string BackupDevice
        {
            get { return _events.BackupDevice; }
            set { _events.BackupDevice = value; }
        }

        public long TotalBytes
        {
            get { return _totalBytes; }
            set
            {
                if (_totalBytes != value)
                {
                    _totalBytes = value;
                    if (TotalBytesChanged != null)
                    {
                        TotalBytesChanged(this, EventArgs.Empty);
                    }
                    Scale();
                }
            }
        }

        public double TotalDiskCapacity
        {
            get { return _totalDiskCapacity; }
            set { _totalDiskCapacity = value; Scale(); }
        }

        public int DiskContentHeight
        {
            get { return _diskContentHeight; }
            set { _diskContentHeight = value; Scale(); }
        }

        /// <summary>
        /// The controller whose totals this category shows; it is told of this view and the view
        /// watches its category.
        /// </summary>
        public GartelixViewController Controller
        {
            get { return _controller; }
            set
            {
                if (_controller != null)
                {
                    _controller.RemoveNotify(_events);
                }
                _controller = value;
                if (_controller != null)
                {
                    SetWatchEvents();
                    _controller.AddNotify(_events);
                }
            }
        }

        public void Clear()
        {
            TotalBytes = 0;
        }

        public void SetWatchEvents()
        {
            if (!string.IsNullOrEmpty(CategoryID))
            {
                _events.AddWatchGUID(CategoryID);
            }
        }

        public void ClearWatchPlan()
        {
            _events.RemoveAllWatchPlanAndCategory();
            _events.RemoveAllWatchGUID();
        }

        /// <summary>
        /// Watches the plan when it backs up this category; plans of other categories are left.
        /// </summary>
        public void SetWatchPlan(string categoryID, string planID)
        {
            if (string.Compare(categoryID, CategoryID, true) == 0)
            {
                _events.AddWatchPlanAndCategory(planID, categoryID);
            }
        }

        /// <summary>
        /// Asks the controller for the current totals now.
        /// </summary>
        public void UpdateTotals()
        {
            if (_controller != null)
            {
                _controller.DoNotify(_events);
            }
        }

        /// <summary>
        /// Sets the height from the bytes: none for an empty category, else its share of the
        /// drive's height and at least MinimumContentHeight. A change raises ControlScaled.
        /// </summary>
        public void Scale()
        {
            int height = 0;
            if (_totalBytes > 0 && _totalDiskCapacity > 0)
            {
                height = Math.Max(MinimumContentHeight, (int)(_totalBytes / _totalDiskCapacity * _diskContentHeight));
            }
            if (height != Height)
            {
                Height = height;
                if (ControlScaled != null)
                {
                    ControlScaled(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// What the rollover shows: the category's name and its size.
        /// </summary>
        public DiskGaugeTipInfo TipInfo
        {
            get
            {
                ControlColors colors = StyleColors;
                DiskGaugeTipInfo info = new DiskGaugeTipInfo();
                info.TextColor = colors.Text.ToArgb();
                info.TextShadowColor = colors.TextEffect.ToArgb();
                info.ColorLayer1B1 = colors.MiddleUpper1.ToArgb();
                info.ColorLayer1B2 = colors.MiddleLower2.ToArgb();
                info.ColorLayer2B1 = colors.TopUpper1.ToArgb();
                info.ColorLayer2B2 = colors.TopLower2.ToArgb();
                info.AddLine(FontMgr.FontGaugeRolloverFolder, Text);
                info.AddLine(FontMgr.FontGaugeRolloverContent, Utilities.SizeConverter.TotalString(_totalBytes, "#0.0"));
                return info;
            }
        }

        private ControlColors StyleColors
        {
            get { return Style == DiskGaugeContentStyle.SourceContent ? ControlColors.BlueActive : ControlColors.TertiaryNormal; }
        }

        private void OnTotalEvent(object sender, TotalEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<TotalEventArgs>(OnTotalEvent), sender, e);
                return;
            }
            if (string.Compare(e.CategoryID, CategoryID, true) == 0)
            {
                bool backedUp = Style == DiskGaugeContentStyle.SourceContent && !string.IsNullOrEmpty(BackupDevice);
                TotalBytes = backedUp ? e.CompletedBytes : e.TotalBytes;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 1)
            {
                return;
            }
            Rectangle band = new Rectangle(0, 0, Width, Height - 1);
            using (Region region = new Region(band))
            {
                ControlColors.PaintGradients(e.Graphics, StyleColors, region, band);
            }
            using (Pen edge = new Pen(StyleColors.SolidColor))
            {
                e.Graphics.DrawLine(edge, 0, Height - 1, Width, Height - 1);
            }
            Font font = FontMgr.RetrieveFont(FontMgr.FontGaugeContent);
            if (Height >= font.Height)
            {
                TextRenderer.DrawText(e.Graphics, Text, font, band, StyleColors.Text,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _controller != null)
            {
                _controller.RemoveNotify(_events);
            }
            base.Dispose(disposing);
        }
    }
}
