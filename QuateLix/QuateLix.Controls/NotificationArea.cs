using System.Windows;
using System.Windows.Controls;

namespace QuateLix.Controls
{
    /// <summary>
    /// The notification line at the top of a panel: the text, a progress bar with its barber
    /// pole, success and warning marks and a help button. The parts exist once the template is
    /// applied; NotificationInformation.ApplyBindings fills them.
    /// </summary>
    public class NotificationArea : Control
    {
        static NotificationArea()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationArea), new FrameworkPropertyMetadata(typeof(NotificationArea)));
        }

        public TextBlock Notification { get; private set; }

        /// <summary>
        /// Runs the Help command with its Tag, a help topic key, as the parameter.
        /// </summary>
        public Button HelpButton { get; private set; }

        internal ProgressBar ProgressBar { get; private set; }
        internal FrameworkElement Success { get; private set; }
        internal FrameworkElement Warning { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Notification = GetTemplateChild("PART_Notification") as TextBlock;
            HelpButton = GetTemplateChild("PART_HelpButton") as Button;
            ProgressBar = GetTemplateChild("PART_ProgressBar") as ProgressBar;
            Success = GetTemplateChild("PART_Success") as FrameworkElement;
            Warning = GetTemplateChild("PART_Warning") as FrameworkElement;
        }
    }
}
