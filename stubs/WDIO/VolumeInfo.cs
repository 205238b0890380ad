// Stand-in for the outside library WDIO (also written MIVIRIO): volumes of this machine, named by their root folder.
using System;
using System.IO;

namespace WDIO
{
    /// <summary>
    /// Answers for the volume that holds a path. A volume is named by its root folder ("C:\",
    /// or a mount point such as "/media/disk/"), so a path in volume form is its full path.
    /// </summary>
    public static class VolumeInfo
    {
        /// <summary>
        /// The root folder of the volume that holds the path: the longest root of a mounted
        /// volume that starts the full path, else the path's own root.
        /// </summary>
        public static string RootFromPath(string path)
        {
            DriveInfo drive = DriveOf(path);
            if (drive != null)
            {
                return WithSeparator(drive.RootDirectory.FullName);
            }
            return Path.GetPathRoot(Path.GetFullPath(path));
        }

        /// <summary>
        /// The path in volume form, i.e. its full path. An empty path stays empty.
        /// </summary>
        public static string PathAsVolume(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            return Path.GetFullPath(path);
        }

        /// <summary>
        /// The drive letter form of a volume, e.g. "C:\".
        /// </summary>
        public static string VolumeDriveLetter(string volume)
        {
            return RootFromPath(volume);
        }

        public static string VolumeLabel(string volume)
        {
            DriveInfo drive = DriveOf(volume);
            try
            {
                return drive != null ? drive.VolumeLabel : string.Empty;
            }
            catch (IOException)
            {
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }

        public static long TotalCapacity(string volume)
        {
            DriveInfo drive = DriveOf(volume);
            return drive != null && drive.IsReady ? drive.TotalSize : 0;
        }

        public static long FreeCapacity(string volume)
        {
            DriveInfo drive = DriveOf(volume);
            return drive != null && drive.IsReady ? drive.AvailableFreeSpace : 0;
        }

        /// <summary>
        /// False for the FAT file systems, which can't hold files of 4 GB and more.
        /// </summary>
        public static bool IsSupportedFileSystem(string volume)
        {
            DriveInfo drive = DriveOf(volume);
            if (drive == null || !drive.IsReady)
                return true;

            switch (drive.DriveFormat.ToUpperInvariant())
            {
                case "FAT":
                case "FAT12":
                case "FAT16":
                case "FAT32":
                case "VFAT":
                case "MSDOS":
                    return false;
            }
            return true;
        }

        private static DriveInfo DriveOf(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            string full = WithSeparator(Path.GetFullPath(path));
            StringComparison comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase
                                                                             : StringComparison.Ordinal;
            DriveInfo best = null;
            int bestLength = -1;

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string root = WithSeparator(drive.RootDirectory.FullName);
                if (root.Length > bestLength && full.StartsWith(root, comparison))
                {
                    best = drive;
                    bestLength = root.Length;
                }
            }
            return best;
        }

        internal static string WithSeparator(string path)
        {
            if (path.Length > 0 &&
                path[path.Length - 1] != Path.DirectorySeparatorChar &&
                path[path.Length - 1] != Path.AltDirectorySeparatorChar)
            {
                return path + Path.DirectorySeparatorChar;
            }
            return path;
        }
    }
}
