/*
 * Represents one row of the backup file list. Each time a property is read, it asks the shell and
 * the file system again for the display name, type, icon, size and timestamp, rather than caching
 * them. Its checkbox state mirrors the rules engine. Setting Path or calling UpdateSelectionStatus
 * reads whether the file is included for the current user and the owning display's Destination.
 * Setting IsSelected writes a rule back and marks the owning display dirty. Both rule calls lock
 * RulesEngineProxy.Singleton, and the owning display must be supplied before Path is set because
 * Path's setter reads its Destination.
 */
namespace QuateLix.Backup
{
    #region NameSpaces

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using WDIO;
    using QuateLix.Utilities;

    #endregion

    /* --------------------------------------------------------------------- */
    ///
    /// File
    /// 
    /// <summary>
    /// ファイルの情報を保持するクラスです。
    /// </summary>
    /// <remarks>
    /// File bean
    /// </remarks>
    /* --------------------------------------------------------------------- */
    public class File : INotifyPropertyChanged
    {
        #region Event Stuff

        /* ----------------------------------------------------------------- */
        /// PropertyChanged event handler stuff
        /* ----------------------------------------------------------------- */
        private PropertyChangedEventHandler _propertyChanged;

        /* ----------------------------------------------------------------- */
        ///
        /// PropertyChanged
        /// 
        /// <summary>
        /// PropertyChanged イベントをサポートする場合に指定します。 
        /// </summary>
        /// 
        /// <remarks>
        /// I implement the event because it has to be public for the
        /// binding to work and I want to avoid creating and tracking
        /// a bunch of event handlers for all my objects.
        /// </remarks>
        /* ----------------------------------------------------------------- */
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Adds the handler without a lock. It builds a combined delegate from the value it
            // read and publishes it only if the field still holds that value; otherwise it retries
            // with the newer value. This way two threads subscribing at once cannot drop each
            // other's handler.
            add
            {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler located = null;

                do
                {
                    located = handler;
                    PropertyChangedEventHandler replace = (PropertyChangedEventHandler)Delegate.Combine(located, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, replace, located);
                } while (handler != located);
            }
            // Same compare-and-swap retry as add. Removing a handler that was never added leaves
            // the list unchanged, so the exchange succeeds and the loop ends after one pass.
            remove
            {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler located = null;

                do
                {
                    located = handler;
                    PropertyChangedEventHandler replace = (PropertyChangedEventHandler)Delegate.Remove(located, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, replace, located);
                } while (handler != located);
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// OnPropertyChanged
        /// 
        /// <summary>
        /// プロパティの値が変化した時に呼び出されます。
        /// </summary>
        /// 
        /// <param name="name">propertyChanged イベントを発生したプロパティ名</param>
        /* ----------------------------------------------------------------- */
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a concurrent remove that sets the field
            // to null between the check and the call cannot lead to invoking null.
            PropertyChangedEventHandler handler = _propertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region Properties

        /* ----------------------------------------------------------------- */
        ///
        /// IsPropertyChangedWired
        /// 
        /// <summary>
        /// You can avoid the INotify stuff by wiring the event from
        /// the containing class instead of the FileInfo class. In
        /// this case just don't wire up the event. The property chang
        /// tracking oberhead is avoided, but your containing class
        /// needs to manage the lookup table and manually subscribe
        /// to item level events.
        /// </summary>
        /* ----------------------------------------------------------------- */
        public bool IsPropertyChangedWired
        {
            // True while any handler at all is attached, not only the owning display's.
            // FileFolderDisplay checks it before subscribing so it does not attach its handler
            // twice.
            get { return (_propertyChanged != null); }
        }

        #endregion

        #region FileAttributes Item

        /* ----------------------------------------------------------------- */
        ///
        /// File
        /// 
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// 
        /// <param name="ffd">FileFolderDisplay オブジェクト</param>
        /* ----------------------------------------------------------------- */
        public File(FileFolderDisplay ffd)
        {
            // Must be stored before Path is assigned, because Path's setter reaches
            // _fileFolderDisplay.Destination through UpdateSelectionStatus.
            _fileFolderDisplay = ffd;
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Path
        /// 
        /// <summary>
        /// ファイルのパス名を取得または設定します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public string Path
        {
            get { return _path; }
            set 
            {
                // Every new path immediately reloads the checkbox state from the rules engine, so
                // IsSelected reflects the stored rule as soon as the object is filled in.
                _path = value;
                UpdateSelectionStatus();
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// IsEnabled
        /// 
        /// <summary>
        /// ファイルを有効にするか否かを示す値を取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public bool IsEnabled
        {
            get 
            {
                // The raw attribute bits returned by the Win32 call are cast to the managed flags
                // enum so they can be masked below.
                FileAttributes att = (FileAttributes)WinApi.GetFileAttributes(Path);

                bool isSystem = (att & FileAttributes.System) == FileAttributes.System;
                bool isHidden = (att & FileAttributes.Hidden) == FileAttributes.Hidden;

                // A file is enabled only when neither bit is set. For example, Hidden|Archive
                // gives isHidden true and so false, while Archive alone gives true.
                return (!isSystem && !isHidden);
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// IsSelected
        /// 
        /// <summary>
        /// CheckBox の状態を取得または設定します。
        /// 状態は、オン(true)、オフ(false)、その中間(null) の 3 通りがあります。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public bool? IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // The field is written before the rule. If the rule call throws, the property
                // keeps the new value even though no rule was stored and no change notification is
                // raised.
                this._isSelected = value;

                try
                {
                    FileInfo info = new FileInfo(this.Path);
                    // The rules engine is addressed by a directory path ending in a separator plus
                    // a bare file name. The check below appends the separator only when it is
                    // absent, so a directory string ending in "docs" becomes "docs\" while one
                    // already ending in a separator is left alone.
                    string path = VolumeInfo.PathAsVolume(info.DirectoryName);
                    if (!path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        path = String.Format("{0}{1}", path, System.IO.Path.DirectorySeparatorChar);
                    }

                    // Locks the shared proxy so this rule write cannot interleave with the
                    // background updates in FileFolderDisplay, which take the same lock.
                    lock (RulesEngineProxy.Singleton)
                    {
                        // The indeterminate state (null) is stored as not included, since only a
                        // true value produces true here.
                        RulesEngineProxy.Singleton.SetFileFolderRule(
                            Environment.UserName,
                            path,
                            info.Name,
                            this._fileFolderDisplay.Destination,
                            value.HasValue && value.Value,
                            true);
                    }

                    // Marking the owner dirty goes through its setter, which also flags the
                    // hosting Content's Information as changed.
                    this._fileFolderDisplay.FileFolderIsDirty = true;
                    OnPropertyChanged("IsSelected");
                }
                catch (Exception e)
                {
                    // Any failure, such as a path FileInfo rejects, is logged, and the setter
                    // returns without raising IsSelected.
                    ApplicationLog.Instance.LogEvent(e.ToString());
                }
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// UpdateSelectionStatus
        /// 
        /// <summary>
        /// IsSelected の値を最新の情報に更新します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public void UpdateSelectionStatus()
        {
            try
            {
                // Builds the same directory-plus-separator and file-name pair as the IsSelected
                // setter, so reads and writes address the same rule.
                FileInfo info = new FileInfo(this.Path);
                string path = VolumeInfo.PathAsVolume(info.DirectoryName);
                if (!path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    path = String.Format("{0}{1}", path, System.IO.Path.DirectorySeparatorChar);
                }

                // Reentrant when reached from FileFolderDisplay's background work, which already
                // holds this lock on the same thread.
                lock (RulesEngineProxy.Singleton)
                {
                    // Writes the field directly, not the property, so refreshing never writes a
                    // rule back and raises no change notification.
                    this._isSelected = RulesEngineProxy.Singleton.IsFileFolderIncluded(
                        Environment.UserName,
                        path,
                        info.Name,
                        info.Attributes, 
                        this._fileFolderDisplay.Destination,
                        false);
                }
            }
            catch (Exception e)
            {
                // On failure the previous selection value is kept.
                ApplicationLog.Instance.LogEvent(e.ToString());
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// TypeName
        /// 
        /// <summary>
        /// ファイルのタイプ名を取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public string TypeName
        {
            get
            {
                WinApi.SHFILEINFO info = new WinApi.SHFILEINFO();
                WinApi.GetFileAttributes(Path);
                // SHGFI_TYPENAME asks the shell only for the file type description, which it
                // returns in szTypeName.
                WinApi.SHGetFileInfo(Path, 0, ref info, (uint)Marshal.SizeOf(info), (uint)WinApi.FileInfoFlags.SHGFI_TYPENAME);

                return info.szTypeName;
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// DateTime
        /// 
        /// <summary>
        /// ファイルのタイムスタンプを取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public DateTime DateTime
        {
            // Local time of the last write, re-read from disk on every access.
            get { return System.IO.File.GetLastWriteTime(Path); }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Display
        /// 
        /// <summary>
        /// ファイルの表示名を取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public string Display
        {
            get
            {
                WinApi.SHFILEINFO info = new WinApi.SHFILEINFO();
                WinApi.GetFileAttributes(Path);
                // SHGFI_DISPLAYNAME fills szDisplayName with the name the shell would show, which
                // can differ from the file name, for example when extensions are hidden.
                WinApi.SHGetFileInfo(Path, 0, ref info, (uint)Marshal.SizeOf(info), (uint)WinApi.FileInfoFlags.SHGFI_DISPLAYNAME);

                return info.szDisplayName;
            }
        }


        /* ----------------------------------------------------------------- */
        ///
        /// CheckBoxAutomationName
        /// 
        /// <summary>
        /// チェックボックスのオートメーション名を取得します。
        /// </summary>
        /// <remarks>
        /// UIA ではオートメーション名に使用できるのは英数字だけなので、
        /// 記号等の文字があった場合は名前から削除します。
        /// </remarks>
        /* ----------------------------------------------------------------- */
        public string CheckBoxAutomationName
        {
            get
            {
                StringBuilder str = new StringBuilder();
                // Each read calls the shell again through Display.
                foreach (char c in Display)
                {
                    if (Char.IsLetterOrDigit(c)) { str.Append(c); }
                }

                // Only letters and digits survive. For example, a display name of "My File
                // (1).txt" yields "MyFile1txt_CheckBox".
                return String.Format("{0}_{1}", str.ToString(), "CheckBox");
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Size
        /// 
        /// <summary>
        /// ファイルのサイズを取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public long Size
        {
            get
            {
                FileInfo info = new FileInfo(Path);
                // Length throws if the file no longer exists, and nothing here catches it.
                return info.Length;
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Icon
        /// 
        /// <summary>
        /// ファイルのアイコンを取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public ImageSource Icon
        {
            get
            {
                ImageSource value = null;
                WinApi.SHFILEINFO info = new WinApi.SHFILEINFO();

                //  get the large, shell size icon
                if (IntPtr.Zero != WinApi.SHGetFileInfo(Path,
                    0, ref info, (uint)Marshal.SizeOf(info), (uint)WinApi.FileInfoFlags.SHGFI_ICON))
                {
                    // Icon.FromHandle wraps the shell's handle without taking ownership, so
                    // disposing the wrapper does not free it. The BitmapSource is created while
                    // the handle is still valid.
                    using (System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(info.hIcon))
                    {
                        value = Imaging.CreateBitmapSourceFromHIcon(
                            icon.Handle,
                            new System.Windows.Int32Rect(0, 0, icon.Width, icon.Height),
                            BitmapSizeOptions.FromEmptyOptions());
                    }
                    // With SHGFI_ICON, SHGetFileInfo hands the caller an HICON that must be freed
                    // with DestroyIcon. Without this, every read of Icon would leak one icon
                    // handle.
                    WinApi.DestroyIcon(info.hIcon);
                }

                // Null when the shell returns no information for the path.
                return value;
            }
        }


        #endregion

        #region Data

        /* ----------------------------------------------------------------- */
        ///
        /// _path
        /// ファイルの絶対パス
        /// 
        /* ----------------------------------------------------------------- */
        private string _path;

        /* ----------------------------------------------------------------- */
        ///
        /// _isSelected
        /// チェックされているかどうかのフラグ
        /// 
        /* ----------------------------------------------------------------- */
        private bool? _isSelected = false;

        /* ----------------------------------------------------------------- */
        ///
        /// _fileFolderDisplay
        /// FileFolderDisplay オブジェクト
        /// 
        /* ----------------------------------------------------------------- */
        private FileFolderDisplay _fileFolderDisplay;

        #endregion
    }
}
