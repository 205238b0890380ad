using System.Windows;
using System.Windows.Controls;

namespace QuateLix.Controls
{
    /// <summary>
    /// A page of the program (a tab or an onboarding step). Each time it is shown it calls
    /// SetHelpSource, where a page makes its help topic the current one.
    /// </summary>
    public class WorkPanel : UserControl
    {
        public WorkPanel()
        {
            IsVisibleChanged += OnIsVisibleChanged;
        }

        public virtual void SetHelpSource()
        {
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                SetHelpSource();
            }
        }
    }
}
