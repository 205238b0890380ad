using System.Drawing;
using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// A details list whose rows its owner draws (DrawItem); the headers keep their standard look.
    /// While it holds no row it shows EmptyListString, when one is set.
    /// </summary>
    public class WDListView : ListView
    {
        public WDListView()
        {
            OwnerDraw = true;
            View = View.Details;
            FullRowSelect = true;
        }

        public string EmptyListString { get; set; }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == Win32.WM_PAINT && !string.IsNullOrEmpty(EmptyListString)
                && (VirtualMode ? VirtualListSize : Items.Count) == 0)
            {
                using (Graphics g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, EmptyListString, Font, ClientRectangle, Colors.TextColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                }
            }
        }
    }
}
