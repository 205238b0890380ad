using System;
using System.Windows.Data;
using QuateLix.Utilities;

namespace QuateLix.Converters
{
    /// <summary>
    /// Converts an Int64 to a formatted string (ex: ToString("0.00") )
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class Int64ToFormatedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert the input value to a long.
            long totalBytes = (long)value;
            // ConverterParameter may hold a .NET numeric format, e.g. "N0" turns 1234567 into
            // "1,234,567". A null or empty parameter falls back to plain ToString. Both use the
            // thread's current culture, not the culture argument.
            string formatString = parameter as string;
            if (!string.IsNullOrEmpty(formatString))
                return totalBytes.ToString(formatString);
            return totalBytes.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0L;
        }
    }
}
