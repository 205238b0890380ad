using System.Windows.Forms;

namespace QuateLix.Controls
{
    /// <summary>
    /// A text box in the entry-field font.
    /// </summary>
    public class EntryField : TextBox
    {
        public EntryField()
        {
            this.Font = QuateLix.Utilities.FontMgr.RetrieveFont("Entry-Field");
        }
    }
}
