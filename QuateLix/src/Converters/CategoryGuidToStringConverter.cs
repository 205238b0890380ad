/*
 * One-way WPF converter that turns a category identifier into a localized display name. It
 * compares the value's text, ignoring case, against six fixed GUID strings and returns the
 * matching LocaleMgr lookup; any other value comes back as its own text. The same six strings are
 * used as category keys in RulesEngineProxy.
 */
using System;
using System.Windows.Data;
using WDLocale;


namespace QuateLix.Converters
{
    /// <summary>
    /// Custom converter to convert a backup category guid to a displayable string
    /// </summary>
    public class CategoryGuidToStringConverter : IValueConverter
    {
        #region Protected Members

        #endregion Protected Members

        #region Interface IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A System.Guid formats here as lowercase hyphenated text without braces, which
            // matches the literals below; braced text such as "{...}" would match none of them and
            // be returned unchanged.
            string strValue = value.ToString();

             if ( 0 == string.Compare( "f3bc90b5-6f14-41d3-abab-35bd837b3b6b", strValue, true ) )
             {
                return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_DOCUMENTS");
             }

            if ( 0 == string.Compare( "64922e64-4c9a-45bc-bc84-b889fc50553c", strValue, true ) )
             {
                return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MAIL");
            }

            if ( 0 == string.Compare( "631e23d7-b381-44d5-8201-4204fe508cf3", strValue, true ) )
            {
                return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MOVIES");
            }

            if ( 0 == string.Compare( "891fd160-92b3-4c13-bcdb-6688053906ff", strValue, true ) )
            {
                return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MUSIC");
            }

            if ( 0 == string.Compare( "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6", strValue, true ) )
            {
               return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_OTHER");
            }

            if ( 0 == string.Compare( "5de283e7-7e31-4c19-800a-0edf9cee3664", strValue, true ) )
            {
                return LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_PICTURES");
            }

             // Fallback for unknown identifiers, so the UI shows the raw text instead of failing.
             return strValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion Interface IValueConverter
    }
}
