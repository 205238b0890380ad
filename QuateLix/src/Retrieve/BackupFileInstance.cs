using System;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// One stored version of a backed-up file. Checking a version makes it the one its file
    /// retrieves.
    /// </summary>
    public class BackupFileInstance : RetrieveItem
    {
        public BackupFileInstance(BackupFile parent, short index)
        {
            Parent = parent;
            Index = index;
            Indent = (parent != null) ? (parent.Indent + 1) : 0;
            IsExpandable = false;
        }

        public short Index { get; private set; }
        public long Bytes { get; set; }
        /// <summary>
        /// File attribute bits (the store hands them as uint, the restore code as int).
        /// </summary>
        public long Attributes { get; set; }
        /// <summary>
        /// FILETIME values.
        /// </summary>
        public ulong Created { get; set; }
        public ulong Modified { get; set; }

        public override bool? IsChecked
        {
            get
            {
                BackupFile file = Parent as BackupFile;
                return (file != null) && file.CurrentInstance == Index;
            }
            set
            {
                BackupFile file = Parent as BackupFile;
                if (file != null && value == true)
                {
                    file.CurrentInstance = (ushort)Index;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public override bool IsIncluded
        {
            get { return Parent != null && Parent.IsIncluded; }
        }
    }
}
