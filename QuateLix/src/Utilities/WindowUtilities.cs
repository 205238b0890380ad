using System.Windows.Forms;

namespace QuateLix.Utilities
{
    public static class WindowUtilities
    {
        /// <summary>
        /// The window a control sits in, or null while it is in none.
        /// </summary>
        public static Form GetParentForm(Control control)
        {
            return control.FindForm();
        }
    }
}
