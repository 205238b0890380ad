using System.Windows;
using System.Windows.Media;
using WDLocale;

namespace QuateLix.Controls
{
    /// <summary>
    /// The base of the program's windows and dialogs.
    /// </summary>
    public class BorderlessWindow : Window
    {
        /// <summary>
        /// Shows the window in the font of the user's language.
        /// </summary>
        public void SetFontFamily()
        {
            try
            {
                this.FontFamily = LocaleMgr.Instance.Font;
            }
            catch
            {
                // Used only when the locale manager throws while supplying its font.
                this.FontFamily = new FontFamily("Arial Unicode MS");
            }
        }
    }
}
