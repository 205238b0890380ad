using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;



namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Body Text Label
    /// </summary>
    public class BodyTextLabelDesigner : ControlDesigner
    {
        /// <summary>
        /// Hide From Visual Designer
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Removed properties are neither shown nor serialized, so designer values cannot
            // override the styling set in code.
            properties.Remove("Font");
            properties.Remove("BackColor");
            properties.Remove("ForeColor");
        }
    }
}
