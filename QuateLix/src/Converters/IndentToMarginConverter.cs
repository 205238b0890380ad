/*
 * Turns an indent level into a left margin of 14 units per level, with the other sides zero.
 */
using System;
using System.Windows.Data;

namespace QuateLix.Converters
{
    internal class IndentToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int intValue = System.Convert.ToInt32(value);
            // A value of 3 gives Thickness(42, 0, 0, 0); a null value converts to 0 and so gives
            // no margin.
            return new System.Windows.Thickness(intValue * 14, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
