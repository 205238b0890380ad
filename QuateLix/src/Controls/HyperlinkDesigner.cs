using System.Collections;
using System.Windows.Forms.Design;

namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Hyperlink
    /// </summary>
    public class HyperlinkDesigner : ControlDesigner
    {
        /// <summary>
        /// Hides what the link sets in code: its font, padding and link colour.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            properties.Remove("Font");
            properties.Remove("Padding");
            properties.Remove("LinkColor");
        }
    }
}
