using System;

namespace QuateLix.Backup
{
    /// <summary>
    /// A file that the backup service could not back up. The folder is known by the number the
    /// service gave it (DirectoryIDtoFullPathConverter turns it into a path).
    /// </summary>
    public class BackupError
    {
        public long DirectoryID { get; set; }
        public string SourceVolume { get; set; }
        public string FileName { get; set; }
        public long Bytes { get; set; }
        public DateTime Modified { get; set; }
        /// <summary>
        /// HRESULT of the failure.
        /// </summary>
        public int ErrorCode { get; set; }
    }
}
