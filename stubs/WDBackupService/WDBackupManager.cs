// Stand-in for the WDBackupService COM library's WDBackupManager: folder names of the backup errors, and the credentials of NAS shares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace WDBackupService
{
    [ComVisible(true)]
    [Guid("81213AB4-5937-4340-88CD-66B4BC80DF73")]
    [ClassInterface(ClassInterfaceType.None)]
    public class WDBackupManager
    {
        // share -> user and password, for the backups to reach a NAS destination.
        internal static readonly Dictionary<string, string[]> Credentials = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The folder that the backup service numbered when it recorded an error in it; empty when unknown.</summary>
        public string GetDirectory(string volume, long directoryId)
        {
            string[] entry = BackupService.FolderOf(directoryId);
            return entry != null && string.Equals(entry[0], volume, StringComparison.OrdinalIgnoreCase) ? entry[1] : string.Empty;
        }

        public void NetCredentials(string share, string domain, string user, string password)
        {
            lock (Credentials)
            {
                Credentials[share] = new string[] { string.IsNullOrEmpty(domain) ? user : domain + "\\" + user, password };
            }
        }
    }
}
