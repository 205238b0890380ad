// Stand-in for the outside engine Tanagra: Blacklist, names of files and folders (wildcards allowed) that are never backed up.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Tanagra.DataClad.Utility
{
    public class Blacklist
    {
        private static readonly Blacklist instance = new Blacklist();
        private Regex[] patterns = new Regex[0];

        public static Blacklist Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// One name a line; empty lines and lines starting with '#' are skipped.
        /// </summary>
        public static string[] LoadFromFile(string path)
        {
            List<string> names = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                string name = line.Trim();
                if (name.Length > 0 && name[0] != '#')
                {
                    names.Add(name);
                }
            }
            return names.ToArray();
        }

        public void Set(string[] names)
        {
            List<Regex> list = new List<Regex>();
            foreach (string name in names)
            {
                list.Add(Wildcard(name));
            }
            patterns = list.ToArray();
        }

        public bool Contains(string name)
        {
            foreach (Regex pattern in patterns)
            {
                if (pattern.IsMatch(name))
                {
                    return true;
                }
            }
            return false;
        }

        internal static Regex Wildcard(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }
    }
}
