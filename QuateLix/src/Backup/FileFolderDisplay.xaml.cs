/*
 * Shows the backup source folders as an indented flat list beside a file list for the chosen
 * folder, and keeps both lists' checkboxes in step with the rules engine. Folders holds the
 * visible rows in depth-first order, with each expanded folder followed directly by its
 * descendants. Expand and Collapse insert and remove rows around a folder, driven by IsExpanded
 * change notifications, while root rows follow the source partition collection. Rule queries and
 * file listing run on thread-pool tasks that lock RulesEngineProxy.Singleton while the main window
 * shows a wait cursor and is disabled. Each task finishes through the Dispatcher, refreshing the
 * views and re-enabling the window.
 */
namespace QuateLix.Backup
{
    #region NameSpaces

    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using WDDM;
    using WDIO;
    using QuateLix.Properties;
    using QuateLix.Utilities;

    #endregion

    /* --------------------------------------------------------------------- */
    ///
    /// FileFolderDisplay
    /// 
    /// <summary>
    /// フォルダとファイルの表示・設定を行うクラスです。
    /// </summary>
    /* --------------------------------------------------------------------- */
    public partial class FileFolderDisplay : UserControl, INotifyPropertyChanged 
    {
        /* ----------------------------------------------------------------- */
        ///
        /// FileFolderDisplay
        /// 
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public FileFolderDisplay()
        {
            // Creates the named parts such as PART_FolderView and PART_FileView that the rest of
            // the class uses directly.
            InitializeComponent();
        }

        #region Event Stuff

        /* ----------------------------------------------------------------- */
        // PropertyChanged event handler stuff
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
            // Lock-free subscribe: it retries the combine and compare-exchange until no other
            // thread has changed the field in between.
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
            // Mirror of add, using Delegate.Remove instead of Combine.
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
        /// プロパティの値が変化した時に示す。
        /// </summary>
        /// 
        /// <param name="name">propertyChanged イベントを発生したプロパティ名</param>
        /* ----------------------------------------------------------------- */
        protected void OnPropertyChanged(string name)
        {
            // The local copy keeps the null check and the call on the same delegate even if
            // another thread unsubscribes meanwhile.
            PropertyChangedEventHandler handler = _propertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region Properties

        #region Source and Destination

        /* ----------------------------------------------------------------- */
        ///
        /// Source
        /// 
        /// <summary>
        /// バックアップ元の情報を表すプロパティです。
        /// 初めて値を設定した時に、PART_FolderView の
        /// ItemsSource 情報を初期化し、その後の処理に使用します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public string Source
        {
            private get { return _source; }
            set 
            { 
                // Later sets only store the string. The partition roots and the folder list are
                // built on the first set, while Folders is still null.
                _source = value;
                if (Folders == null)
                {
                    // Subscribes before listing the current partitions, so later arrivals and
                    // removals are mirrored into _roots and Folders by OnItemsCollectionChanged.
                    WDDM.ValraVex.SourcePartitions.CollectionChanged += new NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);

                    // Add partitions to root.
                    foreach (PartitionInfo pi in WDDM.ValraVex.SourcePartitions)
                    {

                        Folder folder = new Folder(this);
                        folder.Path = pi.Name;
                        folder.Indent = 0;
                        _roots.Add(folder);
                    }

                    // Setup the folder view control.
                    BuildObservableCollection();
                    // Selecting the first row gives the views a starting folder. When there are no
                    // partitions, nothing is selected.
                    if (Folders.Count > 0)
                    {
                        PART_FolderView.SelectedIndex = 0;
                    }
                }
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Destination
        /// 
        /// <summary>
        /// バックアップ先の情報を表すプロパティです。
        /// おまけで、ファイルルッピングを更新します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public string Destination
        {
            get { return _destination; }
            set
            {
                // A new destination changes which rules apply, so every row is re-evaluated.
                // Passing the first folder as sender makes the update also re-read the file rows
                // and refresh the file view.
                _destination = value;
                if (Folders != null && Folders.Count > 0)
                {
                    UpdateAllItemsAndRefresh(Folders[0]);
                }
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// OnItemsCollectionChanged
        /// 
        /// <summary>
        /// ItemsCollection 変更時に呼び出されます。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void OnItemsCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // A single change event can carry both added and removed partitions, so the two
            // branches are checked independently.
            if (e.NewItems != null)
            {
                // Add partitions to root folders.
                foreach (PartitionInfo pi in e.NewItems)
                {
                    // New roots are appended after every existing row, so they appear at the end
                    // of the list rather than in partition order.
                    Folder folder = new Folder(this);
                    folder.Path = pi.Name;
                    folder.Indent = 0;
                    _roots.Add(folder);

                    this.BuildObservableCollection(folder);
                }
            }
            if (e.OldItems != null)
            {
                // Remove partitions from folders.
                foreach (PartitionInfo pi in e.OldItems)
                {
                    // Roots and rows are matched on Path equal to the partition Name, the value
                    // each root was created with.
                    foreach (Folder folder in _roots)
                    {
                        if (folder.Path == pi.Name)
                        {
                            // Removes every visible descendant row and unsubscribes it before the
                            // root itself is dropped.
                            Collapse(folder);
                            // Changing _roots inside its own foreach works only because the break
                            // below leaves that loop at once; going on would throw
                            // InvalidOperationException. The same holds for Folders in the inner
                            // loop.
                            _roots.Remove(folder);

                            foreach (Folder fold in Folders)
                            {
                                if (fold.Path == pi.Name)
                                {
                                    Folders.Remove(fold);
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }

                // Refresh the file view.
                UpdateAllItemsAndRefresh(null);
            }
        }
        #endregion 

        /* ----------------------------------------------------------------- */
        ///
        /// FileFolderIsDirty
        /// 
        /// <summary>
        /// FileFolder が編集されたかどうかを示す。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public bool FileFolderIsDirty
        {
            get
            {
                return _fileFolderIsDirty;
            }
            set 
            {
                // 
                // Enables/disables the Next/Restore button
                // based on the IsSelected status of the item
                // in this page.
                // 
                if (_content == null)
                {
                    // The hosting Content is looked up on first use and cached for later sets and
                    // for Sort.
                    _content = UIAssistant.FindParent<Content>(this);
                }
                // Written on every set, including false, so the page's flag always tracks this
                // one.
                _content.Information.IsSelectedChanged = value;
                _fileFolderIsDirty = value;
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// ClearDirtyFlag
        /// 
        /// <summary>
        /// Dirty フラグをクリアします。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public void ClearDirtyFlag()
        {
            // The refresh runs on a background task and may still be in progress when the flag is
            // reset. The field is cleared directly, so the hosting Content's IsSelectedChanged is
            // left as it was.
            UpdateAllItemsAndRefresh(null);
            _fileFolderIsDirty = false;
        }

        /* ----------------------------------------------------------------- */
        ///
        /// UpdateAllItemsAndRefresh
        /// 
        /// <summary>
        /// 全てのアイテムを更新し、リフレッシュします。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public void UpdateAllItemsAndRefresh(object sender)
        {
            // Only forwards, so both names reach the same background update.
            UpdateAllItemsWithRulesEngine(sender);
        }

        /* ----------------------------------------------------------------- */
        ///
        /// GridColDefZero
        /// 
        /// <summary>
        /// フォルダー・ファイルスプリッタの位置を取得または設定します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public GridLength GridColDefZero
        {
            get
            {
                // The saved splitter position is always read back as pixels.
                double value = Settings.Default.FileFolderGridSplitterPosition;
                return new GridLength(value, GridUnitType.Pixel);
            }

            set
            {
                // Only the numeric part of the length is stored, and the getter reads it back as
                // pixels.
                double changedWidth = value.Value;

                Settings.Default.FileFolderGridSplitterPosition = changedWidth;
                // Saved on every change, so the position persists in the application settings.
                Settings.Default.Save();

                OnPropertyChanged("GridColDefZero");
            }
        }

        #endregion

        #region Private methods

        #region Folder Structure

        /* ----------------------------------------------------------------- */
        ///
        /// BuildObservableCollection
        /// 
        /// <summary>
        /// フォルダを表示用のコレクションに追加します。
        /// 展開されている場合は、サブフォルダも追加します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void BuildObservableCollection(Folder p)
        {
            // Subscribes only when no handler is attached yet, so rebuilding the list does not
            // hook the same folder twice.
            if (!p.IsPropertyChangedWired)
            {
                p.PropertyChanged += OnFolderPropertyChanged;
            }
            // Pre-order: a folder is added before its children, which keeps every expanded folder
            // directly followed by its descendants, the layout Expand relies on.
            Folders.Add(p);

            if (p.IsExpanded)
            {
                foreach (Folder f in p.Folders)
                {
                    this.BuildObservableCollection(f);
                }
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// BuildObservableCollection
        /// 
        /// <summary>
        /// ルートの情報から表示用のコレクションを作成します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void BuildObservableCollection()
        {
            // Replacing the collection goes through the Folders setter, so bound views switch to
            // the new list and the header width is refitted.
            Folders = new ObservableCollection<Folder>();
            foreach (Folder folder in _roots)
            {
                this.BuildObservableCollection(folder);
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Expand
        /// 
        /// <summary>
        /// サブフォルダを表示用のコレクションに挿入し、最後に挿入した
        /// 位置を返します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private int Expand(Folder folder, int index)
        {
            // Returns index unchanged when the folder has no child list.
            if (folder.Folders != null)
            {

                foreach (Folder subFolder in folder.Folders)
                {
                    if (!subFolder.IsPropertyChangedWired)
                    {
                        subFolder.PropertyChanged += OnFolderPropertyChanged;
                    }
                    // Each child goes right after the last row inserted. For a folder at row 3
                    // with children A (expanded, holding A1) and B, A lands at 4, A1 at 5 through
                    // the recursive call, and B at 6; the method returns 6.
                    Folders.Insert(index + 1, subFolder);
                    index++;
                    if (subFolder.IsExpanded)
                    {
                        index = Expand(subFolder, index);
                    }
                }
            }
            return index;
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Collapse
        /// 
        /// <summary>
        /// サブフォルダを表示用のコレクションから取り除きます。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void Collapse(Folder folder)
        {
            // Removes descendants depth first, so an expanded child's own rows are gone before the
            // child row is removed.
            if (folder.Folders != null)
            {
                foreach (Folder subFolder in folder.Folders)
                {
                    if (subFolder.IsExpanded)
                    {
                        Collapse(subFolder);
                    }
                    if (subFolder.IsPropertyChangedWired)
                    {
                        subFolder.PropertyChanged -= OnFolderPropertyChanged;
                    }
                    Folders.Remove(subFolder);
                }
            }
            // Reached after the rows are removed, and also when there was no child list at all.
            folder.ClearFolders();
        }

        /* ----------------------------------------------------------------- */
        ///
        /// OnFolderPropertyChanged
        /// 
        /// <summary>
        /// Requires the sender be a Folder.
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void OnFolderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // File rows are also subscribed to this handler through the Files setter, so sender
            // may be a File. In that case folder is null and only the IsSelected branch acts.
            Folder folder = sender as Folder;
            int index;

            switch (e.PropertyName)
            {
                case "IsExpanded":
                    if (folder != null)
                    {
                        // Expansion inserts rows after the folder's current position, so its index
                        // is looked up at the moment of the change.
                        index = Folders.IndexOf(folder);
                        if (folder.IsExpanded)
                        {
                            Expand(folder, index);

                            // Hack to refit the width of the header to
                            // the width of the actual displayed contents.
                            PART_FolderGridFolderViewName.Width = 0.0;
                            // Setting NaN after 0 returns the column to automatic width, forcing
                            // it to be measured against the new rows.
                            PART_FolderGridFolderViewName.Width = double.NaN;

                            // Newly shown subfolders need their checkbox state from the rules
                            // engine. Passing the folder as sender also re-reads the file rows.
                            UpdateAllItemsAndRefresh(sender);
                        }
                        else
                        {
                            // Collapsing only removes rows, so no rule update follows.
                            Collapse(folder);
                        }
                    }
                    break;
                case "IsSelected":
                    // Every row is re-evaluated after any checkbox change. A File sender is not a
                    // Folder, so DoUpdate then skips re-reading and refreshing the file rows.
                    UpdateAllItemsAndRefresh(sender);
                    break;
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// GetFolderLocation
        /// 
        /// <summary>
        /// 特殊フォルダのパスを取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        protected string GetFolderLocation(CSIDL ID)
        {
            // MAX_PATH characters is the buffer size SHGetFolderPath writes into.
            StringBuilder sb = new StringBuilder(WinApi.MAX_PATH);
            try
            {
                // If the call throws, the buffer is left empty and the method returns an empty
                // string.
                WinApi.SHGetFolderPath(IntPtr.Zero, (int)ID, IntPtr.Zero,
                    0, sb);
            }
            catch (Exception)
            {
            }

            return sb.ToString();
        }

        /* ----------------------------------------------------------------- */
        ///
        /// GetFolderLocation
        /// 
        /// <summary>
        /// 既知のフォルダのパスを取得します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        #region Overloads of GetFolderLocation
        protected string GetFolderLocation(Guid ID)
        {
            // Stays empty when the call throws.
            string folderLocation = string.Empty;
            IntPtr pPath = IntPtr.Zero; // PWSTR

            try
            {
                // SHGetKnownFolderPath allocates the returned string with the COM task allocator,
                // which is why the finally block frees it with CoTaskMemFree.
                WinApi.SHGetKnownFolderPath(ID, 0, IntPtr.Zero, out pPath);

                folderLocation = Marshal.PtrToStringAuto(pPath);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Free buffer.
                WinApi.CoTaskMemFree(pPath);
            }
            // The string was copied into managed memory before the native buffer was freed.
            return folderLocation;
        }
        #endregion
        #endregion

        #region Folder View

        /* ----------------------------------------------------------------- */
        ///
        /// Folders
        /// 
        /// <summary>
        /// フォルダの情報を保持するコレクションです。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public ObservableCollection<Folder> Folders
        {
            get { return _folders; }
            set
            {
                _folders = value;
                // Raised on every assignment, even when the same collection is assigned again.
                OnPropertyChanged("Folders");

                // Hack to refit the width of the header to
                // the width of the actual displayed contents.
                PART_FolderGridFolderViewName.Width = 0.0;
                PART_FolderGridFolderViewName.Width = double.NaN;
            }
        }
        #endregion

        #region File View

        /* ----------------------------------------------------------------- */
        ///
        /// Files
        /// 
        /// <summary>
        /// バックアップ対象ファイルを一覧表示するのに使われる情報を保持する
        /// コレクションです。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public ObservableCollection< File> Files
        {
            get { return _files; }
            private set
            {
                // Handlers are detached from the outgoing list, so discarded File objects no
                // longer trigger updates on this control.
                if (_files != null)
                {
                    foreach (File file in _files)
                    {
                        if (file.IsPropertyChangedWired)
                        {
                            file.PropertyChanged -= OnFolderPropertyChanged;
                        }
                    }
                }
                _files = value;
                if (_files != null)
                {
                    // Each incoming file is hooked to OnFolderPropertyChanged, so a change it
                    // raises under the name IsSelected re-evaluates the rows.
                    foreach (File info in _files)
                    {
                        if (!info.IsPropertyChangedWired)
                        {
                            info.PropertyChanged += OnFolderPropertyChanged;
                        }
                    }
                }
                OnPropertyChanged("Files");

                // Hack to refit the width of the header to
                // the width of the actual displayed contents.
                PART_FileGridFolderViewName.Width = 0.0;
                PART_FileGridFolderViewName.Width = double.NaN;
            }
        }
        #endregion

        #region Rules Engine

        /* ----------------------------------------------------------------- */
        ///
        /// UpdateAllItemsWithRulesEngine
        /// 
        /// <summary>
        /// 全アイテムをルールエンジンで更新します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        public void UpdateAllItemsWithRulesEngine(object sender)
        {  
            // Runs on the UI thread: it shows a wait cursor and disables the whole window content
            // until DoUpdate re-enables both from its dispatcher callback.
            System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            ((UIElement)System.Windows.Application.Current.MainWindow.Content).IsEnabled = false;
            // The current _folders and _files references are captured now, so a collection
            // assigned later is not seen by this task. sender as Folder is null for a File or null
            // sender, which tells DoUpdate to leave the file rows alone.
            Task.Factory.StartNew(() =>
                DoUpdate(this.Dispatcher,
                    this.PART_FolderView,
                    this.PART_FileView,
                    sender as Folder,
                    _folders,
                    _files));           

        }

        #endregion

        #region Events

        #region Event to PART_FolderView

        /* ----------------------------------------------------------------- */
        ///
        /// OnFolderSelectionChanged
        /// 
        /// <summary>
        /// ツリーで別のフォルダが指定された場合の処理です。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void OnFolderSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Read here on the UI thread, because the background task must not touch the control.
            Folder selFolder = PART_FolderView.SelectedItem as Folder;
            Files = new ObservableCollection< File>(); // 値を先にクリアしておかないとバグります。

            System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            ((UIElement)System.Windows.Application.Current.MainWindow.Content).IsEnabled = false;

            // SetFiles lists the folder on a thread-pool thread and later assigns the result to
            // Files through the dispatcher; the window stays disabled meanwhile.
            Task.Factory.StartNew(() => SetFiles(this.Dispatcher, selFolder, Files, this));
        }
        #endregion

        #region Event to PART_FileView

        /* ----------------------------------------------------------------- */
        ///
        /// GridViewColumnHeaderClickedHandler
        /// 
        /// <summary>
        /// ListView を クリックしたときに処理を実行します。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            // Padding is the filler header to the right of the last column and is not sortable.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;

                // A different header always starts ascending. Clicking the same header again flips
                // the last direction.
                if (headerClicked != _lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    direction = _lastDirection == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                }

                // The header caption, not a binding path, is what Sort maps to a File property.
                string columnBinding = headerClicked.Column.Header as string;

                Sort(columnBinding, direction);

                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Only the current header shows an arrow, so the previous one's template is
                // cleared.
                if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                {
                    _lastHeaderClicked.Column.HeaderTemplate = null;
                }

                // Remembered so the next click can tell a repeat from a new column.
                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
            }
        }

        /* ----------------------------------------------------------------- */
        ///
        /// Sort
        /// 
        /// <summary>
        /// 項目名の値に合わせてリストをソートします。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorts the default view shared by the file list, not the Files collection itself.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(PART_FileView.ItemsSource);

            if (_content == null)
            {
                _content = UIAssistant.FindParent<Content>(this);
            }
            // Without a hosting Content the header captions are unknown, so nothing is sorted.
            if (_content != null)
            {
                string info = string.Empty;
                bool canSort = true;
                // Header captions are compared with the page's texts and mapped to File property
                // names. For example, the size header maps to "Size", which sorts by the long byte
                // count rather than by displayed text.
                if (sortBy == _content.Information.TextHeaderFile)
                {
                    info = "Display";
                }
                else if (sortBy == _content.Information.TextHeaderSize)
                {
                    info = "Size";
                }
                else if (sortBy == _content.Information.TextHeaderType)
                {
                    info = "TypeName";
                }
                else if (sortBy == _content.Information.TextHeaderDate)
                {
                    info = "DateTime";
                }
                else
                {
                    // Any other header leaves the current order untouched.
                    canSort = false;
                }

                if (canSort)
                {
                    // Cleared first so only the clicked column orders the list.
                    dataView.SortDescriptions.Clear();
                    SortDescription sd = new SortDescription(info, direction);
                    dataView.SortDescriptions.Add(sd);
                    dataView.Refresh();
                }
            }            
        }
        #endregion

        #region Event

        /* ----------------------------------------------------------------- */
        ///
        /// OnMouseDoubleClick
        /// 
        /// <summary>
        /// ListView への MouseDoubleClick イベントハンドラです。
        /// </summary>
        /* ----------------------------------------------------------------- */
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListView parent = sender as ListView;

            // Only a single selected row is acted on.
            if (parent.SelectedItems.Count == 1)
            {
                // Set up a mouse event in the controls.
                UIElement hit = e.MouseDevice.DirectlyOver as UIElement;
                // The container of the selected row is used to check that the double-click landed
                // on that row and not elsewhere in the list.
                ListViewItem content = parent.ItemContainerGenerator.ContainerFromIndex(parent.SelectedIndex) as ListViewItem;

                if (content != null && hit.IsDescendantOf(content))
                {
                    Folder folder = content.Content as Folder;
                    if (folder != null)
                    {
                        // Flipping IsExpanded lets the folder's change notification drive Expand
                        // or Collapse in OnFolderPropertyChanged.
                        folder.IsExpanded = !folder.IsExpanded;
                    }
                }
            }

        }
        #endregion

        #endregion

        #endregion

        #region Data

        /* ----------------------------------------------------------------- */
        ///
        /// _source
        /// バックアップ元の情報.
        /// 
        /* ----------------------------------------------------------------- */
        private string _source;

        /* ----------------------------------------------------------------- */
        ///
        /// _destination
        /// バックアップ先の情報
        /// 
        /* ----------------------------------------------------------------- */
        private string _destination;

        /* ----------------------------------------------------------------- */
        ///
        /// _fileFolderIsDirty
        /// フォルダ・ファイルが編集されたかどうかを示すフラグ
        /// 
        /* ----------------------------------------------------------------- */
        private bool _fileFolderIsDirty;

        /* ----------------------------------------------------------------- */
        ///
        /// _content
        /// 
        /// <summary>
        /// このオブジェクトを格納した Content オブジェクト
        /// </summary>
        /* ----------------------------------------------------------------- */
        private Content _content;

        /* ----------------------------------------------------------------- */
        ///
        /// _folders
        /// ファイルの情報を保持するコレクション
        /// 
        /* ----------------------------------------------------------------- */
        private ObservableCollection<Folder> _folders;

        /* ----------------------------------------------------------------- */
        ///
        /// _files
        /// バックアップ対象ファイルの情報を保持するコレクション
        /// 
        /* ----------------------------------------------------------------- */
        private ObservableCollection< File> _files;

        /* ----------------------------------------------------------------- */
        ///
        /// _roots
        /// ルートの情報を保持するコレクション
        /// 
        /* ----------------------------------------------------------------- */
        private ObservableCollection<Folder> _roots = new ObservableCollection<Folder>();

        /* ----------------------------------------------------------------- */
        ///
        /// _lastHeaderClicked
        /// ファイル一覧のヘッダーでクリックされたヘッダーの情報
        /// 
        /* ----------------------------------------------------------------- */
        private GridViewColumnHeader _lastHeaderClicked;

        /* ----------------------------------------------------------------- */
        ///
        /// _lastDirection
        /// 直前にファイル一覧の並べ替えが行われた順序
        /// 
        /* ----------------------------------------------------------------- */
        private ListSortDirection _lastDirection;

        /* ----------------------------------------------------------------- */
        ///
        /// DoUpdate
        /// 
        /// <summary>
        /// 全アイテムの選択状態を更新し、表示をリフレッシュします。
        /// </summary>
        /// 
        /// <remarks>
        /// ルールマップには最新の状態になるまで排他処理を掛けています。
        /// </remarks>
        /* ----------------------------------------------------------------- */
        private Action<Dispatcher, ListView, ListView, Folder,
            ObservableCollection<Folder>,
            ObservableCollection< File>> DoUpdate =
            new Action<Dispatcher, ListView, ListView, Folder,
                ObservableCollection<Folder>,
                ObservableCollection< File>>((a, b, c, x, y, z) =>
                {
                    // Held across both loops so the rules engine state does not change midway.
                    // File.UpdateSelectionStatus takes the same lock again, which is allowed
                    // because Monitor locks are reentrant on the same thread.
                    lock(RulesEngineProxy.Singleton)
                    {
                        // Files are re-read only when a Folder drove the update (x), as after
                        // expansion, a folder checkbox change or a destination change.
                        if (x != null && z != null)
                        {
                            foreach (File file in z)
                            {
                                file.UpdateSelectionStatus();
                            }
                        }

                        if (y != null)
                        {
                            // Folder rows are re-read whenever the folder list exists, whatever
                            // the sender.
                            foreach (Folder f in y)
                            {
                                f.UpdateSelectionStatus();
                            }
                        }
                    }

                    // Invoke waits for the UI thread, so the task ends only after the views are
                    // refreshed and the window re-enabled. x is passed as the callback argument
                    // but not used inside it.
                    a.Invoke(new Action<Folder>(f =>
                    {
                        // Items.Refresh re-reads the rows, so bound checkboxes pick up selection
                        // fields that were set directly and raised no change notification.
                        b.Items.Refresh();
                        if(x !=null)
                        {
                            c.Items.Refresh();
                        }

                        // Show the main window as active when
                        // reading the contents has finished.
                        // Cf. BackgroundWorker.RunWorkerCompleted
                        System.Windows.Application.Current.MainWindow.Cursor = null;
                        ((UIElement)System.Windows.Application.Current.MainWindow.Content).IsEnabled = true;
                    }), System.Windows.Threading.DispatcherPriority.Normal, x);
                });

        /* ----------------------------------------------------------------- */
        //
        // SetFiles
        //
        /* ----------------------------------------------------------------- */
        private Action<Dispatcher, Folder,
            ObservableCollection< File>, FileFolderDisplay> SetFiles =
            new Action<Dispatcher, Folder,
                ObservableCollection< File>, FileFolderDisplay >((a, x, y, z) =>
                {
                    // A null selection or a folder that no longer exists skips listing and only
                    // re-enables the window.
                    if (x != null && Directory.Exists(x.Path))
                    {
                        ObservableCollection< File> files = new ObservableCollection< File>();

                        lock (RulesEngineProxy.Singleton)
                        {
                            string[] strList;
                            try
                            {
                                // Only files directly in the folder are listed; subfolders appear
                                // in the folder view instead.
                                strList = Directory.GetFiles(x.Path);
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // An unreadable folder shows as empty instead of failing the task.
                                strList = new string[0];
                            }
                            catch (IOException)
                            {
                                strList = new string[0];
                            }
                            foreach (string str in strList)
                            {
                                // Don't show blacklisted files.
                                if (!RulesEngineProxy.Singleton.IsBlacklisted(x.Path, Path.GetFileName(str), 0))
                                {
                                    // Setting Path on each new File queries the rules engine
                                    // inside the lock already held here.
                                    File fileInfo = new File(z);
                                    fileInfo.Path = str;
                                    files.Add(fileInfo);
                                }
                            }

                        }

                        // Access this from a different thread.
                        // Cf. BackgroundWorker.RunWorkerCompleted
                        a.BeginInvoke(new Action<ObservableCollection< File>>(f =>
                        {
                            // Runs later on the UI thread. BeginInvoke returns at once, so the
                            // task can finish before the files appear.
                            System.Windows.Application.Current.MainWindow.Cursor = null;
                            ((UIElement)System.Windows.Application.Current.MainWindow.Content).IsEnabled = true;

                            // Assigning through the Files setter subscribes each file and raises
                            // Files. The list built on the worker thread is only handed over here
                            // and not changed by the task afterwards.
                            z.Files = files;
                        }), y);
                    }
                    else
                    {
                        // This path still has to undo the wait cursor and disabled window set by
                        // OnFolderSelectionChanged.
                        a.BeginInvoke(new Action(() =>
                        {
                            System.Windows.Application.Current.MainWindow.Cursor = null;
                            ((UIElement)System.Windows.Application.Current.MainWindow.Content).IsEnabled = true;
                        }));
                    }
                });

        #endregion
    }
}
