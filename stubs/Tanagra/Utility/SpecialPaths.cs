// Stand-in for the outside engine Tanagra: SpecialPaths, the folder tokens of the rules ([MyPictures]\sub...).
using System;
using System.IO;

namespace Tanagra.Utility
{
    public static class SpecialPaths
    {
        public enum CSIDL
        {
            CSIDL_COMMON_DOCUMENTS = 0x2E
        }

        public static string GetSpecialPath(CSIDL csidl)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        }

        /// <summary>
        /// A path that starts with a known [token] gets that folder in its place; another path is
        /// returned as it is. An unknown token or an empty path throws ArgumentException.
        /// </summary>
        public static string GetSpecialPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Empty path");
            }
            if (path[0] != '[')
            {
                return path;
            }
            int end = path.IndexOf(']');
            string folder = end < 0 ? null : Folder(path.Substring(1, end - 1));
            if (folder == null)
            {
                throw new ArgumentException("Unknown special path " + path);
            }
            return folder + ConfigManager.Local(path.Substring(end + 1));
        }

        private static string Folder(string token)
        {
            switch (token)
            {
                case "MyDocuments": return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                case "MyPictures": return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                case "MyMusic": return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                case "MyVideos": return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                case "Desktop": return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                case "Favorites": return Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
                case "CurrentUserFolder": return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                case "Temp": return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
                case "ProgramFilesx86": return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                case "AllUsersFolder": return Environment.GetEnvironmentVariable("ALLUSERSPROFILE") ?? string.Empty;
                case "WindowsMailFolder":
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows Mail");
                default: return null;
            }
        }
    }
}
