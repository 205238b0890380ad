using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;



namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Standard Text Label
    /// </summary>
    public class StandardTextLabelDesigner : ControlDesigner
    {
        /// <summary>
        /// Hide From Visual Designer
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Removed properties are neither shown nor serialized, so the styling set in code, and
            // Padding, stay as the control defines them.
            properties.Remove("Font");
            properties.Remove("BackColor");
            properties.Remove("ForeColor");
            properties.Remove("Padding");
        }
    }
}
