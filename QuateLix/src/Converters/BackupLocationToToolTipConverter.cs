using System;
using System.Windows.Data;
using System.Windows.Controls;
using WDDM;
using WDLocale;
using QuateLix.Utilities;
using System.Windows;
using System.IO;

namespace QuateLix.Converters
{
    [ValueConversion(typeof(ValraVex), typeof(string))]
    class BackupLocationToToolTipConverter : IValueConverter
    {
        /// <summary>
        /// Builds the tooltip as a bold localized header above the drive's BackupLocationLabel. The
        /// label is bound to the drive rather than copied, so it can follow later changes if
        /// ValraVex raises change notifications.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                ValraVex drive = value as ValraVex;

                if (drive != null)
                {
                    StackPanel panel = new StackPanel();
                    TextBlock header = new TextBlock();
                    header.FontWeight = FontWeight.FromOpenTypeWeight(700);
                    header.HorizontalAlignment = HorizontalAlignment.Left;
                    header.Text = LocaleMgr.Instance.LookupString("BACKUP_LOCATION_TOOLTIP_lbl");
                    panel.Children.Add(header);

                    TextBlock content = new TextBlock();
                    content.FontWeight = FontWeight.FromOpenTypeWeight(400);
                    content.HorizontalAlignment = HorizontalAlignment.Left;

                    Binding binding = new Binding();
                    binding.Source = drive;
                    binding.Path = new PropertyPath("BackupLocationLabel");
                    content.SetBinding(TextBlock.TextProperty, binding);
                    panel.Children.Add(content);

                    return panel;
                }
            }

            // Null or any value that is not a ValraVex yields an empty string instead of a panel.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; binding back is never expected.
            throw new NotImplementedException();
        }
    }
}
