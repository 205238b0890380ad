using System.Windows.Controls;

namespace QuateLix.Controls
{
    /// <summary>
    /// A radio button that picks a view; it looks like any radio button.
    /// </summary>
    public class NavigationRadioButton : RadioButton
    {
    }
}
