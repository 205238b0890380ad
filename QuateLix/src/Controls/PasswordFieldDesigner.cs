using System.Collections;
using System.Windows.Forms.Design;

namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Password Field
    /// </summary>
    public class PasswordFieldDesigner : ControlDesigner
    {
        /// <summary>
        /// Hides what the field sets in code: its font and the character that hides the password.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            properties.Remove("Font");
            properties.Remove("PasswordChar");
        }
    }
}
