using System.IO;

namespace QuateLix.Utilities
{
    /// <summary>
    /// The strings of the Windows Forms screens, from the same locale table as the WPF program's
    /// (Locale\&lt;culture&gt;.lproj\Strings.txt, read by WDLocale). A key the table lacks comes
    /// back as is.
    /// </summary>
    public static class LocaleMgr
    {
        /// <summary>
        /// The name of the locale folder in use, as "en_US.lproj".
        /// </summary>
        public static string CultureName
        {
            get { return Path.GetFileName(WDLocale.LocaleMgr.Instance.LocaleDir); }
        }

        public static string LookupStringResource(string key)
        {
            return WDLocale.LocaleMgr.Instance.LookupString(key);
        }

        /// <summary>
        /// The text of the key with {0}, {1}... filled in from args.
        /// </summary>
        public static string LookupStringResource(string key, params object[] args)
        {
            return string.Format(LookupStringResource(key), args);
        }
    }
}
