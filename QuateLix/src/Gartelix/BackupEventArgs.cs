/*
 * Carries a backup status code and an optional destination string to BackupEvent handlers; both
 * are fixed at construction and read-only afterwards, and the one-argument constructor leaves the
 * destination as an empty string.
 */
using System;


namespace QuateLix.Gartelix
{
    public class BackupEventArgs : EventArgs
    {
        protected BackupStatusCode _status;
        protected string _destination = string.Empty; // this can be blank string for no_bytes, no_files, fail_fast
        public BackupEventArgs(BackupStatusCode status)
        {
            _status = status;
        }

        public BackupEventArgs(BackupStatusCode status, string destination)
        {
            _status = status;
            _destination = destination;
        }

        public string Destination
        {
            get
            {
                return _destination;
            }
        }

        public BackupStatusCode StatusCode
        {
            get
            {
                return _status;
            }
        }
    }
}
