using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;



namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Tertiary Navigation Button
    /// </summary>
    public class TertiaryNavigationButtonDesigner : ControlDesigner
    {
        /// <summary>
        /// Hide From Visual Designer
        /// </summary>
        protected override void PostFilterProperties(IDictionary properties)
        {
            // Hides styling that the control sets itself. IDictionary.Remove leaves the dictionary
            // unchanged when a name is absent.
            properties.Remove("BackColor");
            properties.Remove("Font");
            properties.Remove("ForeColor");
            properties.Remove("ColorScheme");
            properties.Remove("Radius");
            properties.Remove("UseVisualStyleBackColor");

        }
    }
}
