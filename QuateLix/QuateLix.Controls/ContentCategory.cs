using System.ComponentModel;
using System.Windows;

namespace QuateLix.Controls
{
    /// <summary>
    /// A backup category of the backup page, with the bytes it holds on the source.
    /// </summary>
    public class ContentCategory : FrameworkElement, INotifyPropertyChanged
    {
        public static readonly DependencyProperty TotalBytesProperty =
            DependencyProperty.Register("TotalBytes", typeof(long), typeof(ContentCategory), new FrameworkPropertyMetadata(0L));

        public long TotalBytes
        {
            get { return (long)GetValue(TotalBytesProperty); }
            set { SetValue(TotalBytesProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
