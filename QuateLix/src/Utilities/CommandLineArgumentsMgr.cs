using System;
using System.Collections.Generic;

namespace QuateLix.Utilities
{
    /// <summary>
    /// The KEY=VALUE arguments of the command line (for example TASK=PREBACKUP DRIVE=E); keys ignore case.
    /// Values set while running replace or add to them.
    /// </summary>
    public static class CommandLineArgumentsMgr
    {
        private static Dictionary<string, string> _arguments;
        private static readonly object syncRoot = new object();

        private static Dictionary<string, string> Arguments
        {
            get
            {
                lock (syncRoot)
                {
                    if (_arguments == null)
                    {
                        _arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        string[] args = Environment.GetCommandLineArgs();
                        // The first one is the program itself.
                        for (int i = 1; i < args.Length; i++)
                        {
                            int separator = args[i].IndexOf('=');
                            if (separator > 0)
                            {
                                _arguments[args[i].Substring(0, separator).Trim()] = args[i].Substring(separator + 1).Trim();
                            }
                        }
                    }
                    return _arguments;
                }
            }
        }

        public static string Lookup(string key)
        {
            return Lookup(key, string.Empty);
        }

        public static string Lookup(string key, string defaultValue)
        {
            string value;
            lock (syncRoot)
            {
                if (Arguments.TryGetValue(key, out value))
                {
                    return value;
                }
            }
            return defaultValue;
        }

        public static void SetKeyValue(string key, string value)
        {
            lock (syncRoot)
            {
                Arguments[key] = value;
            }
        }
    }
}
