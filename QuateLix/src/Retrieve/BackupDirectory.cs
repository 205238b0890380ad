/*
 * A directory node in a browsable tree of backed-up files, whose checkbox state decides which
 * folders are restored. Each node builds its full source path by walking its Parent chain, and
 * that path is the key into the shared BackupSet include and exclude dictionaries, all accessed
 * under BackupSet.SyncRoot. A node with no explicit entry inherits its parent's state, and when no
 * state is determined, IsIndeterminate reports whether anything included lies below it.
 * ExpandDirectory fills Files and Folders on demand from the backup store COM object, and
 * CollapseDirectory releases the files again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuateLix.Retrieve
{
    public class BackupDirectory : RetrieveItem, IComparable<BackupDirectory>
    {
        #region ITreeItem:  Implementation

        public override bool IsDirectory { get { return true; } }

        /// <summary>
        /// Tears down the whole subtree recursively: the parent link is cleared, and every child
        /// file and folder is disposed before the lists are emptied.
        /// </summary>
        public override void Dispose()
        {
            Parent = null;

            foreach (BackupFile file in _files)
            {
                file.Dispose();
            }

            _files.Clear();

            foreach (BackupDirectory folder in _folders)
            {
                folder.Dispose();
            }

            _folders.Clear();
        }
        #endregion

        #region BackupDirectory

        public long TotalFiles     { get; set; }
        public long TotalBytes     { get; set; }
        public string StorePath    { get; set; }
        
        /// <summary>
        /// Walks up to the root and returns the root's Path, so every node in one tree reports the
        /// same volume.
        /// </summary>
        public override string SourceVolume()
        {
            if (Parent != null)
            {
                return Parent.SourceVolume();
            }

            return Path;
        }

        public string Path         { get; set; }
        public string SourcePath { 
            
            get 
            {
                StringBuilder sb = new StringBuilder();
                GetOriginalSourceLocation(sb);
                return sb.ToString();
            } 
        }

        /// <summary>
        /// Orders folders by Name only. InsertFolder's binary search depends on this, so two
        /// folders with the same name count as duplicates.
        /// </summary>
        public int CompareTo(BackupDirectory other)
        {
            return Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Prepends this node's Path and then recurses to the parent, which prepends its own, so
        /// the result reads root first. For example, a root Path of C:\ with a child Path of Data\
        /// gives C:\Data\.
        /// </summary>
        public override void GetOriginalSourceLocation(StringBuilder sb)
        {
            sb.Insert(0, Path);

            if (Parent != null)
            {
                Parent.GetOriginalSourceLocation(sb);
            }
        }

        /// <summary>
        /// Works like GetOriginalSourceLocation, except that the root contributes its Name instead
        /// of its Path, so the result differs from SourcePath only in its first segment.
        /// </summary>
        public override void GetOriginalDriveLetterLocation(StringBuilder sb)
        {
            sb.Insert(0, (Parent == null) ? Name : Path);

            if (Parent != null)
            {
                Parent.GetOriginalDriveLetterLocation(sb);
            }
        }

        public override string PathReplaceRoot
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                GetOriginalDriveLetterLocation(sb);
                return sb.ToString();
            }
        }
    
        /// <summary>
        /// Builds a new image on every read. It asks the shell for the icon of PathReplaceRoot and
        /// falls back to the bundled folder.png when the shell returns zero or anything throws.
        /// </summary>
        public override ImageSource Icon
        {
            get
            {
                ImageSource wpfIcon = null;
                try
                {
                    WinApi.SHFILEINFO shfi = new WinApi.SHFILEINFO();
                    IntPtr hImgLarge = WinApi.SHGetFileInfo(this.PathReplaceRoot, 0,
                                ref shfi,
                                (uint)System.Runtime.InteropServices.Marshal.SizeOf(shfi),
                                WinApi.SHGFI_ICON);

                    if (hImgLarge != IntPtr.Zero)
                    {
                        using (System.Drawing.Icon ico = System.Drawing.Icon.FromHandle(shfi.hIcon))
                        {
                            wpfIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(ico.Handle,
                                                                                       new Int32Rect(0, 0, ico.Width, ico.Height),
                                                                                       BitmapSizeOptions.FromEmptyOptions());
                        }

                        // SHGetFileInfo gives the caller ownership of the icon handle. The bitmap
                        // has already been copied from it, so the handle is destroyed here to
                        // avoid leaking it.
                        WinApi.DestroyIcon(shfi.hIcon);
                    }
                    else
                    {
                        BitmapImage bmp = new BitmapImage();

                        bmp.BeginInit();
                        bmp.UriSource = new Uri("pack://application:,,,/QuateLix;component/Resources/folder.png", UriKind.Absolute);
                        bmp.EndInit();

                        wpfIcon = (ImageSource)bmp;
                    }
                }
                catch
                {
                    BitmapImage bmp = new BitmapImage();

                    bmp.BeginInit();
                    bmp.UriSource = new Uri("pack://application:,,,/QuateLix;component/Resources/folder.png", UriKind.Absolute);
                    bmp.EndInit();

                    wpfIcon = (ImageSource)bmp;
                }

                return wpfIcon;
            }
        }

        public override string DisplayName
        {
            get
            {
                // Strips trailing separators and colons, so C:\ displays as C and Data\ as Data.
                return Name.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.VolumeSeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Returns only null (partly selected) or false; it never returns true. It yields null when
        /// this node is the volume root and any folder is included, or when this node is a proper
        /// ancestor of an included folder or file.
        /// </summary>
        protected bool? IsIndeterminate
        {
            get
            {
                string fullpath = SourcePath;
                string sourceVolume = SourceVolume();

                if (   BackupSet.IncludedFolders.Count > 0
                    && fullpath.Equals(sourceVolume))
                {
                    return null;
                }
                else
                {
                    foreach (KeyValuePair<string, BackupDirectory> pair in BackupSet.IncludedFolders)
                    {
                        // StartsWith alone could match a sibling whose name shares a prefix, so
                        // the ancestor paths of the included key are rebuilt segment by segment
                        // and compared exactly.
                        if (pair.Key.Length > fullpath.Length && pair.Key.StartsWith(fullpath))
                        {
                            string[] levels = pair.Key.Split(new string[] { sourceVolume, System.IO.Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);

                            // Tries ancestors from deepest to shallowest. For example, with volume
                            // C:\, key C:\A\B\ and fullpath C:\A\, levels is [A, B]: i=2 builds
                            // C:\A\B\ and does not match, then i=1 builds C:\A\ and matches.
                            for (int i = levels.Length; i > 0; i--)
                            {
                                StringBuilder path = new StringBuilder(sourceVolume);
                                for (int j = 0; j < i; j++)
                                {
                                    path.Append(levels[j]);
                                    path.Append(System.IO.Path.DirectorySeparatorChar);
                                }

                                if (fullpath.Equals(path.ToString()))
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    if (BackupSet.IncludedFiles.Count > 0)
                    {
                        foreach (KeyValuePair<string, BackupFile> pair in BackupSet.IncludedFiles)
                        {
                            if (pair.Key.Length > fullpath.Length && pair.Key.StartsWith(fullpath))
                            {
                                string[] levels = pair.Key.Split(new string[] { sourceVolume, System.IO.Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.RemoveEmptyEntries);

                                List<string> basePath = new List<string>();
                                basePath.Add(sourceVolume.TrimEnd(System.IO.Path.DirectorySeparatorChar));
                                basePath.AddRange(levels);

                                // Starts at Count-1 so the last element, the file name, is never
                                // appended. For example, key C:\A\f.txt gives basePath [C:, A,
                                // f.txt], and i=2 builds C:\A\.
                                for (int i = basePath.Count - 1; i > 0; i--)
                                {
                                    StringBuilder path = new StringBuilder();
                                    for (int j = 0; j < i; j++)
                                    {
                                        path.Append(basePath[j]);
                                        path.Append(System.IO.Path.DirectorySeparatorChar);
                                    }

                                    if (fullpath.Equals(path.ToString()))
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Resolution order: an included entry gives true, and an excluded entry defers to
        /// IsIndeterminate. Otherwise the parent's value is inherited when it is definite; if the
        /// parent reads null or there is no parent, IsIndeterminate decides. The parent reads
        /// re-enter SyncRoot, which lock allows on the same thread.
        /// </summary>
        public override bool? IsChecked
        {
            get
            {
                lock (BackupSet.SyncRoot)
                {
                    string fullpath = SourcePath;

                    if (BackupSet.IncludedFolders.ContainsKey(fullpath))
                    {
                        return true;
                    }
                    else if (BackupSet.ExcludedFolders.ContainsKey(fullpath))
                    {
                        return IsIndeterminate;
                    }
                    else if (this.Parent != null)
                    {
                        bool? value = this.Parent.IsChecked;
                        if (value.HasValue)
                        {
                            return value;
                        }
                    }

                    return IsIndeterminate;
                }
            }

            set
            {
                lock (BackupSet.SyncRoot)
                {
                    if (value.HasValue)
                    {
                        string fullpath = SourcePath;

                        // if trying to include, remove from excluded always
                        if (value.Value || !IsChecked.HasValue)
                        {
                            BackupSet.ExcludedFolders.Remove(fullpath);

                            // put in included collection if needed
                            if (!BackupSet.IncludedFolders.ContainsKey(fullpath))
                            {
                                // The folder is recorded as included only when it is a root or its
                                // parent is not already included, so entries under an included
                                // ancestor are not repeated.
                                if (this.Parent != null)
                                {
                                    if (!this.Parent.IsIncluded)
                                    {
                                        BackupSet.IncludedFolders.Add(fullpath, this);
                                    }
                                }
                                else
                                {
                                    BackupSet.IncludedFolders.Add(fullpath, this);
                                }
                            }
                        }
                        else
                        {
                            BackupSet.IncludedFolders.Remove(fullpath);

                            // put in excluded collection if needed
                            if (!BackupSet.ExcludedFolders.ContainsKey(fullpath))
                            {
                                // The matching rule for exclusion: an entry is added only at a
                                // root or under an included parent, because anywhere else the
                                // folder is already unselected by inheritance.
                                if (this.Parent != null)
                                {
                                    if (this.Parent.IsIncluded)
                                    {
                                        BackupSet.ExcludedFolders.Add(fullpath, this);
                                    }
                                }
                                else
                                {
                                    BackupSet.ExcludedFolders.Add(fullpath, this);
                                }
                            }
                        }
                    }
                }

                // Raised even when value is null and nothing changed, and only for this node;
                // descendants that inherit the state are not notified here.
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Same resolution order as IsChecked, but collapsed to a bool: excluded, a parent that
        /// reads indeterminate, and no parent all give false.
        /// </summary>
        public override bool IsIncluded
        {
            get
            {
                lock (BackupSet.SyncRoot)
                {
                    string fullpath = SourcePath;

                    if (BackupSet.IncludedFolders.ContainsKey(fullpath))
                    {
                        return true;
                    }
                    else if (BackupSet.ExcludedFolders.ContainsKey(fullpath))
                    {
                        return false;
                    }
                    else if (this.Parent != null)
                    {
                        bool? value = this.Parent.IsChecked;
                        if (value.HasValue)
                        {
                            return value.Value;
                        }
                    }

                    return false;
                }
            }
        }

        List<BackupDirectory> _folders;
        public List<BackupDirectory> Folders
        {
            get { return _folders; }
        }

        /// <summary>
        /// Keeps Folders sorted by CompareTo. BinarySearch returns the complement of the insertion
        /// index when no equal entry is found, and an entry that compares equal to an existing one
        /// is silently dropped.
        /// </summary>
        public void InsertFolder(BackupDirectory directory)
        {
            lock (BackupSet.SyncRoot)
            {
                int insertAt = this._folders.BinarySearch(directory);
                if (insertAt < 0)
                {
                    this._folders.Insert(~insertAt, directory);
                }
            }
        }

        List<BackupFile> _files;
        public List<BackupFile> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// Same sorted, duplicate-free insertion for Files, using BackupFile's own ordering.
        /// </summary>
        public void InsertFile(BackupFile file)
        {
            lock (BackupSet.SyncRoot)
            {
                int insertAt = this._files.BinarySearch(file);
                if (insertAt < 0)
                {
                    this._files.Insert(~insertAt, file);
                }
            }
        }

        /// <summary>
        /// Fills this node from the backup store for SourcePath. Files are added with all their
        /// stored instances, and subfolders are added as unexpanded children. Any exception is
        /// logged and ends the expansion early, and entries inserted before the failure stay in
        /// place.
        /// </summary>
        public void ExpandDirectory(string StoreLocation, string OriginalSourceVolume, bool isGuestRetrieve)
        {
            string DocumentsAndSettings = WDIO.VolumeInfo.PathAsVolume(WDIO.SpecialFolderPath.DocumentsAndSettings());
            string UserDir              = WDIO.VolumeInfo.PathAsVolume(WDIO.SpecialFolderPath.CurrentUser());
            string PublicFolders        = WDIO.VolumeInfo.PathAsVolume(WDIO.SpecialFolderPath.PublicFolder());

            try
            {
                // The store is a COM class created from its CLSID, so this line throws if that
                // class is not registered, and the catch below handles it.
                Type classtype = Type.GetTypeFromCLSID(new Guid("C0F8E3C8-664A-44A1-8820-C9CDBBBC40DE"));
                WDBackupService.IBackupStore store = (WDBackupService.BackupStore)Activator.CreateInstance(classtype);

                store.Volume = OriginalSourceVolume;
                store.StorePath = StoreLocation;

                long uTotalFiles = 0;
                long uTotalBytes = 0;

                WDBackupService.IBackupFiles files = store.GetFiles(SourcePath);
                if (files != null)
                {
                    ushort uFileCount = files.Count;
                    for (ushort u = 0; u < uFileCount; u++)
                    {
                        WDBackupService.IBackupFile file = files[u];

                        uTotalFiles++;

                        BackupFile bkfile = new BackupFile(this);
                        bkfile.Name = file.Name;
                        bkfile.IsDeleted = file.IsDeleted;
                        // Removes the original volume from the source path and appends the rest to
                        // the store path. For example, store path X:\Store\, SourcePath C:\A\ and
                        // volume C:\ give X:\Store\A\.
                        bkfile.StorePath = String.Format("{0}{1}", store.StorePath, SourcePath.Replace(OriginalSourceVolume, String.Empty));

                        ushort uInstanceCount = file.Count;
                        for (ushort i = 0; i < uInstanceCount; i++)
                        {
                            WDBackupService.IBackupFileInstance backupInstance = file[i];

                            BackupFileInstance instance = new BackupFileInstance(bkfile, (short)i);
                            // Only the first instance of each file is pre-checked and counted in
                            // the byte total, so TotalBytes sums one instance per file, not every
                            // stored version.
                            if (i == 0)
                            {
                                long instanceSize = (long)backupInstance.bytes;
                                uTotalBytes += instanceSize;

                                instance.IsChecked = true;
                            }

                            instance.Name       = backupInstance.Name;
                            instance.Bytes      = (long)backupInstance.bytes;
                            instance.Attributes = (int)backupInstance.Attributes;
                            instance.Created    = backupInstance.Created;
                            instance.Modified   = backupInstance.Modified;

                            bkfile.InsertInstance(instance);
                        }

                        InsertFile(bkfile);
                    }
                }

                // The totals are overwritten, not added to, and cover only the files directly in
                // this folder.
                TotalBytes = uTotalBytes;
                TotalFiles = uTotalFiles;

                string[] directories = store.GetDirectories(SourcePath);
                if (directories != null)
                {
                    foreach (string directory in directories)
                    {
                        string partialPathBase = SourcePath;
                        // Under the Documents and Settings root, a subfolder is skipped unless its
                        // path falls inside the current user's folder or the public folder, or
                        // this is a guest retrieve. For example, another user's profile folder is
                        // left out of the tree.
                        if (partialPathBase.StartsWith(DocumentsAndSettings, StringComparison.InvariantCultureIgnoreCase))
                        {
                            string partialPath = String.Format("{0}{1}", partialPathBase, directory);
                            if (   !partialPath.StartsWith(UserDir, StringComparison.InvariantCultureIgnoreCase)
                                && !partialPath.StartsWith(PublicFolders, StringComparison.InvariantCultureIgnoreCase)
                                && !isGuestRetrieve)
                            {
                                // this directory is outside the current user's and the public profile folders so don't include it
                                continue;
                            }
                        }

                        BackupDirectory bkdir = new BackupDirectory(this);
                        bkdir.Path = directory;
                        bkdir.Name = directory;
                        InsertFolder(bkdir);
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.ApplicationLog.Instance.LogEvent(e.ToString());
            }
        }

        /// <summary>
        /// Releases only the files and leaves child folders in place, then clears the expanded flag
        /// inherited from the base class.
        /// </summary>
        public void CollapseDirectory()
        {
            foreach (BackupFile file in _files)
            {
                file.Dispose();
            }
            _files.Clear();

            _isExpanded = false;
        }

        #endregion
        public BackupDirectory(BackupDirectory parent)
        {
            _folders = new List<BackupDirectory>();
            _files = new List<BackupFile>();

            IsExpandable = true;
            Parent = parent;
            // Indent counts the depth from the root, which starts at 0, so each child sits one
            // level deeper than its parent.
            Indent = (Parent != null) ? (Parent.Indent + 1) : 0;
            TotalFiles = 0;
            TotalBytes = 0;
        }
    }
}
