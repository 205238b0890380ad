using System.Windows;
using System.Windows.Controls;
using WDDM;

namespace QuateLix.Controls
{
    /// <summary>
    /// The radio button that stands for a drive or this computer: it shows Text, and DriveType
    /// tells which kind of drive it is.
    /// </summary>
    public class DriveRadioButton : RadioButton
    {
        public static readonly DependencyProperty DriveTypeProperty =
            DependencyProperty.Register("DriveType", typeof(DriveRadioButtonTypes), typeof(DriveRadioButton), new FrameworkPropertyMetadata(DriveRadioButtonTypes.None));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DriveRadioButton), new FrameworkPropertyMetadata(string.Empty));

        static DriveRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DriveRadioButton), new FrameworkPropertyMetadata(typeof(DriveRadioButton)));
        }

        public DriveRadioButtonTypes DriveType
        {
            get { return (DriveRadioButtonTypes)GetValue(DriveTypeProperty); }
            set { SetValue(DriveTypeProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
