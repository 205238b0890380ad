/*
 * Carries byte and file counts for one category to TotalEvent handlers, split into total,
 * completed and pending, along with a last-backup-date string and a selection flag. Every property
 * stays settable after construction.
 */
using System;

namespace QuateLix.Gartelix
{
    public class TotalEventArgs : EventArgs
    {
        /// <summary>
        /// Older form without completed counts: it sets them to zero and leaves LastBackupDate null
        /// and Selected false.
        /// </summary>
        [Obsolete]
        public TotalEventArgs(string categoryId, long totalBytes, long totalFiles, long pendingBytes, long pendingFiles)
        {
            CategoryID = categoryId;
            TotalBytes = totalBytes;
            TotalFiles = totalFiles;
            CompletedBytes = 0;
            CompletedFiles = 0;
            PendingBytes = pendingBytes;
            PendingFiles = pendingFiles;
            
        }

        public TotalEventArgs(string categoryId, long totalBytes, long totalFiles, long completedBytes, long completedFiles, long pendingBytes, long pendingFiles, string lastBackupDate, bool selected)
        {
            CategoryID = categoryId;
            TotalBytes = totalBytes;
            TotalFiles = totalFiles;
            CompletedBytes = completedBytes;
            CompletedFiles = completedFiles;
            PendingBytes = pendingBytes;
            PendingFiles = pendingFiles;
            LastBackupDate = lastBackupDate;
            Selected = selected;
        }

        /// <summary>
        /// Starts with zeroed counts and empty strings, so the strings stay non-null until a caller
        /// sets them.
        /// </summary>
        public TotalEventArgs()
        {
            CategoryID = string.Empty;
            TotalBytes = 0;
            TotalFiles = 0;
            CompletedBytes = 0;
            CompletedFiles = 0;
            PendingBytes = 0;
            PendingFiles = 0;
            LastBackupDate = string.Empty;
            Selected = false;
        }

        public string CategoryID { get; set; }
        public string LastBackupDate { get; set; }
        public long TotalBytes { get; set; }
        public long TotalFiles { get; set; }
        public long CompletedBytes { get; set; }
        public long CompletedFiles { get; set; }

        public long PendingBytes { get; set; }
        public long PendingFiles { get; set; }

        public bool Selected { get; set; }
    }
}
