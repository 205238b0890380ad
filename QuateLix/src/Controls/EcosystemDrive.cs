using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QuateLix.Pridetec;
using QuateLix.Properties;
using QuateLix.Utilities;

namespace QuateLix.Controls
{
    /// <summary>
    /// One machine of the eco system (this computer or a drive): its picture with its name under
    /// it. A click checks it; the panel that holds it unchecks the others. A drive of a known type
    /// shows that model's picture, anything else NormalImage, or SelectedImage while checked when
    /// one is given.
    /// </summary>
    public class EcosystemDrive : ButtonBase
    {
        public enum PictureType
        {
            Desktop,
            Laptop,
            Drive
        }

        private bool _checked;

        public event EventHandler<EventArgs> CheckedChanged;

        public EcosystemDrive()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Font = FontMgr.RetrieveFont(FontMgr.FontEcoSystem);
            ForeColor = Colors.TextColor;
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    Invalidate();
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ValraVexTypes DriveType { get; set; }

        public DriveGauge Gauge { get; set; }

        public Image NormalImage { get; set; }

        public Image SelectedImage { get; set; }

        public PictureType Picture { get; set; }

        /// <summary>
        /// The picture shown now.
        /// </summary>
        public Image CurrentImage
        {
            get
            {
                if (_checked && SelectedImage != null)
                {
                    return SelectedImage;
                }
                if (Picture == PictureType.Drive)
                {
                    switch (DriveType)
                    {
                        case ValraVexTypes.MyBookStudio: return Resources.SP_Book_Best;
                        case ValraVexTypes.MyBookElite: return Resources.SP_Book_Better;
                        case ValraVexTypes.MyBookEssential: return Resources.SP_book_good;
                        case ValraVexTypes.MyPassportStudio: return Resources.SP_Passport_Best;
                        case ValraVexTypes.MyPassportElite: return Resources.SP_Passport_Better;
                        case ValraVexTypes.MyPassportEssential: return Resources.SP_Passport_Good;
                    }
                }
                return NormalImage;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            int textHeight = Font.Height + 4;

            if (_checked)
            {
                Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
                using (GraphicsPath path = GraphicsUtilities.GetRoundPath(frame, 6f))
                using (Brush glow = new SolidBrush(Color.FromArgb(77, ControlColors.BlueActive.TopUpper1)))
                using (Pen edge = new Pen(ControlColors.BlueActive.SolidColor))
                {
                    g.FillPath(glow, path);
                    g.DrawPath(edge, path);
                }
            }

            Image image = CurrentImage;
            if (image != null)
            {
                Rectangle room = new Rectangle(2, 2, Width - 4, Height - textHeight - 4);
                float scale = Math.Min(1f, Math.Min((float)room.Width / image.Width, (float)room.Height / image.Height));
                Size size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                Rectangle place = new Rectangle(room.Left + (room.Width - size.Width) / 2, room.Top + (room.Height - size.Height) / 2, size.Width, size.Height);
                g.DrawImage(image, place);
            }

            Rectangle text = new Rectangle(0, Height - textHeight, Width, textHeight);
            TextRenderer.DrawText(g, Text, Font, text, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
