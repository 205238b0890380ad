// Stand-in for the outside library WDLocale (also written LormeVia): the strings of the screens in the user's language.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace WDLocale
{
    /// <summary>
    /// Looks strings up in the table Strings.txt of LocaleDir: the folder Locale\&lt;culture&gt;.lproj
    /// (as en_US.lproj) beside the program for the user's language, else Locale\en_US.lproj. The table holds one
    /// KEY=text a line; lines that start with # are comments. A key it lacks comes back as is.
    /// </summary>
    public class LocaleMgr
    {
        private const string DefaultCulture = "en_US.lproj";
        private const string TableName = "Strings.txt";

        private static readonly object _sync = new object();
        private static LocaleMgr _instance;

        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>(StringComparer.Ordinal);

        private LocaleMgr()
        {
            string locales = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Locale");

            LocaleDir = Path.Combine(locales, CultureInfo.CurrentUICulture.Name.Replace('-', '_') + ".lproj");
            if (!File.Exists(Path.Combine(LocaleDir, TableName)))
            {
                LocaleDir = Path.Combine(locales, DefaultCulture);
            }

            string table = Path.Combine(LocaleDir, TableName);
            if (File.Exists(table))
            {
                foreach (string line in File.ReadAllLines(table, Encoding.UTF8))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0 && !line.StartsWith("#", StringComparison.Ordinal))
                    {
                        _strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
                    }
                }
            }
        }

        public static LocaleMgr Instance
        {
            get
            {
                lock (_sync)
                {
                    if (_instance == null)
                        _instance = new LocaleMgr();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// The folder of the files for the user's language (its string table, license, help).
        /// </summary>
        public string LocaleDir { get; private set; }

        /// <summary>
        /// The font this system shows its messages in.
        /// </summary>
        public FontFamily Font
        {
            get { return SystemFonts.MessageFontFamily; }
        }

        public string LookupString(string key)
        {
            string text;
            return _strings.TryGetValue(key, out text) ? text : key;
        }
    }
}
