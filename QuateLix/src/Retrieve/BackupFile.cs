using System;
using System.Collections.Generic;
using System.Text;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// A backed-up file of a folder, with its versions (instance 0 is the newest). Checking it adds
    /// its original path to BackupSet.IncludedFiles, unchecking it under an included folder to
    /// BackupSet.ExcludedFiles; CurrentInstance is the version that a retrieve copies.
    /// </summary>
    public class BackupFile : RetrieveItem, IComparable<BackupFile>
    {
        private List<BackupFileInstance> _instances = new List<BackupFileInstance>();

        public BackupFile(BackupDirectory parent)
        {
            Parent = parent;
            Indent = (Parent != null) ? (Parent.Indent + 1) : 0;
            IsExpandable = false;
        }

        /// <summary>
        /// The folder in the store that holds the file's versions.
        /// </summary>
        public string StorePath { get; set; }

        public IList<BackupFileInstance> Instances
        {
            get { return _instances; }
        }

        public ushort CurrentInstance { get; set; }

        /// <summary>
        /// Size of the version that is to be retrieved.
        /// </summary>
        public long Bytes
        {
            get { return (CurrentInstance < _instances.Count) ? _instances[CurrentInstance].Bytes : 0; }
        }

        /// <summary>
        /// The file's original full path, the key of BackupSet's file lists.
        /// </summary>
        public string SourceName
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                GetOriginalSourceLocation(sb);
                return sb.ToString();
            }
        }

        public void InsertInstance(BackupFileInstance instance)
        {
            _instances.Add(instance);
        }

        public int CompareTo(BackupFile other)
        {
            return Name.CompareTo(other.Name);
        }

        /// <summary>
        /// An explicit entry decides; otherwise the file follows its folder.
        /// </summary>
        public override bool? IsChecked
        {
            get
            {
                lock (BackupSet.SyncRoot)
                {
                    string fullpath = SourceName;

                    if (BackupSet.IncludedFiles.ContainsKey(fullpath))
                    {
                        return true;
                    }
                    else if (BackupSet.ExcludedFiles.ContainsKey(fullpath))
                    {
                        return false;
                    }

                    return (Parent != null) && Parent.IsIncluded;
                }
            }

            // As for folders, an entry is recorded only where it differs from what the folder
            // implies.
            set
            {
                lock (BackupSet.SyncRoot)
                {
                    if (value.HasValue)
                    {
                        string fullpath = SourceName;
                        bool parentIncluded = (Parent != null) && Parent.IsIncluded;

                        if (value.Value)
                        {
                            BackupSet.ExcludedFiles.Remove(fullpath);
                            if (!parentIncluded && !BackupSet.IncludedFiles.ContainsKey(fullpath))
                            {
                                BackupSet.IncludedFiles.Add(fullpath, this);
                            }
                        }
                        else
                        {
                            BackupSet.IncludedFiles.Remove(fullpath);
                            if (parentIncluded && !BackupSet.ExcludedFiles.ContainsKey(fullpath))
                            {
                                BackupSet.ExcludedFiles.Add(fullpath, this);
                            }
                        }
                    }
                }

                OnPropertyChanged("IsChecked");
            }
        }

        public override bool IsIncluded
        {
            get { return IsChecked == true; }
        }
    }
}
