using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateLix
{
    /// <summary>
    /// Base of the program's two windows (TabbedForm, WizardForm): a form without the system frame whose
    /// subclass draws its own frame and Title and cuts its region in SetEllipseRegion on every size change.
    /// The window is dragged by its title band.
    /// </summary>
    public class BorderlessForm : Form
    {
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;

        /// <summary>
        /// Height of the title band, where the icon and the title are drawn.
        /// </summary>
        protected const int TitleBarHeight = 40;

        private string _title = String.Empty;

        public BorderlessForm()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// The text the subclass draws in its title band.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Cuts the window's region to its frame; the subclasses round their corners.
        /// </summary>
        protected virtual void SetEllipseRegion()
        {
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            SetEllipseRegion();
        }

        /// <summary>
        /// A press in the title band, outside any child control, drags the window.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            base.WndProc(ref message);

            if (WM_NCHITTEST == message.Msg && HTCLIENT == (int)message.Result)
            {
                Int64 lParam = message.LParam.ToInt64();
                Point loc = PointToClient(new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF)));
                if (loc.Y < TitleBarHeight)
                {
                    message.Result = (IntPtr)HTCAPTION;
                }
            }
        }
    }
}
