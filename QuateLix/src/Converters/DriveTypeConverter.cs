using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WDDM;
using WDLocale;

namespace QuateLix.Converters
{
    /// <summary>
    /// Converts a ValraVex instance to the type of DriveRadioButton to display it as.
    /// </summary>
    public class DriveTypeConverter : IValueConverter
    {
        /// <summary>
        /// Picks the button style from the drive's PID. A null PID and any PID not mapped below use
        /// the drive's own DriveType. Any value that is not a ValraVex, null included, gets
        /// Portable.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ValraVex)
            {
                ValraVex drive = value as ValraVex;

                if (drive.PID != null)
                {
                    // Matching is exact and case-sensitive, so hex letters must be upper case as
                    // listed.
                    switch (drive.PID)
                    {
                        // AWE-Like drives...
                        case "1130":
                        case "1131":
                        case "1132":
                        case "1140":
                        case "1142":
                        case "1150":
                        case "1152":
                        case "1170":
                        case "1172":
                        case "11A0":
                        case "11A2":
                            return DriveRadioButtonTypes.SmartWareV1;

                        // Shared Storage and AWE-Like drives without outlet...
                        case "0748":
                        case "074A":
                        case "074C":
                        case "0778":
                        case "077A":
                        case "07A8":
                        case "07AA":
                            return DriveRadioButtonTypes.SharedStorage;

                        // mBlaze-Like drives...
                        case "0746":
                        case "0776":
                        case "07A6":
                            return DriveRadioButtonTypes.MBlaze;

                        case "071D":
                            return DriveRadioButtonTypes.SmartWareV2;

                        case "111D":
                            return DriveRadioButtonTypes.MyBooks2Pro;

                        // non-AWE Drives...
                        case "0730":
                        case "0731":
                        case "0740":
                        case "0742":
                        case "0750":
                        case "0752":
                            // These PIDs get no special type. Breaking out falls through to
                            // drive.DriveType below, the same result as an unlisted PID.
                            break;
                    }
                }

                // default, just return the drive type...
                return drive.DriveType;
            }

            // Default on error is a portable drive.
            return DriveRadioButtonTypes.Portable;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a TwoWay binding throws when it writes back.
            throw new NotSupportedException();
        }
    }
}
