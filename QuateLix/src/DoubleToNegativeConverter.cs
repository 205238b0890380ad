/*
 * WPF binding converter that always yields a non-positive double toward the target and a
 * non-negative one back toward the source.
 */
using System;
using System.Windows.Data;


namespace QuateLix
{
    public class DoubleToNegativeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both 3.5 and -3.5 become -3.5; ConvertBack turns either into 3.5.
            return (Math.Abs((double)value) * -1);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Math.Abs((double)value);
        }

        #endregion
    }
}
