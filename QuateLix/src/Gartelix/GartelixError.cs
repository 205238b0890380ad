using Tanagra.DataClad.Utility;

namespace QuateLix.Gartelix
{
    /// <summary>
    /// A file or folder that a plan's last backup pass failed on, with its size in bytes (0 for a folder).
    /// </summary>
    public class GartelixError
    {
        public GartelixError(AutoBackupErrorItem item, ulong size)
        {
            FileName = item.FileName;
            Size = size;
        }

        public string FileName { get; private set; }

        public ulong Size { get; private set; }
    }
}
