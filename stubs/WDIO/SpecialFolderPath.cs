// Stand-in for the outside library WDIO (also written MIVIRIO): the special folders of this machine.
using System;
using System.IO;

namespace WDIO
{
    /// <summary>
    /// Special folders, each ending with a separator; empty where this system has none.
    /// </summary>
    public static class SpecialFolderPath
    {
        /// <summary>
        /// The profile folder of the current user ("C:\Users\name\").
        /// </summary>
        public static string CurrentUser()
        {
            return Folder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        }

        /// <summary>
        /// The folder that holds the users' profiles ("C:\Users\", once "C:\Documents and Settings\").
        /// </summary>
        public static string DocumentsAndSettings()
        {
            string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return string.IsNullOrEmpty(profile) ? string.Empty : Folder(Path.GetDirectoryName(profile.TrimEnd(Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// The profile shared by all users ("C:\Users\Public\").
        /// </summary>
        public static string PublicFolder()
        {
            string folder = Environment.GetEnvironmentVariable("PUBLIC");
            if (string.IsNullOrEmpty(folder))
            {
                string profiles = DocumentsAndSettings();
                folder = string.IsNullOrEmpty(profiles) ? string.Empty : Path.Combine(profiles, "Public");
            }
            return Folder(folder);
        }

        public static string ProgramData()
        {
            return Folder(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        }

        public static string ProgramFiles()
        {
            return Folder(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
        }

        public static string ProgramFilesx86()
        {
            return Folder(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86));
        }

        public static string SystemRoot()
        {
            return Folder(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
        }

        private static string Folder(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : VolumeInfo.WithSeparator(path);
        }
    }
}
