/*
 * Turns a bound BackupError into the full path of its directory for WPF display, caching the
 * result in static properties shared by every converter instance. A lookup runs only when the
 * error's directory ID or source volume differs from the cached pair. Otherwise, and for any value
 * that is not a BackupError, the last cached path is returned.
 */
using System;
using System.Windows.Data;
using System.Runtime.InteropServices;
using QuateLix.Backup;
using QuateLix.Utilities;

namespace QuateLix.Converters
{
    [ValueConversion(typeof(Int64), typeof(String))]
    public class DirectoryIDtoFullPathConverter : IValueConverter
    {
        public static string Source { get; private set; }
        public static string Volume { get; private set; }
        public static long LastDirectoryID { get; private set; }
        public static string LastDirectory { get; private set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var errorItem = value as BackupError;
            try
            {
                if (errorItem != null && (errorItem.DirectoryID != LastDirectoryID || errorItem.SourceVolume != Volume))
                {
                    // The ID and volume are cached before the lookup, so a failed lookup leaves an
                    // empty path that is reused for that pair without retrying.
                    LastDirectoryID = errorItem.DirectoryID;
                    Volume = errorItem.SourceVolume;
                    Source = WDIO.VolumeInfo.VolumeDriveLetter(Volume);
                    string dir = string.Empty;
                    try
                    {
                        var WDManager = (WDBackupService.WDBackupManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("81213AB4-5937-4340-88CD-66B4BC80DF73")));
                        dir = WDManager.GetDirectory(Volume, LastDirectoryID);
                    }
                    catch (Exception exp) { ApplicationLog.Instance.LogEvent(exp.ToString()); }
                    // Rewrites the volume name inside the returned path to the drive letter found
                    // above.
                    LastDirectory = dir.Replace(Volume, Source);
                }
            }
            catch
            {
            }
            return LastDirectory;
        }

        /// <summary>
        /// One-way converter: this always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
