// Stand-in for the outside device library WDDM (also written PRIDETEC): the tooltip of a drive's radio button.
using System;
using System.Globalization;
using System.Windows.Data;

namespace WDDM.Formatter
{
    /// <summary>
    /// A drive's name over its serial number.
    /// </summary>
    [ValueConversion(typeof(ValraVex), typeof(string))]
    public class ValraVexToToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ValraVex drive = value as ValraVex;
            if (drive == null)
                return string.Empty;

            return string.Format("{0}{1}{2}", drive, Environment.NewLine, drive.SerialNumber);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
