/*
 * Hides a fixed list of inherited button properties from the design-time property grid for
 * GradientButton. The designer calls PreFilterProperties with the control's property collection,
 * and each Remove takes one name out before the grid shows them. Removing a name that is not in
 * the collection does nothing, so the list can name properties the control may lack. Text is left
 * visible here, unlike in the PictureButton designer.
 */
namespace QuateLix.Controls
{
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// Controls alternative design time presentation of GradientButton.
    /// </summary>
    public class GradientButtonDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>
        /// Hides unused properties from user at design time.
        /// </summary>
        /// <param name="properties">collection of properties to filter.</param>
        protected override void PreFilterProperties(IDictionary properties)
        {
            // Remove all unwanted properties
            properties.Remove("Appearance");
            properties.Remove("AutoCheck");
            properties.Remove("AutoEllipsis");
            properties.Remove("BackgroundImage");
            properties.Remove("BackgroundImageLayout");
            properties.Remove("BackColor");
            properties.Remove("CheckAlign");
            properties.Remove("Checked");
            properties.Remove("ContextMenuStrip");
            properties.Remove("FlatAppearance");
            properties.Remove("FlatStyle");
            properties.Remove("Font");
            properties.Remove("Image");
            properties.Remove("ImageAlign");
            properties.Remove("ImageIndex");
            properties.Remove("ImageKey");
            properties.Remove("ImageList");
            properties.Remove("ForeColor");
            properties.Remove("TextAlign");
            properties.Remove("TextImageRelation");
            properties.Remove("UseCompatibleTextRendering");
            properties.Remove("UseVisualStyleBackColor");
        }
    }
}
