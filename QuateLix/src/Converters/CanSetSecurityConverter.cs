/*
 * Combines the values of a MultiBinding into one boolean by AND-ing every value that is a Boolean
 * and skipping all others, null included.
 */
using System;
using System.Windows.Data;	// MultiBinding

namespace QuateLix.Converters
{
	class CanSetSecurityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{ 
            bool enabled = true;
            // With no Boolean among the values, an empty array included, the result stays true;
            // {true, "x", false} gives false.
            foreach (object value in values)
            {
                if (value is Boolean)
                {
                    enabled &= System.Convert.ToBoolean(value);
                }
            }

            return enabled;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{ 
			throw new NotSupportedException(); 
		}
	}
}
