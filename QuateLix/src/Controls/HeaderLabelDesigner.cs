using System.Windows.Forms.Design;

namespace QuateLix.Controls
{
    /// <summary>
    /// Designer of the Header Label; it filters no property.
    /// </summary>
    public class HeaderLabelDesigner : ControlDesigner
    {
    }
}
