// Stand-in for the outside engine Tanagra: PathSpec, one path of a rule with its extension filters and exceptions.
using System;

namespace Tanagra.Utility
{
    [Serializable]
    public class PathSpec
    {
        private string path;
        private bool subFolders;
        private string owner;
        private string[] filters;
        private string[] exceptions;

        public PathSpec(string path, bool subFolders, string owner, string[] filters, string[] exceptions)
        {
            this.path = path;
            this.subFolders = subFolders;
            this.owner = owner;
            this.filters = filters;
            this.exceptions = exceptions;
        }

        public string Path { get { return path; } }
        public bool SubFolders { get { return subFolders; } }
        public string[] Filters { get { return filters; } }
        public string[] Exceptions { get { return exceptions; } }

        /// <summary>
        /// True when child is the folder parent or lies in it (case ignored, either separator).
        /// </summary>
        public static bool PathContainsPath(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent) || string.IsNullOrEmpty(child))
            {
                return false;
            }
            return AsFolder(child).StartsWith(AsFolder(parent), StringComparison.OrdinalIgnoreCase);
        }

        private static string AsFolder(string path)
        {
            path = ConfigManager.Local(path);
            return path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? path : path + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
