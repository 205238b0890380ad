using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// A progress bar drawn as a barber pole: diagonal stripes that move by Stepping pixels every
    /// Interval milliseconds while the bar is shown. BarberPoll runs the stripes over the whole
    /// bar, for work of unknown length. BarberPollPulsing fills the part Value has reached between
    /// Minimum and Maximum and runs the stripes over the rest.
    /// </summary>
    public class ProgressBar : Control
    {
        public enum ProgressBarStyle
        {
            BarberPoll,
            BarberPollPulsing
        }

        private const int StripeWidth = 8;

        private Timer timer;
        private long _minimum;
        private long _maximum = 100;
        private long _value;
        private int _offset;

        public ProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            Stepping = 2;
            timer = new Timer();
            timer.Interval = 50;
            timer.Tick += OnTick;
        }

        public int Interval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        public int Stepping { get; set; }

        public ProgressBarStyle Style { get; set; }

        public long Minimum
        {
            get { return _minimum; }
            set { _minimum = value; Invalidate(); }
        }

        public long Maximum
        {
            get { return _maximum; }
            set { _maximum = value; Invalidate(); }
        }

        /// <summary>
        /// Kept between Minimum and Maximum.
        /// </summary>
        public long Value
        {
            get { return _value; }
            set
            {
                _value = Math.Max(_minimum, Math.Min(_maximum, value));
                Invalidate();
            }
        }

        public void Increment(int value)
        {
            Value = _value + value;
        }

        /// <summary>
        /// The width of the filled part: none for BarberPoll, else Value's share of the range.
        /// </summary>
        protected int FilledWidth
        {
            get
            {
                if (Style != ProgressBarStyle.BarberPollPulsing || _maximum <= _minimum)
                {
                    return 0;
                }
                return (int)(Width * (_value - _minimum) / (_maximum - _minimum));
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            timer.Enabled = Visible;
        }

        private void OnTick(object sender, EventArgs e)
        {
            _offset = (_offset + Stepping) % (2 * StripeWidth);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle bar = new Rectangle(0, 0, Width - 1, Height - 1);
            int filled = FilledWidth;

            using (GraphicsPath outline = GraphicsUtilities.GetRoundPath(bar, Height / 2f))
            {
                g.SetClip(outline);
                g.Clear(Color.FromArgb(233, 233, 233));
                using (Brush stripe = new SolidBrush(ControlColors.BlueActive.TopUpper1))
                {
                    for (int x = filled - 2 * StripeWidth + _offset; x < Width; x += 2 * StripeWidth)
                    {
                        g.FillPolygon(stripe, new Point[] { new Point(x, Height), new Point(x + StripeWidth, 0),
                            new Point(x + 2 * StripeWidth, 0), new Point(x + StripeWidth, Height) });
                    }
                }
                if (filled > 0)
                {
                    Rectangle done = new Rectangle(0, 0, filled, Height);
                    using (Region region = new Region(done))
                    {
                        ControlColors.PaintGradients(g, ControlColors.BlueActive, region, done);
                    }
                }
                g.ResetClip();
                using (Pen pen = new Pen(Colors.TextColor))
                {
                    g.DrawPath(pen, outline);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
