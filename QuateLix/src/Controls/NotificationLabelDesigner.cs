using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;



namespace QuateLix.Controls
{
    /// <summary>
    /// Custom designer for the Notification Label
    /// </summary>
    public class NotificationLabelDesigner : ControlDesigner
    {
        /// <summary>
        /// Hide From Visual Designer
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Removed properties are neither shown nor serialized, so the notification styling set
            // in code cannot be overridden.
            properties.Remove("Font");
            properties.Remove("BackColor");
            properties.Remove("ForeColor");
            properties.Remove("Padding");
        }
    }
}
