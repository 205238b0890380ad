using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Media;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// One row of the restore list: a folder, a backed-up file or one version of a file. The
    /// selection it reports lives in BackupSet's shared lists.
    /// </summary>
    public abstract class RetrieveItem : INotifyPropertyChanged, IDisposable
    {
        #region EVENTS
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        public RetrieveItem Parent { get; set; }
        public string Name { get; set; }
        public int Indent { get; set; }
        public bool IsExpandable { get; set; }
        public bool IsDeleted { get; set; }

        protected bool _isExpanded;
        /// <summary>
        /// Raises "IsExpanded", on which the owning BackupSet adds or removes the child rows.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public virtual bool IsDirectory { get { return false; } }

        public virtual string DisplayName { get { return Name; } }

        public virtual ImageSource Icon { get { return null; } }

        /// <summary>
        /// The volume the tree was built from, found at the root.
        /// </summary>
        public virtual string SourceVolume()
        {
            return (Parent != null) ? Parent.SourceVolume() : string.Empty;
        }

        /// <summary>
        /// Prepends this item's part of the original path, then its parents' parts.
        /// </summary>
        public virtual void GetOriginalSourceLocation(StringBuilder sb)
        {
            sb.Insert(0, Name);
            if (Parent != null)
            {
                Parent.GetOriginalSourceLocation(sb);
            }
        }

        /// <summary>
        /// As GetOriginalSourceLocation, with the root's drive letter in place of its volume.
        /// </summary>
        public virtual void GetOriginalDriveLetterLocation(StringBuilder sb)
        {
            sb.Insert(0, Name);
            if (Parent != null)
            {
                Parent.GetOriginalDriveLetterLocation(sb);
            }
        }

        public virtual string PathReplaceRoot
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                GetOriginalDriveLetterLocation(sb);
                return sb.ToString();
            }
        }

        public virtual bool? IsChecked
        {
            get { return false; }
            set { }
        }

        public virtual bool IsIncluded
        {
            get { return false; }
        }

        /// <summary>
        /// A file's row is disposed when its folder collapses while BackupSet's lists still hold
        /// it for the totals and the retrieve, so its parent and versions are kept.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
