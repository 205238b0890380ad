using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;



namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Small Header Label
    /// </summary>
    public class SmallHeaderLabelDesigner : ControlDesigner
    {
        /// <summary>
        /// Hide From Visual Designer
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Removed properties are neither shown nor serialized, so the header styling set in
            // code cannot be overridden.
            properties.Remove("Font");
            properties.Remove("BackColor");
            properties.Remove("ForeColor");
            properties.Remove("Padding");
        }
    }
}
