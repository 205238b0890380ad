// Stand-in for the outside device library WDDM (also written PRIDETEC): hiding an element while a flag is set.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WDDM.Formatter
{
    /// <summary>
    /// Collapsed when the value XOR the parameter (false when absent) is true, else Visible.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class XorBooleanToVisibilityCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool flag = value is bool && (bool)value;
            bool invert = parameter != null && bool.Parse(parameter.ToString());

            return flag ^ invert ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
