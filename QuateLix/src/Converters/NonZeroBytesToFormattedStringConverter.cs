using System;
using System.Windows.Data;
using QuateLix.Utilities;

namespace QuateLix.Converters
{
    /// <summary>
    /// Converts a byte value to a user displayable, formatted string value (ex: "999.99 MB"; "9.99 TB").
    /// Only non-zero values result in a string value.
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class NonZeroBytesToFormattedStringConverter : IValueConverter
    {
        /// <summary>
        /// As with BytesToFormattedStringConverter, the value must be a boxed long or the cast
        /// throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert the input value to a long.
            long totalBytes = (long)value;
            // Zero and negative counts give an empty string, so the bound text shows nothing
            // instead of a size.
            if (totalBytes <= 0)
                return string.Empty;

            // Convert the long value to a formatted, displayable string.
            return SizeConverter.TotalString(totalBytes, "#0.00");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0L;
        }
    }
}
