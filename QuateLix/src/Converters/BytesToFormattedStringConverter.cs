using System;
using System.Windows.Data;
using QuateLix.Utilities;

namespace QuateLix.Converters
{
    /// <summary>
    /// Converts a byte value to a user displayable, formatted string value (ex: "999.99 MB"; "9.99 TB").
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class BytesToFormattedStringConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a boxed long. A boxed int or null makes the cast throw rather than
        /// convert.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert the input value to a long.
            long totalBytes = (long)value;

            // Convert the long value to a formatted, displayable string.
            return SizeConverter.TotalString(totalBytes, "#0.00");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way in practice: any edited text maps back to zero bytes.
            return 0L;
        }
    }
}
