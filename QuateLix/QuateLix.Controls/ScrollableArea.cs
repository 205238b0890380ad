using System.Windows;
using System.Windows.Controls;

namespace QuateLix.Controls
{
    /// <summary>
    /// The scrolling content of a page, under a divider line that DrawEcoSystemDivider shows or
    /// hides.
    /// </summary>
    public class ScrollableArea : ScrollViewer
    {
        public static readonly DependencyProperty DrawEcoSystemDividerProperty =
            DependencyProperty.Register("DrawEcoSystemDivider", typeof(bool), typeof(ScrollableArea), new FrameworkPropertyMetadata(true));

        static ScrollableArea()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollableArea), new FrameworkPropertyMetadata(typeof(ScrollableArea)));
        }

        public bool DrawEcoSystemDivider
        {
            get { return (bool)GetValue(DrawEcoSystemDividerProperty); }
            set { SetValue(DrawEcoSystemDividerProperty, value); }
        }
    }
}
