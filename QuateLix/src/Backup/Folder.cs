/*
 * Models one directory as a node of a lazily built folder tree whose check state is read from and
 * written to the shared RulesEngineProxy.Singleton rule set, with every call to that engine made
 * under a lock on the singleton. Setting Path derives a separator-terminated source path and a
 * DirectoryInfo, then reads the node's inclusion state from the rules engine. Setting IsExpanded
 * to true fills Folders once with accessible, non-reparse, non-blacklisted subdirectories, each
 * sharing the parent's FileFolderDisplay and indented one level deeper. Setting IsSelected writes
 * an include or exclude rule for the node and flags the display as dirty. Display, Icon and the
 * automation names are fetched from shell calls on every read.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Drawing;
using System.IO;
using System.Text;

namespace QuateLix.Backup
{
    #region Folder
    /// <summary>
    /// A folder node of the backup folder tree
    /// </summary>
    public class Folder : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Owner display shared by every node of the tree; it supplies the Destination used in rule
        /// calls and receives the dirty flag after a selection change.
        /// </summary>
        private FileFolderDisplay _fileFolderDisplay;

        /// <summary>
        /// Null until Expand builds it, and reset to null by ClearFolders so that the next
        /// expansion lists the directory again.
        /// </summary>
        private ObservableCollection<Folder> _folders;

        /// <summary>
        /// Source path with backslash terminator.
        /// 
        /// Examples:
        /// C:\ = C:\
        /// D: = D:\
        /// D:\ = D:\
        /// "" = ""
        /// </summary>
        private string _sourcePath;

        /// <summary>
        /// Info for the Folder
        /// </summary>
        private DirectoryInfo _info;

        /// <summary>
        /// Path of the Folder
        /// </summary>
        private string _path;

        /// <summary>
        /// IsExpanded for the Folder
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Starts unchecked; null stands for the indeterminate state, which the IsSelected setter
        /// replaces with true on the next write.
        /// </summary>
        private bool? _isSelected = false;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Path must be set afterwards; UpdateSelectionStatus skips the rules query while the
        /// display is null.
        /// </summary>
        public Folder(FileFolderDisplay ffd)
        {
            _fileFolderDisplay = ffd;
        }

        #endregion Constructor

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion INotifyPropertyChanged

        /// <summary>
        /// Gets the Folders
        /// </summary>
        public ObservableCollection<Folder> Folders
        {
            get
            {
                return _folders;
            }

            private set
            {
                _folders = value;
            }
        }

        /// <summary>
        /// Clears the folders.  Used when expanding and collapsing to make sure
        /// that folders like C:\ PF(x86) don't provide an infinite list of children
        /// </summary>
        public void ClearFolders()
        {
            // No PropertyChanged is raised for Folders here.
            _folders = null;
        }

        /// <summary>
        /// Gets and sets the Path
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }

            set
            {

                _path = value;

                // The normalised volume form, not the raw Path, is the key later passed to the
                // rules engine.
                _sourcePath = WDIO.VolumeInfo.PathAsVolume(this.Path);

                // The separator is appended only when missing, so a path that already ends in one
                // is not doubled.
                if (!_sourcePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    _sourcePath = string.Format("{0}{1}", _sourcePath, System.IO.Path.DirectorySeparatorChar);
                }

                _info = new DirectoryInfo(Path);

                // Must run after _sourcePath and _info are set, because UpdateSelectionStatus
                // needs both; it sets _isSelected without raising PropertyChanged.
                UpdateSelectionStatus();
            }
        }

        public bool IsEnabled
        {
            get
            {
                FileAttributes attr;
                bool isEnabled;

                attr = (FileAttributes)WinApi.GetFileAttributes(Path);

                // Disable system and hidden folders
                bool isSystem = (attr & FileAttributes.System) == FileAttributes.System;
                bool isHidden = (attr & FileAttributes.Hidden) == FileAttributes.Hidden;

                isEnabled = !(isSystem || isHidden);

                // Exception is always root to support a blank list
                if (Path.Equals(Directory.GetDirectoryRoot(Path)))
                {
                    // Example: for C:\ GetDirectoryRoot returns C:\, so the drive root stays
                    // enabled even when it carries the Hidden or System bit.
                    isEnabled = true;
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Gets and sets the IsExpanded
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                _isExpanded = value; 

                // Only expanding does work; collapsing leaves any cached children in place.
                if (_isExpanded)
                {
                    Expand();
                }

                OnPropertyChanged("IsExpanded");
            }
        }


        public void Expand()
        {
            string[] folders;

            // Children are built once per cached list; a later expansion reuses them unless
            // ClearFolders ran in between.
            if (this._folders == null)
            {
                this._folders = new ObservableCollection<Folder>();
                // Listing this folder itself is outside the try, so an access error here
                // propagates to the caller.
                folders = Directory.GetDirectories(this.Path);

                foreach (string path in folders)
                {
                    try
                    {
                        path.ToLower();
                        // These listings act as access probes: a folder that cannot be read throws
                        // UnauthorizedAccessException and is skipped before any node is made for
                        // it.
                        Directory.GetDirectories(path);
                        Directory.GetFiles(path);


                        DirectoryInfo i = new DirectoryInfo(path);

                        // Reparse points such as junctions and symbolic links are not added as
                        // children.
                        if (i.Exists && (FileAttributes.ReparsePoint != (i.Attributes & FileAttributes.ReparsePoint)))
                        {
                            lock (RulesEngineProxy.Singleton)
                            {
                                // A blacklisted directory gets no node, so it is neither shown nor
                                // selectable here.
                                if (!RulesEngineProxy.Singleton.IsBlacklisted(path, string.Empty, BlacklistCheckTypes.DIRECTORIES))
                                {
                                    Folder f = new Folder(this._fileFolderDisplay);
                                    f.Path = path;
                                    // Path is set before the node is added, so the child's
                                    // selection state is already loaded from the rules engine.
                                    f.Indent = this.Indent + 1;

                                    this._folders.Add(f);
                                }
                            }
                        }

                    }
                    // Block directories we cannot access
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
        }

        public bool? IsSelected
        {
            get
            {
                return _isSelected;
            }

            // If the current state is null, any write makes it true; otherwise the written value
            // is stored. Example: null followed by a write of false yields true.
            set
            {
                // Prevent Indetereminate state
                _isSelected = (!_isSelected.HasValue) ? true : value;

                // Update the rule set, so subsequent Backup() will not back up
                // these folders.
                try
                {
                    lock (RulesEngineProxy.Singleton)
                    {
                        // The include flag is true only for a checked node; _sourcePath is the
                        // rule key, scoped to the current user and the display's destination.
                        RulesEngineProxy.Singleton.SetFileFolderRule(
                            Environment.UserName,
                            this._sourcePath,
                            null,
                            _fileFolderDisplay.Destination,
                            (this._isSelected == true ? true : false),
                            true);
                    }

                    // The dirty flag and the notification happen only when the rule call succeeds;
                    // on an exception _isSelected has already changed but no event is raised.
                    _fileFolderDisplay.FileFolderIsDirty = true;

                    OnPropertyChanged("IsSelected");
                }
                catch (Exception ex)
                {
                    QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }
        }

        public void UpdateSelectionStatus()
        {
            try
            {
                // Without a DirectoryInfo, an owner display or a source path there is nothing to
                // query, and the current state is kept.
                if (this._info != null && _fileFolderDisplay != null && !string.IsNullOrEmpty(this._sourcePath))
                {
                    lock (RulesEngineProxy.Singleton)
                    {
                        // The stored state comes directly from the engine's answer for this source
                        // path and the directory's attributes.
                        this._isSelected = RulesEngineProxy.Singleton.IsFileFolderIncluded(
                            Environment.UserName,
                            this._sourcePath,
                            null,
                            this._info.Attributes,
                            _fileFolderDisplay.Destination,
                            false);
                    }
                }

                if (_folders != null)
                {
                    // Recursion refreshes every descendant that has already been built; unexpanded
                    // children load their state later through their own Path setter.
                    foreach (Folder folder in _folders)
                    {
                        folder.UpdateSelectionStatus();
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so a failed query leaves _isSelected
                // unchanged.
                QuateLix.Utilities.ApplicationLog.Instance.LogEvent(ex.ToString());
            }
        }

        public string Display
        {
            get
            {
                WinApi.SHFILEINFO shfi = new WinApi.SHFILEINFO();
                uint att = WinApi.GetFileAttributes(Path);
                // The DisplayName flag makes the shell fill szDisplayName with the item's display
                // name, which is returned.
                WinApi.SHGetFileInfo(this.Path, 0, ref shfi, (uint)Marshal.SizeOf(shfi), WinApi.SHGFI.DisplayName);
                return shfi.szDisplayName;
            }
        }

        public string ExpanderAutomationName
        {
            get 
            {
                StringBuilder sb = new StringBuilder();
                // Only letters and digits are kept. Example: a display name of Local Disk (C:)
                // gives LocalDiskC_Expander.
                foreach (char c in this.Display)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        sb.Append(c);
                    }
                }

                return string.Format("{0}_{1}", sb.ToString(), "Expander");
             }
        }

        public string CheckBoxAutomationName
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Same filtering as ExpanderAutomationName with a CheckBox suffix, so both
                // controls for one folder share a prefix.
                foreach (char c in this.Display)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        sb.Append(c);
                    }
                }

                return string.Format("{0}_{1}", sb.ToString(), "CheckBox");
            }
        }

        /// <summary>
        /// Gets the Image for the Folder
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                ImageSource imageSource = null;

                WinApi.SHFILEINFO shfi = new WinApi.SHFILEINFO();

                // A zero return means no icon was obtained, and the property then yields null.
                if (IntPtr.Zero != WinApi.SHGetFileInfo(this.Path, 0, ref shfi, (uint)Marshal.SizeOf(shfi),
                    WinApi.SHGFI.Icon))
                {
                    // Icon.FromHandle does not take ownership, so disposing sysicon does not free
                    // the shell's handle.
                    using (System.Drawing.Icon sysicon = System.Drawing.Icon.FromHandle(shfi.hIcon))
                    {
                        // Creates an ImageSource
                        imageSource =
                            System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                            sysicon.Handle,
                            new Int32Rect(0, 0, sysicon.Width, sysicon.Height),
                            BitmapSizeOptions.FromEmptyOptions());
                    }
                    // The caller must release the icon handle that SHGetFileInfo returned; this
                    // happens only after the bitmap source has been created from it.
                    WinApi.DestroyIcon(shfi.hIcon);
                }
                return imageSource;
            }
        }

        /// <summary>
        /// Gets and sets the Indent for the Folder
        /// </summary>
        public int Indent
        {
            get;
            set;
        }

        public bool IsPropertyChangedWired
        {
            get
            {
                // True once any handler has subscribed.
                return null != this.PropertyChanged;
            }
        }

        public bool HasSubDirectories 
        {
            get
            {
                // Counts every subdirectory, including hidden, reparse-point and blacklisted ones
                // that Expand leaves out, and lets access errors propagate.
                string[] folders = Directory.GetDirectories(this.Path);
                return folders.Length > 0;
            }
        }

    }
    #endregion Folder
}
