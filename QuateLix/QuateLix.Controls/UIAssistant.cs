using System.Windows;
using System.Windows.Media;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Walks up the element tree.
    /// </summary>
    public static class UIAssistant
    {
        /// <summary>
        /// The nearest ancestor of the given type, or null. The visual parent is followed, and
        /// the logical one where there is no visual parent (before the element is shown).
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            DependencyObject parent = (child is Visual) ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
