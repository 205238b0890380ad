/*
 * WPF value converter that ignores its input and returns the running product's version formatted
 * into a localized label. It looks the version up from ComponentInfo using a fixed UpgradeCode and
 * the executing assembly. It works only one way.
 */
using System;
using System.Reflection;
using System.Windows.Data;
using WDLocale;
using WDUtilities;


namespace QuateLix.Converters
{
    /// <summary>
    /// Custom converter to convert an assembly version to a displayable string
    /// </summary>
    public class AssemblyVersionToStringConverter : IValueConverter
    {
        #region Protected Members

        /// <summary>
        /// Passed unchanged to ComponentInfo.GetProductVersion together with the executing
        /// assembly.
        /// </summary>
        protected string UpgradeCode = "{FA9A7E5F-22EE-4293-B0D9-3724E4439792}";

        #endregion Protected Members

        #region Interface IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string version = ComponentInfo.GetProductVersion( UpgradeCode, assembly );

            // The localized "ABOUT_LABEL_VERSION" string is used as the format, so it must contain
            // a {0} placeholder for the version to appear.
            return string.Format( LocaleMgr.Instance.LookupString("ABOUT_LABEL_VERSION"), version );
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion Interface IValueConverter
    }
}
