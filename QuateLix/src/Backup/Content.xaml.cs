/*
 * Drives the backup page: it shows source and destination disk gauges, lets the user choose backup
 * categories or a file-and-folder selection, and starts or stops backup through RulesEngineProxy.
 * The constructor builds seven BackupCategory objects keyed by ID, and OnApplyTemplate builds the
 * gauges and starts a background statistics loop. ResetInformation runs when the shared
 * BackupInformation object becomes selected, and after apply, start and mode toggle, to reload
 * partitions, capacities, gauge bindings and the stored category choices. GaugeStatistics events
 * for tallying and backup activity write notifications, progress and help links into that same
 * BackupInformation object. The start, pause and toggle commands commit pending edits, change the
 * rules engine, then call SetIsActive, SetStartStopButtons and ResetInformation so buttons and
 * category states follow the new rules.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using WDDM;
using WDIO;
using WDLocale;
using WDRulesService;
using QuateLix.Controls;
using QuateLix.Converters;
using QuateLix.Statistics;
using QuateLix.Utilities;

namespace QuateLix.Backup
{
    public partial class Content : ScrollableArea, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name. The handler is copied to a local first, so a
        /// handler removed on another thread between the null check and the call cannot leave a
        /// null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Category ID to selected flag, as last read from or written to the rules engine.
        /// ResetInformation replaces the whole dictionary, so it may be null if
        /// GetSelectedCategories returns null. OnApplyChanges and OnRevertChanges write every
        /// mapped ID into it, including the FileFolder ID.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, bool> _selectedCategories = new System.Collections.Generic.Dictionary<string, bool>();

        #region Collections

        /// <summary>
        /// Holds only the six content categories. FileFolder is created with them but is not added,
        /// so anything bound to this collection never lists it.
        /// </summary>
        private ObservableCollection<BackupCategory> backupCategories = new ObservableCollection<BackupCategory>();
        public ObservableCollection<BackupCategory> BackupCategories
        {
            get { return backupCategories; }
            private set
            {
                backupCategories = value;
            }
        }

        #endregion

        #region Information

        /// <summary>
        /// Reacts only to the IsSelected property of Information. When it turns true, the whole
        /// page state is reloaded. Turning false and every other property change are ignored.
        /// </summary>
        protected void OnInformationPropertyChanged(
            Object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (Information.IsSelected)
                    {
                        ResetInformation();
                    }
                    break;
            }
        }

        /// <summary>
        /// Setting a new instance moves the PropertyChanged subscription from the old object to the
        /// new one, so only the current Information can trigger ResetInformation.
        /// </summary>
        private BackupInformation _information;
        public BackupInformation Information
        {
            get { return _information; }
            set
            {
                if (_information != null)
                {
                    _information.PropertyChanged -= new PropertyChangedEventHandler(OnInformationPropertyChanged);
                }
                _information = value;
                _information.PropertyChanged += new PropertyChangedEventHandler(OnInformationPropertyChanged);
            }
        }

        #endregion

        #region IsOnBoarding

        /// <summary>
        /// The setter swaps the arrow border between the short brush with a left margin of 0 while
        /// onboarding, and the long brush with a left margin of 50 otherwise. Top, right and bottom
        /// margins are kept. No change notification is raised for this property.
        /// </summary>
        private bool _IsOnboarding = false;
        public bool IsOnBoarding
        {
            get { return _IsOnboarding; }
            set
            {
                Border arrow = FindName("PART_Arrow") as Border;
                if (value)
                {
                    arrow.Background = (Brush)this.FindResource("BackupShortArrowBrush");
                    Thickness t = new Thickness(0, arrow.Margin.Top, arrow.Margin.Right, arrow.Margin.Bottom);
                    arrow.Margin = t;
                }
                else
                {
                    arrow.Background = (Brush)this.FindResource("BackupLongArrowBrush");
                    Thickness t = new Thickness(50, arrow.Margin.Top, arrow.Margin.Right, arrow.Margin.Bottom);
                    arrow.Margin = t;
                }
                _IsOnboarding = value;
            }
        }

        #endregion

        #region IsFileFolder

        /// <summary>
        /// True when the page works on an explicit file-and-folder selection, false for category
        /// backup. It is re-read from GaugeStatistics whenever both Source and Destination are
        /// known, and flipped by ToggleBackupModeExecuted. Most display, rules and statistics calls
        /// branch on it.
        /// </summary>
        private bool _isFileFolder = false;
        public bool IsFileFolder
        {
            get { return _isFileFolder; }
            set
            {
                _isFileFolder = value;
                OnPropertyChanged("IsFileFolder");
            }
        }

        #endregion

        #region Category Accessors

        /// <summary>
        /// Gets or sets Documents
        /// </summary>
        public BackupCategory Documents { get; private set; }

        /// <summary>
        /// Gets or sets Mail
        /// </summary>
        public BackupCategory Mail { get; private set; }

        /// <summary>
        /// Gets or sets Movies
        /// </summary>
        public BackupCategory Movies { get; private set; }

        /// <summary>
        /// Gets or sets Music
        /// </summary>
        public BackupCategory Music { get; private set; }

        /// <summary>
        /// Gets or sets Other
        /// </summary>
        public BackupCategory Other { get; private set; }

        /// <summary>
        /// Gets or sets Pictures
        /// </summary>
        public BackupCategory Pictures { get; private set; }

        /// <summary>
        /// Gets or sets FileFolder
        /// </summary>
        public BackupCategory FileFolder { get; private set; }

        #endregion

        #region Category Members

        /// <summary>
        /// Localized toggle-button labels. SetCategoryOrFileFolderDisplay shows the label of the
        /// other mode, so the button names the mode it switches to.
        /// </summary>
        private string _fileFolderBackupText;
        private string _categoryBackupText;

        /// <summary>
        /// Category ID to category for all seven categories, FileFolder included. Lookups ignore
        /// case, so an ID in a different case from the rules engine still matches.
        /// ResetInformation, OnApplyChanges, OnRevertChanges and the start and pause commands
        /// iterate over it.
        /// </summary>
        private Dictionary<string, BackupCategory> mapIDtoCategory =
            new Dictionary<string, BackupCategory>(
                StringComparer.InvariantCultureIgnoreCase);

        #endregion

        #region Control Members

        /// <summary>
        /// These gauge stacks are found from the template on first use. A non-null value marks the
        /// matching Initialize method as already done.
        /// </summary>
        private DiskGaugeStack _sourceStack;
        private DiskGaugeStack _destinationStack;
        private string _Source;
        private ValraVex _Destination;
        /// <summary>
        /// Set after the excluded-folder scan results have been turned into rules once. Later
        /// applies skip the scan for the life of this Content instance.
        /// </summary>
        private bool _isExludedFolderScanResultsSet = false;

        private object objectLock = new Object();

        #endregion

        public Content()
            : base()
        {
            // Builds the XAML tree first, so the FindName lookups below, such as those in
            // SetCategoryOrFileFolderDisplay, can find their parts.
            this.InitializeComponent();
            
            // Static GaugeStatistics events keep this instance subscribed for as long as the
            // statistics class holds the handlers.
            GaugeStatistics.OnTallyStarted += new EventHandler<EventArgs>(OnTallyStarted);
            GaugeStatistics.OnTallyCompleted += new EventHandler<EventArgs>(OnTallyCompleted);
            GaugeStatistics.OnBackupActive += new EventHandler<EventArgs>(OnBackupActive);
            GaugeStatistics.OnBackupInActive += new EventHandler<EventArgs>(OnBackupInActive);

            // Each category gets a localized description, a fixed ID and automation data. The same
            // ID strings reappear in GetSelectedCategories and in the gauge contents built by
            // InitializeSource and InitializeDestination, and must stay identical to them.
            this.Documents = new BackupCategory();
            this.Documents.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_DOCUMENTS");
            this.Documents.CategoryID = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
            this.Documents.AutomationId = 2100;
            this.Documents.AutomationName = "Documents";

            this.Mail = new BackupCategory();
            this.Mail.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MAIL");
            this.Mail.CategoryID = "64922e64-4c9a-45bc-bc84-b889fc50553c";
            this.Mail.AutomationId = 2101;
            this.Mail.AutomationName = "Mail";

            this.Movies = new BackupCategory();
            this.Movies.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MOVIES");
            this.Movies.CategoryID = "631e23d7-b381-44d5-8201-4204fe508cf3";
            this.Movies.AutomationId = 2102;
            this.Movies.AutomationName = "Movies";

            this.Music = new BackupCategory();
            this.Music.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_MUSIC");
            this.Music.CategoryID = "891fd160-92b3-4c13-bcdb-6688053906ff";
            this.Music.AutomationId = 2103;
            this.Music.AutomationName = "Music";

            this.Other = new BackupCategory();
            this.Other.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_OTHER");
            this.Other.CategoryID = "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6";
            this.Other.AutomationId = 2104;
            this.Other.AutomationName = "Other";

            this.Pictures = new BackupCategory();
            this.Pictures.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_PICTURES");
            this.Pictures.CategoryID = "5de283e7-7e31-4c19-800a-0edf9cee3664";
            this.Pictures.AutomationId = 2105; 
            this.Pictures.AutomationName = "Pictures";

            this.FileFolder = new BackupCategory();
            this.FileFolder.Description = WDLocale.LocaleMgr.Instance.LookupString("BACKUP_FILES_CATEGORY");
            this.FileFolder.CategoryID = "10368936-d088-40ae-95e0-34118c846e87";
            this.FileFolder.AutomationId = 2106;
            this.FileFolder.AutomationName = "FileFolder";

            // FileFolder is left out of the bound collection but is still added to the ID map
            // below.
            this.backupCategories.Add(this.Documents);
            this.backupCategories.Add(this.Mail);
            this.backupCategories.Add(this.Movies);
            this.backupCategories.Add(this.Music);
            this.backupCategories.Add(this.Other);
            this.backupCategories.Add(this.Pictures);

            this.mapIDtoCategory.Add(this.Documents.CategoryID, this.Documents);
            this.mapIDtoCategory.Add(this.Mail.CategoryID, this.Mail);
            this.mapIDtoCategory.Add(this.Movies.CategoryID, this.Movies);
            this.mapIDtoCategory.Add(this.Music.CategoryID, this.Music);
            this.mapIDtoCategory.Add(this.Other.CategoryID, this.Other);
            this.mapIDtoCategory.Add(this.Pictures.CategoryID, this.Pictures);
            this.mapIDtoCategory.Add(this.FileFolder.CategoryID, this.FileFolder);

            // Only the six content categories feed the pending-changes flag. FileFolder edits are
            // tracked through FileFolderDisplay's dirty flag instead.
            this.Documents.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);
            this.Mail.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);
            this.Movies.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);
            this.Music.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);
            this.Other.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);
            this.Pictures.PropertyChanged += new PropertyChangedEventHandler(OnSelectedChanged);

            this._fileFolderBackupText = LocaleMgr.Instance.LookupString("BACKUP_FILEFOLDER_TOGGLEBTNTXT");
            this._categoryBackupText = LocaleMgr.Instance.LookupString("BACKUP_CATEGORY_TOGGLEBTNTXT");

            // Assigning through the property attaches OnInformationPropertyChanged before any of
            // the initial values below are set. The notification and progress areas all start
            // collapsed.
            Information = new BackupInformation();
            Information.NotificationForground = NotificationInformation.TextBrush;
            Information.SuccessVisiblity = Visibility.Collapsed;
            Information.WarningVisiblity = Visibility.Collapsed;
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;

            Information.ViewFilesText = LocaleMgr.Instance.LookupString("GENERIC_HYPERLINK_VIEWFILES");
            Information.FilesNotBackedUpText = LocaleMgr.Instance.LookupString("BACKUP_LABEL_FILESNOTBACKEDUP");
            Information.BytesNotBackedUpText = LocaleMgr.Instance.LookupString("GENERIC_LABEL_SIZE");

            Information.ApplyChangesText = LocaleMgr.Instance.LookupString("BACKUP_BUTTON_APPLYCHANGES");
            Information.RevertChangesText = LocaleMgr.Instance.LookupString("BACKUP_BUTTON_REVERT");
            Information.PauseBackupText = LocaleMgr.Instance.LookupString("BACKUP_BUTTON_STOPBACKUP");
            Information.ResumeBackupText = LocaleMgr.Instance.LookupString("BACKUP_BUTTON_STARTBACKUP");

            Information.ComputerNameText = QuateLix.Utilities.ComputerMgr.ComputerName;

            Information.HelpSource = "BACKUP_INFO_URL_FP_BCKP2A";

            // file folder information headers.
            Information.TextHeaderFolder = LocaleMgr.Instance.LookupString("GENERIC_TABLECOLUMN_FOLDER");
            Information.TextHeaderFile = LocaleMgr.Instance.LookupString("GENERIC_TABLECOLUMN_FILE");
            Information.TextHeaderSize = LocaleMgr.Instance.LookupString("GENERIC_TABLECOLUMN_SIZE");
            Information.TextHeaderType = LocaleMgr.Instance.LookupString("GENERIC_TABLECOLUMN_TYPE");
            Information.TextHeaderDate = LocaleMgr.Instance.LookupString("GENERIC_TABLECOLUMN_DATE");
            // Runs before Source and Destination are known, so only the visibility part takes
            // effect here and the start/stop buttons are left untouched.
            SetCategoryOrFileFolderDisplay();
        }

        #region Category Members

        /// <summary>
        /// Created through the Win32 CreateEvent wrapper as a manual-reset event that starts
        /// unsignaled. OnStatistics sets it on start and resets it only after a successful
        /// SetRetrieveContentsFolder call.
        /// </summary>
        protected IntPtr hSetRetireveContentFolderEvent = WinApi.CreateEvent(IntPtr.Zero, true, false, string.Empty);

        /// <summary>
        /// On IsSelected or IsSelectedCommitted of any of the six content categories, recomputes
        /// the page's pending-changes flag as the OR of their IsSelectedChanged values. For
        /// example, if only Music differs from its committed state, the flag is true; once Music is
        /// committed or rolled back it becomes false again.
        /// </summary>
        private void OnSelectedChanged(object sender, PropertyChangedEventArgs e)
        {
            BackupCategory category = (sender as BackupCategory);
            if (category != null)
            {
                switch (e.PropertyName)
                {
                    case "IsSelected":
                    case "IsSelectedCommitted":
                        this.Information.IsSelectedChanged =
                            this.Documents.IsSelectedChanged ||
                            this.Mail.IsSelectedChanged ||
                            this.Movies.IsSelectedChanged ||
                            this.Music.IsSelectedChanged ||
                            this.Other.IsSelectedChanged ||
                            this.Pictures.IsSelectedChanged;
                        break;
                }
            }
        }

        #endregion

        #region Categories

        /// <summary>
        /// Runs on a background task started by OnRequestNavigate. It builds the BackupErrorsList
        /// off the UI thread, then synchronously invokes onto the dispatcher to clear the wait
        /// cursor, re-enable the main window content that OnRequestNavigate disabled, and show the
        /// errors dialog modally.
        /// </summary>
        private Action<Dispatcher, string, string> ShowErrors =
            (Dispatcher dispatcher, string source, string destination) =>
            {
                BackupErrorsList errors = new BackupErrorsList(source, destination);
                dispatcher.Invoke(
                    new Action<BackupErrorsList>(
                        (x) =>
                        {
                            Application.Current.MainWindow.Cursor = null;
                            ((UIElement)Application.Current.MainWindow.Content).IsEnabled = true;

                            ErrorsDlg errorsDlg = new ErrorsDlg();
                            errorsDlg.Errors = errors;
                            errorsDlg.Owner = Application.Current.MainWindow;
                            errorsDlg.ApplyTemplate();
                            errorsDlg.ShowDialog();
                        }), errors);
            };

        /// <summary>
        /// TimerWorkItem is queued with BeginInvoke after state changes. Asking WPF to requery
        /// commands makes the CanExecute handlers below run again, so buttons pick up the new
        /// IsUpgrading and active state.
        /// </summary>
        private delegate void TimerDispatcherDelegate();
        private void TimerWorkItem()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Reloads the page from App's selected source partition and device. It rebuilds a
        /// partition list only when the selection differs from what is shown, refreshes capacities
        /// and gauge bindings, then copies the rules engine's stored category choices into every
        /// category. Any exception is logged and swallowed, so the steps that ran before it stay
        /// applied.
        /// </summary>
        private void ResetInformation()
        {
            try
            {
                bool isPartitionChanged = false;

                App app = Application.Current as App;

                // The source list is rebuilt only when the App selection differs from the current
                // Source. The label joins the volume label with the drive letter trimmed of
                // separators; for example "Data" and "D:\" give "Data (D:)". Setting Source
                // afterwards may also re-read IsFileFolder.
                if (string.Compare(this.Source, app.SelectedSourcePartition) != 0)
                {
                    string volumeLabel = WDIO.VolumeInfo.VolumeLabel(app.SelectedSourcePartition);
                    string driveLetter = WDIO.VolumeInfo.VolumeDriveLetter(app.SelectedSourcePartition);

                    this.PART_Source.DrivePartitions.Clear();
                    this.PART_Source.AddPartition(
                        string.Format("{0} ({1})", volumeLabel, driveLetter.Trim(new char[] { Path.DirectorySeparatorChar })),
                        app.SelectedSourcePartition);

                    this.Source = app.SelectedSourcePartition;
                    // A source change counts as a partition change only when a destination with a
                    // mount point is also selected.
                    isPartitionChanged = (app.SelectedDevice != null) && !string.IsNullOrEmpty(app.SelectedDevice.MountPointWin32);
                }

                string newPartition = app.SelectedDevice != null ? app.SelectedDevice.MountPointWin32 : string.Empty;
                string oldPartition = this.PART_Destination.SelectedPartition != null ? this.PART_Destination.SelectedPartition.Volume : string.Empty;

                // Compares the selected device's mount point with the volume currently shown on
                // the destination stack. A difference rebuilds the destination display. A NAS is
                // labeled by its share name, or by its friendly name when the share is
                // "SmartWare". Other devices use their mount point label.
                if ((app.SelectedDevice != null) && !newPartition.Equals(oldPartition))
                {
                    isPartitionChanged = true;

                    this.PART_Destination.RadioButton.DriveType = (WDDM.DriveRadioButtonTypes)new DriveTypeConverter().Convert(app.SelectedDevice, typeof(WDDM.DriveRadioButtonTypes), null, null);
                    this.PART_Destination.RadioButton.Text = app.SelectedDevice.ToString();
                    this.PART_Destination.DrivePartitions.Clear();
                    this.PART_Destination.AddPartition(
                        app.SelectedDevice.IsNAS
                            ? "SmartWare".Equals(app.SelectedDevice.Share)
                                ? app.SelectedDevice.FriendlyName
                                : app.SelectedDevice.Share
                            : app.SelectedDevice.MountPointLabel,
                        app.SelectedDevice.MountPointWin32);
                    this.PART_Destination.FriendlyName = app.SelectedDevice.IsNAS ? app.SelectedDevice.FriendlyName : string.Empty;
                    this.Destination = app.SelectedDevice;
                }
                // After either side changes, the file-and-folder tree is refreshed so it shows the
                // new source and destination.
                if (isPartitionChanged)
                {
                    this.PART_FileFolderDisplay.UpdateAllItemsAndRefresh(null);
                }

                long totalBytes = 0;
                long freeBytes = 0;

                // Capacities are read directly here. The statistics loop refreshes them every two
                // seconds through GetSourceSideTotals and GetDestinationSideTotals.
                totalBytes = VolumeInfo.TotalCapacity(Source);
                freeBytes = VolumeInfo.FreeCapacity(Source);
                this.Information.SourceFreeCapacity = freeBytes;
                this.Information.SourceTotalCapacity = totalBytes;

                totalBytes = VolumeInfo.TotalCapacity(Destination.MountPointWin32);
                freeBytes = VolumeInfo.FreeCapacity(Destination.MountPointWin32);
                this.Information.DestinationFreeCapacity = freeBytes;
                this.Information.DestinationTotalCapacity = totalBytes;

                // The source gauge is bound to the tally counters and the destination gauge to the
                // backed-up and error counters. In file-folder mode the destination binding gets
                // an empty source, matching the null source used for file-folder statistics
                // elsewhere.
                GaugeStatistics.SetBindings(Source, Destination.MountPointRules, this.PART_Source, false, false,
                    PART_FilesTally,
                    PART_BytesTally,
                    null,
                    null,
                    this.IsFileFolder);
                GaugeStatistics.SetBindings(this.IsFileFolder ? string.Empty : Source, Destination.MountPointRules, this.PART_Destination, true, false,
                    PART_FilesBackup,
                    PART_BytesBackup,
                    PART_FilesError,
                    PART_BytesError,
                    this.IsFileFolder);

                this.Information.SuccessVisiblity = Visibility.Collapsed;
                this.Information.WarningVisiblity = Visibility.Collapsed;

                this.Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP2A" : "BACKUP_INFO_URL_FP_BCKP2A";

                // Asks the rules engine to retrieve the contents folder right away, in addition to
                // the request made at startup by the statistics loop.
                RulesEngineProxy.Singleton.SetRetrieveContentsFolder();

                this._selectedCategories = RulesEngineProxy.Singleton.GetSelectedCategories(Environment.UserName, Source, Destination.MountPointRules);

                // For every mapped category, the stored choice, or false when it is missing or the
                // dictionary is null, is set and committed. Committing makes it the new baseline
                // for later revert. A category is shown active only when backup is active and it
                // is selected. FileFolder is always active.
                foreach (var keyValuePair in this.mapIDtoCategory)
                {
                    bool selected = false;
                    if ((this._selectedCategories != null) && this._selectedCategories.ContainsKey(keyValuePair.Key))
                    {
                        selected = this._selectedCategories[keyValuePair.Key];
                    }
                    keyValuePair.Value.IsSelected = selected;
                    keyValuePair.Value.CommitSelected();

                    keyValuePair.Value.IsActive =
                        this.Information.IsActive != BackupInformation.ActiveStatus.NotActive &&
                        keyValuePair.Value.IsSelected;

                    if (string.Compare(this.FileFolder.CategoryID, keyValuePair.Key, true) == 0)
                    {
                        keyValuePair.Value.IsActive = true;
                    }
                }

                // Queued on the dispatcher rather than called directly, so command requery happens
                // after the current handler finishes.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new TimerDispatcherDelegate(TimerWorkItem));
            }
            catch (Exception exception)
            {
                ApplicationLog.Instance.LogEvent(exception.ToString());
            }
        }

        /// <summary>
        /// Converts the selected categories into a flags value by matching each one's ID against
        /// the six content category IDs. For example, Documents and Music selected give Documents |
        /// Music. The FileFolder ID matches no case, so it never adds a flag, and nothing selected
        /// gives None. The switch compares case-sensitively, unlike the map.
        /// </summary>
        protected CategoryFlags GetSelectedCategories()
        {
            CategoryFlags categoryFlags = CategoryFlags.None;

            foreach (var backupCategory in this.mapIDtoCategory)
            {
                if (backupCategory.Value.IsSelected)
                {
                    switch (backupCategory.Value.CategoryID)
                    {
                        case "f3bc90b5-6f14-41d3-abab-35bd837b3b6b":
                            categoryFlags |= CategoryFlags.Documents;
                            break;
                        case "64922e64-4c9a-45bc-bc84-b889fc50553c":
                            categoryFlags |= CategoryFlags.Mail;
                            break;
                        case "631e23d7-b381-44d5-8201-4204fe508cf3":
                            categoryFlags |= CategoryFlags.Movies;
                            break;
                        case "891fd160-92b3-4c13-bcdb-6688053906ff":
                            categoryFlags |= CategoryFlags.Music;
                            break;
                        case "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6":
                            categoryFlags |= CategoryFlags.Other;
                            break;
                        case "5de283e7-7e31-4c19-800a-0edf9cee3664":
                            categoryFlags |= CategoryFlags.Pictures;
                            break;
                    }
                }
            }
            return (categoryFlags);
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Refreshes source capacity into Information. It does nothing until a source partition is
        /// known.
        /// </summary>
        protected void GetSourceSideTotals()
        {
            if (!string.IsNullOrEmpty(this.Source))
            {
                long totalBytes = VolumeInfo.TotalCapacity(Source);
                long freeBytes = VolumeInfo.FreeCapacity(Source);
                this.Information.SourceFreeCapacity = freeBytes;
                this.Information.SourceTotalCapacity = totalBytes;
            }
        }

        /// <summary>
        /// Besides refreshing destination capacity, it reports used space to GaugeStatistics,
        /// clamped at zero. For example, total 500 GB and free 120 GB report 380 GB; free larger
        /// than total reports 0.
        /// </summary>
        protected void GetDestinationSideTotals()
        {
            if (this.Destination != null)
            {
                long totalBytes = VolumeInfo.TotalCapacity(Destination.MountPointWin32);
                long freeBytes = VolumeInfo.FreeCapacity(Destination.MountPointWin32);
                this.Information.DestinationFreeCapacity = freeBytes;
                this.Information.DestinationTotalCapacity = totalBytes;
                GaugeStatistics.SetDestinationUsedCapacity(Destination.MountPointRules, Math.Max(totalBytes - freeBytes, 0));
            }
        }

        #endregion

        #region GaugeStatistics Events

        /// <summary>
        /// IsBackingUp and IsTalling are set only by the GaugeStatistics handlers below. They
        /// decide which notification wins when tallying and backing up overlap.
        /// </summary>
        public bool IsBackingUp { get; private set; }
        public bool IsTalling { get; private set; }

        /// <summary>
        /// Marks a tally in progress. The "finding files" notification and progress indicators are
        /// shown only when no backup is running, so backup progress is not hidden by a tally.
        /// </summary>
        private void OnTallyStarted(object sender, EventArgs args)
        {
            this.IsTalling = true;
            if (!this.IsBackingUp)
            {
                this.Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP1A" : "BACKUP_INFO_URL_FP_BCKP1A";
                this.Information.Notification = LocaleMgr.Instance.LookupString("HOME_NOTIFICATION_FINDINGFILES");
                this.Information.ProgressBarVisiblity = Visibility.Visible;
                this.Information.BarberPoleVisiblity = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears the tally flag and always resets the help link. Progress is hidden and the mode
        /// notification is restored only when no backup is running; otherwise the backup display
        /// stays as it is.
        /// </summary>
        private void OnTallyCompleted(object sender, EventArgs args)
        {
            this.IsTalling = false;
            this.Information.HelpSource = "BACKUP_INFO_URL_FP_BCKP2A";
            if (!this.IsBackingUp)
            {
                this.Information.ProgressBarVisiblity = Visibility.Collapsed;
                this.Information.BarberPoleVisiblity = Visibility.Collapsed;
                this.Information.Notification = LocaleMgr.Instance.LookupString(this.IsFileFolder ? "BACKUP_NOTIFICATION_FILEFOLDER_MODE" : "BACKUP_NOTIFICATION_CATEGORY_MODE");
            }
        }

        /// <summary>
        /// Refreshes progress while backup is active. In file-folder mode the statistics are read
        /// with a null source. The selected and backed-up values come from the byte getters, so
        /// comparisons and the progress bar work in bytes. Nothing beyond the counters and help
        /// link changes when the rules engine reports backup disabled. Exceptions are logged and
        /// swallowed.
        /// </summary>
        private void OnBackupActive(object sender, EventArgs args)
        {
            try
            {
                if (this.Destination != null)
                {
                    Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP3A" : "BACKUP_INFO_URL_FP_BCKP3A";
                    Information.FilesNotBackedUp = QuateLix.Statistics.GaugeStatistics.GetFilesError(IsFileFolder ? null : Source, Destination.MountPointRules);
                    Information.FilesSelectedForBackup = QuateLix.Statistics.GaugeStatistics.GetBytesTally(IsFileFolder ? null : Source, Destination.MountPointRules);
                    Information.FilesBackedUp = QuateLix.Statistics.GaugeStatistics.GetBytesBackup(IsFileFolder ? null : Source, Destination.MountPointRules);

                    Information.ProgressBarMaximum = QuateLix.Statistics.GaugeStatistics.GetBytesTally(IsFileFolder ? null : Source, Destination.MountPointRules);
                    Information.ProgressBarValue = QuateLix.Statistics.GaugeStatistics.GetBytesBackup(IsFileFolder ? null : Source, Destination.MountPointRules);

                    RulesEngineProxy rulesEngineProxy = new RulesEngineProxy();

                    if (rulesEngineProxy.IsBackupEnabled(Environment.UserName, IsFileFolder ? null : Source, Destination.MountPointRules))
                    {
                        // In file-folder mode an enabled backup always counts as running. In
                        // category mode it runs only while tallied bytes exceed backed-up bytes;
                        // for example, 10 GB tallied and 4 GB copied is running, and 10 GB and 10
                        // GB is not.
                        IsBackingUp = IsFileFolder ? true : (Information.FilesSelectedForBackup > Information.FilesBackedUp);

                        if (IsBackingUp)
                        {
                            Information.SuccessVisiblity = (0 == (Information.FilesSelectedForBackup - Information.FilesBackedUp)) && (Information.FilesNotBackedUp == 0) ? Visibility.Visible : Visibility.Collapsed;
                            Information.ProgressBarVisiblity = Visibility.Visible;
                            Information.BarberPoleVisiblity = Visibility.Visible;

                            if (IsFileFolder)
                            {
                                Information.Notification = LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_COPYING");
                            }
                            else
                            {
                                // In category mode the notification formats copied then total
                                // bytes, each with the "#0.00" pattern, into the localized
                                // "copied" string.
                                Information.Notification = 
                                    string.Format(WDLocale.LocaleMgr.Instance.LookupString("GENERIC_NOTIFICATION_COPIED"), 
                                        QuateLix.Utilities.SizeConverter.TotalString(Information.ProgressBarValue, "#0.00"), 
                                        QuateLix.Utilities.SizeConverter.TotalString(Information.ProgressBarMaximum, "#0.00"));
                            }
                        }
                        else
                        {
                            // Backup is enabled but has nothing left to copy. Success shows only
                            // when the counts are equal and there are no errors; the text says
                            // success when backed-up bytes reach the tally with no errors, and
                            // partial backup otherwise.
                            Information.ProgressBarVisiblity = Visibility.Collapsed;
                            Information.BarberPoleVisiblity = Visibility.Collapsed;
                            Information.SuccessVisiblity =
                                (Information.FilesSelectedForBackup == Information.FilesBackedUp) && (Information.FilesNotBackedUp == 0) ? System.Windows.Visibility.Visible : Visibility.Collapsed;
                            Information.Notification = LocaleMgr.Instance.LookupString(
                                (Information.FilesSelectedForBackup <= Information.FilesBackedUp) && (Information.FilesNotBackedUp == 0)
                                    ? "BACKUP_NOTIFICATION_BACKUPSUCCESS"
                                    : "BACKUP_NOTIFICATION_PARTIALBACKUP");
                            // A running tally overrides the result text, because the totals are
                            // still being counted.
                            if (IsTalling)
                            {
                                Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP1A" : "BACKUP_INFO_URL_FP_BCKP1A";
                                Information.Notification = LocaleMgr.Instance.LookupString("HOME_NOTIFICATION_FINDINGFILES");
                                Information.ProgressBarVisiblity = Visibility.Visible;
                                Information.BarberPoleVisiblity = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLog.Instance.LogEvent(exception);
            }
        }

        /// <summary>
        /// Handles backup going idle. It clears IsBackingUp, hides progress and reads the final
        /// counters. Enabled backup gets a success or partial result; disabled backup with data
        /// already copied says stopped; otherwise the mode notification or, during a tally,
        /// "finding files" is shown.
        /// </summary>
        private void OnBackupInActive(object sender, EventArgs args)
        {
            try
            {
                if (this.Destination != null)
                {
                    Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP4A" : "BACKUP_INFO_URL_FP_BCKP4A";

                    this.IsBackingUp = false;
                    this.Information.ProgressBarVisiblity = Visibility.Collapsed;
                    this.Information.BarberPoleVisiblity = Visibility.Collapsed;

                    this.Information.FilesNotBackedUp = QuateLix.Statistics.GaugeStatistics.GetFilesError(IsFileFolder ? null : Source, Destination.MountPointRules);
                    this.Information.FilesSelectedForBackup = QuateLix.Statistics.GaugeStatistics.GetBytesTally(IsFileFolder ? null : Source, Destination.MountPointRules);
                    this.Information.FilesBackedUp = QuateLix.Statistics.GaugeStatistics.GetBytesBackup(IsFileFolder ? null : Source, Destination.MountPointRules);

                    RulesEngineProxy rulesEngineProxy = new RulesEngineProxy();
                    if (rulesEngineProxy.IsBackupEnabled(Environment.UserName, IsFileFolder ? null : Source, Destination.MountPointRules))
                    {
                        Information.SuccessVisiblity =
                            (Information.FilesSelectedForBackup == Information.FilesBackedUp) && (Information.FilesNotBackedUp == 0) ? System.Windows.Visibility.Visible : Visibility.Collapsed;
                        Information.Notification = LocaleMgr.Instance.LookupString(
                            (Information.FilesSelectedForBackup <= Information.FilesBackedUp) && (Information.FilesNotBackedUp == 0)
                                ? "BACKUP_NOTIFICATION_BACKUPSUCCESS"
                                : "BACKUP_NOTIFICATION_PARTIALBACKUP");
                    }
                    else if (this.Information.FilesBackedUp > 0)
                    {
                        this.Information.Notification = LocaleMgr.Instance.LookupString("BACKUP_NOTIFICATION_BACKUPSTOPPED");
                    }
                    else
                    {
                        this.Information.Notification = LocaleMgr.Instance.LookupString(this.IsFileFolder ? "BACKUP_NOTIFICATION_FILEFOLDER_MODE" : "BACKUP_NOTIFICATION_CATEGORY_MODE");
                        if (IsTalling)
                        {
                            this.Information.HelpSource = IsOnBoarding ? "BACKUP_INFO_URL_BCKP1A" : "BACKUP_INFO_URL_FP_BCKP1A";
                            this.Information.Notification = LocaleMgr.Instance.LookupString("HOME_NOTIFICATION_FINDINGFILES");
                            Information.ProgressBarVisiblity = Visibility.Visible;
                            Information.BarberPoleVisiblity = Visibility.Visible;
                        }
                    }

                    // If the stop button is showing but the rules engine no longer reports backup
                    // enabled, the page switches to not active and shows the start button. This
                    // keeps the buttons in step when backup is disabled by something other than
                    // this page.
                    if (Visibility.Visible == this.StopButtonVisibility)
                    {
                        if (!rulesEngineProxy.IsBackupEnabled(Environment.UserName, IsFileFolder ? null : Source, this.Destination.MountPointRules))
                        {
                            this.Information.IsActive = BackupInformation.ActiveStatus.NotActive;
                            this.SetStartStopButtons();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLog.Instance.LogEvent(exception);
            }
        }

        #endregion

        #region Control Accessors

        /// <summary>
        /// Pushes the value to FileFolderDisplay before storing it. Only when both Source and
        /// Destination are set does it recompute the active status, re-read the mode preference for
        /// this pair and refresh the mode display.
        /// </summary>
        public string Source
        {
            get { return _Source; }
            private set
            {
                this.FileFolderDisplay.Source = value;

                _Source = value;
                if ((value != null) && (this.Destination != null))
                {
                    this.SetIsActive();

                    this.IsFileFolder = !QuateLix.Statistics.GaugeStatistics.GetPreferenceIsCategoryBackup(Source, Destination.MountPointRules);

                    SetCategoryOrFileFolderDisplay();
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Mirrors Source: the destination's rules mount point goes to FileFolderDisplay first.
        /// Active status and mode are re-read only when a source is already known. ResetInformation
        /// sets Source before Destination, so on first load this setter performs the combined
        /// update.
        /// </summary>
        public WDDM.ValraVex Destination
        {
            get { return _Destination; }
            private set
            {
                this.FileFolderDisplay.Destination = value.MountPointRules;

                _Destination = value;
                if ((value != null) && (this.Source != null))
                {
                    this.SetIsActive();
                    this.IsFileFolder = !QuateLix.Statistics.GaugeStatistics.GetPreferenceIsCategoryBackup(Source, value.MountPointRules);

                    SetCategoryOrFileFolderDisplay();
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Looks up the template part on first access and caches it. If the lookup fails, null is
        /// returned and the lookup is retried on the next access.
        /// </summary>
        protected FileFolderDisplay FileFolderDisplay
        {
            get
            {
                if (_fileFolderDisplay == null)
                {
                    _fileFolderDisplay = FindName("PART_FileFolderDisplay") as FileFolderDisplay;
                }

                return _fileFolderDisplay;
            }
        }
        
        #endregion

        #region Events

        /// <summary>
        /// Bubbling routed events raised by StartBackupExecuted and PauseBackupExecuted so parent
        /// elements can react after backup is started or stopped.
        /// </summary>
        public static readonly RoutedEvent StartBackupEvent = EventManager.RegisterRoutedEvent("StartBackup",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(Backup));

        [Category("Behavior")]
        public event RoutedEventHandler StartBackup
        {
            add { AddHandler(StartBackupEvent, value); }
            remove { RemoveHandler(StartBackupEvent, value); }
        }

        public static readonly RoutedEvent StopBackupEvent = EventManager.RegisterRoutedEvent("StopBackup",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(Backup));

        [Category("Behavior")]
        public event RoutedEventHandler StopBackup
        {
            add { AddHandler(StopBackupEvent, value); }
            remove { RemoveHandler(StopBackupEvent, value); }
        }

        /// <summary>
        /// Skips all runtime setup in the designer. At run time it localizes the expander header
        /// and builds both gauge stacks once; InitializeSource also starts the statistics worker.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                Expander expander = FindName("PART_Expander") as Expander;
                expander.Header = LocaleMgr.Instance.LookupString("GENERIC_DISCLOSURETRIANGLE_ADVANCEDVIEW");

                InitializeSource();
                InitializeDestination();
            }
        }

        /// <summary>
        /// Only while onboarding, moves the arrow's left margin to 100 when the advanced view
        /// expands and back to 0 when it collapses, keeping the arrow aligned with the expanded
        /// layout.
        /// </summary>
        private void OnExpanded(Object sender,
            RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            if (expander != null)
            {
                if (IsOnBoarding)
                {
                    Border arrow = FindName("PART_Arrow") as Border;
                    Thickness t;
                    if (expander.IsExpanded)
                    {
                        t = new Thickness(100, arrow.Margin.Top, arrow.Margin.Right, arrow.Margin.Bottom);
                    }
                    else
                    {
                        t = new Thickness(0, arrow.Margin.Top, arrow.Margin.Right, arrow.Margin.Bottom);
                    }
                    arrow.Margin = t;
                }
            }
        }

        /// <summary>
        /// Shows a wait cursor and disables the main window before handing error loading to a
        /// background task; ShowErrors undoes both on the UI thread. In file-folder mode an empty
        /// source is passed.
        /// </summary>
        private void OnRequestNavigate(Object sender, RequestNavigateEventArgs e)
        {
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            ((UIElement)Application.Current.MainWindow.Content).IsEnabled = false;
            Task.Factory.StartNew(() => ShowErrors(this.Dispatcher, this.IsFileFolder ? string.Empty : Source, this.Destination.MountPointRules));
        }

        /// <summary>
        /// Background loop of the statistics worker. It waits up to 2000 ms on the application exit
        /// event and this page's folder-retrieval event. Exit ends the worker, a folder request
        /// calls the rules engine, and a timeout refreshes capacities while the app is not
        /// suspended and this page is selected or onboarding. Exceptions are logged and the loop
        /// continues.
        /// </summary>
        private void OnStatistics(object sender, DoWorkEventArgs e)
        {
            RulesEngineProxy rulesEngineProxy = null;

            BackupInformation backupInformation = e.Argument as BackupInformation;

            // Signalled at start so the first wait returns at once and the contents folder is
            // retrieved before the first periodic refresh.
            WinApi.SetEvent(this.hSetRetireveContentFolderEvent);

            IntPtr[] events = new IntPtr[]
            {
                App.hExitEvent,
                this.hSetRetireveContentFolderEvent
            };

            while (true)
            {
                try
                {
                    rulesEngineProxy = new RulesEngineProxy();

                    // With wait-all false, the result is the index of a signalled handle. If both
                    // are signalled, the lowest index, the exit event, is reported, so shutdown
                    // takes priority over a pending folder request.
                    switch (WinApi.WaitForMultipleObjects(
                        (uint)events.Length,
                        events,
                        false,
                        2000))
                    {
                        case WinApi.WAIT_OBJECT_0:
                            return;
                        case (WinApi.WAIT_OBJECT_0 + 1):
                            {
                                try
                                {
                                    rulesEngineProxy.SetRetrieveContentsFolder();

                                    // Reset only after success. Because the event is manual-reset,
                                    // a failed call leaves it signalled and the next wait retries
                                    // immediately.
                                    WinApi.ResetEvent(this.hSetRetireveContentFolderEvent);
                                }
                                catch
                                {
                                }
                            }
                            break;
                        case WinApi.WAIT_TIMEOUT:
                            // A zero timeout makes this a non-blocking check: the refresh runs
                            // only while the not-suspended event is signalled, and is skipped
                            // otherwise until the next two-second timeout.
                            if (WinApi.WaitForSingleObject(App.hNotSuspendedEvent, 0) == WinApi.WAIT_OBJECT_0)
                            {
                                if (this.Information.IsSelected || this.IsOnBoarding)
                                {
                                    // With no source or destination, the IsUpgrading flag on the
                                    // BackupInformation passed to the worker is cleared. The
                                    // start, pause and toggle commands are enabled only while it
                                    // is false.
                                    if (string.IsNullOrEmpty(this.Source) || (this.Destination == null))
                                    {
                                        backupInformation.IsUpgrading = false;
                                    }
                                    GetSourceSideTotals();
                                    GetDestinationSideTotals();
                                    rulesEngineProxy.IsBackupEnabled(Environment.UserName, this.IsFileFolder ? null : Source, Destination.MountPointRules);
                                }
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    ApplicationLog.Instance.LogEvent(exception.ToString());
                }
            }
        }

        private BackgroundWorker statisticsWorker = null;

        private FileFolderDisplay _fileFolderDisplay;

        /// <summary>
        /// Builds the source gauge once. It also starts the statistics worker, once, with
        /// Information as its argument. The stack's radio button is fixed as checked and disabled,
        /// its icon depends on whether the machine is a laptop, and its text is the computer name.
        /// </summary>
        private void InitializeSource()
        {
            if (_sourceStack == null)
            {
                if (statisticsWorker == null)
                {
                    statisticsWorker = new BackgroundWorker();
                    statisticsWorker.DoWork += new DoWorkEventHandler(OnStatistics);
                    statisticsWorker.RunWorkerAsync(Information);
                }

                _sourceStack = FindName("PART_Source") as DiskGaugeStack;
                _sourceStack.ApplyTemplate();
                _sourceStack.RadioButton.IsEnabled = false;
                _sourceStack.RadioButton.IsChecked = true;
                _sourceStack.RadioButton.GroupName = "System";
                _sourceStack.RadioButton.DriveType =  ComputerMgr.IsLaptop() 
                    ? DriveRadioButtonTypes.SourceLaptopToBackup 
                    : DriveRadioButtonTypes.SourceDesktopToBackup;
                _sourceStack.RadioButton.Text = ComputerMgr.ComputerName;

                Binding binding = new Binding("SourceFreeCapacity");
                binding.Source = Information;
                _sourceStack.Gauge.SetBinding(DiskGauge.FreeCapacityProperty, binding);

                binding = new Binding("SourceTotalCapacity");
                binding.Source = Information;
                _sourceStack.Gauge.SetBinding(DiskGauge.TotalCapacityProperty, binding);

                // The retrieved and system segments take their sizes from Information properties.
                DiskGaugeContent retrievedContent = new DiskGaugeContent();
                retrievedContent.CategoryID = "3240F0E8-632C-405A-B9E1-FF66E92A096A";
                retrievedContent.Category = "BACKUP_CATEGORY_RETRIEVED";
                retrievedContent.Margin = new Thickness(0, 0, 0, 2);
                retrievedContent.BorderThickness = new Thickness(1);
                binding = new Binding();
                binding.Source = Information;
                binding.Path = new PropertyPath("RetrievedBytes");
                retrievedContent.SetBinding(DiskGaugeContent.UsedCapacityProperty, binding);
                binding = new Binding();
                binding.Source = Information;
                binding.Path = new PropertyPath("RetrievedFiles");
                retrievedContent.SetBinding(DiskGaugeContent.FilesProperty, binding);

                DiskGaugeContent systemContent = new DiskGaugeContent();
                systemContent.CategoryID = "0CDC103E-20E6-4708-A44C-240DF68A0C71";
                systemContent.Category = "BACKUP_CATEGORY_SYSTEM";
                systemContent.Margin = new Thickness(0, 0, 0, 2);
                systemContent.BorderThickness = new Thickness(1);
                binding = new Binding();
                binding.Source = Information;
                binding.Path = new PropertyPath("SystemBytes");
                systemContent.SetBinding(DiskGaugeContent.UsedCapacityProperty, binding);

                // For each content category the gauge segment is the binding source: its
                // UsedCapacity flows one way into the matching BackupCategory's TotalBytes, so
                // category sizes come from the source gauge. The segment IDs are the same strings
                // assigned in the constructor.
                DiskGaugeContent pictures = new DiskGaugeContent();
                pictures.CategoryID = "5de283e7-7e31-4c19-800a-0edf9cee3664";
                pictures.Category = "BACKUP_CATEGORY_PICTURES";
                pictures.Margin = new Thickness(0);
                pictures.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = pictures };
                Pictures.SetBinding(ContentCategory.TotalBytesProperty, binding);

                DiskGaugeContent other = new DiskGaugeContent();
                other.CategoryID = "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6";
                other.Category = "BACKUP_CATEGORY_OTHER";
                other.Margin = new Thickness(0);
                other.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = other };
                Other.SetBinding(ContentCategory.TotalBytesProperty, binding);

                DiskGaugeContent music = new DiskGaugeContent();
                music.CategoryID = "891fd160-92b3-4c13-bcdb-6688053906ff";
                music.Category = "BACKUP_CATEGORY_MUSIC";
                music.Margin = new Thickness(0);
                music.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = music };
                Music.SetBinding(ContentCategory.TotalBytesProperty, binding);

                DiskGaugeContent movies = new DiskGaugeContent();
                movies.CategoryID = "631e23d7-b381-44d5-8201-4204fe508cf3";
                movies.Category = "BACKUP_CATEGORY_MOVIES";
                movies.Margin = new Thickness(0);
                movies.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = movies };
                Movies.SetBinding(ContentCategory.TotalBytesProperty, binding);

                DiskGaugeContent mail = new DiskGaugeContent();
                mail.CategoryID = "64922e64-4c9a-45bc-bc84-b889fc50553c";
                mail.Category = "BACKUP_CATEGORY_MAIL";
                mail.Margin = new Thickness(0);
                mail.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = mail };
                Mail.SetBinding(ContentCategory.TotalBytesProperty, binding);

                DiskGaugeContent documents = new DiskGaugeContent();
                documents.CategoryID = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
                documents.Category = "BACKUP_CATEGORY_DOCUMENTS";
                documents.Margin = new Thickness(0);
                documents.Style = (Style)FindResource("SourceContent");
                binding = new Binding("UsedCapacity") { Mode = BindingMode.OneWay, Source = documents };
                Documents.SetBinding(ContentCategory.TotalBytesProperty, binding);

                // The file-folder segment is styled like the others but has no binding to a
                // category.
                DiskGaugeContent fileFolder = new DiskGaugeContent();
                fileFolder.CategoryID = "10368936-d088-40ae-95e0-34118c846e87";
                fileFolder.Category = "BACKUP_FILES_CATEGORY";
                fileFolder.Margin = new Thickness(0);
                fileFolder.Style = (Style)FindResource("SourceContent");

                // Segments are added in a fixed order, with the retrieved and system segments
                // first and without the extra argument.
                _sourceStack.Gauge.AddContent(retrievedContent);
                _sourceStack.Gauge.AddContent(systemContent);
                _sourceStack.Gauge.AddContent(documents, true);
                _sourceStack.Gauge.AddContent(mail, true);
                _sourceStack.Gauge.AddContent(movies, true);
                _sourceStack.Gauge.AddContent(music, true);
                _sourceStack.Gauge.AddContent(other, true);
                _sourceStack.Gauge.AddContent(pictures, true);
                _sourceStack.Gauge.AddContent(fileFolder, true);

                // In file-folder mode the source gauge and partition list are hidden.
                // SetCategoryOrFileFolderDisplay repeats this on later mode changes.
                _sourceStack.Gauge.Visibility = IsFileFolder ? Visibility.Hidden : Visibility.Visible;
                _sourceStack.PartitionVisibility = IsFileFolder ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds the destination gauge once, with the same fixed, disabled radio button as the
        /// source side. Capacity is bound to Information, and a versions segment is bound to
        /// AdditionalBytes. The category segments here carry only IDs and destination styling, with
        /// no bindings to the categories.
        /// </summary>
        private void InitializeDestination()
        {
            if (_destinationStack == null)
            {
                _destinationStack = FindName("PART_Destination") as DiskGaugeStack;
                _destinationStack.ApplyTemplate();

                _destinationStack.RadioButton.GroupName = "EcoSystem";
                _destinationStack.RadioButton.IsEnabled = false;
                _destinationStack.RadioButton.IsChecked = true;

                Binding binding = new Binding("DestinationFreeCapacity");
                binding.Source = Information;
                _destinationStack.Gauge.SetBinding(DiskGauge.FreeCapacityProperty, binding);

                binding = new Binding("DestinationTotalCapacity");
                binding.Source = Information;
                _destinationStack.Gauge.SetBinding(DiskGauge.TotalCapacityProperty, binding);

                DiskGaugeContent versions = new DiskGaugeContent();
                versions.CategoryID = "3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2";
                versions.Category = "BACKUP_CATEGORY_VERSIONS";
                versions.Margin = new Thickness(0, 0, 0, 2);
                binding = new Binding();
                binding.Source = Information;
                binding.Path = new PropertyPath("AdditionalBytes");
                versions.SetBinding(DiskGaugeContent.UsedCapacityProperty, binding);

                DiskGaugeContent pictures = new DiskGaugeContent();
                pictures.CategoryID = "5de283e7-7e31-4c19-800a-0edf9cee3664";
                pictures.Category = "BACKUP_CATEGORY_PICTURES";
                pictures.Margin = new Thickness(0);
                pictures.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent other = new DiskGaugeContent();
                other.CategoryID = "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6";
                other.Category = "BACKUP_CATEGORY_OTHER";
                other.Margin = new Thickness(0);
                other.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent music = new DiskGaugeContent();
                music.CategoryID = "891fd160-92b3-4c13-bcdb-6688053906ff";
                music.Category = "BACKUP_CATEGORY_MUSIC";
                music.Margin = new Thickness(0);
                music.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent movies = new DiskGaugeContent();
                movies.CategoryID = "631e23d7-b381-44d5-8201-4204fe508cf3";
                movies.Category = "BACKUP_CATEGORY_MOVIES";
                movies.Margin = new Thickness(0);
                movies.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent mail = new DiskGaugeContent();
                mail.CategoryID = "64922e64-4c9a-45bc-bc84-b889fc50553c";
                mail.Category = "BACKUP_CATEGORY_MAIL";
                mail.Margin = new Thickness(0);
                mail.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent documents = new DiskGaugeContent();
                documents.CategoryID = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
                documents.Category = "BACKUP_CATEGORY_DOCUMENTS";
                documents.Margin = new Thickness(0);
                documents.Style = (Style)FindResource("DestinationContent");

                DiskGaugeContent fileFolder = new DiskGaugeContent();
                fileFolder.CategoryID = "10368936-d088-40ae-95e0-34118c846e87";
                fileFolder.Category = "BACKUP_FILES_CATEGORY";
                fileFolder.Margin = new Thickness(0);
                fileFolder.Style = (Style)FindResource("DestinationContent");

                _destinationStack.Gauge.AddContent(versions);
                _destinationStack.Gauge.AddContent(documents, true);
                _destinationStack.Gauge.AddContent(mail, true);
                _destinationStack.Gauge.AddContent(movies, true);
                _destinationStack.Gauge.AddContent(music, true);
                _destinationStack.Gauge.AddContent(other, true);
                _destinationStack.Gauge.AddContent(pictures, true);
                _destinationStack.Gauge.AddContent(fileFolder, true);
            }
        }

        /// <summary>
        /// Saves pending edits to the rules engine, then reloads the page. It needs both a source
        /// and a destination. In file-folder mode it does nothing unless the rules engine's
        /// file-folder cache has entries. StartBackupExecuted also calls it with null event args.
        /// </summary>
        private void OnApplyChanges(Object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Source) && (Destination != null))
            {
                if (this.IsFileFolder)
                {
                    if (!RulesEngineProxy.Singleton.IsFileFolderCacheEmpty())
                    {
                        // The first apply in this instance waits for the excluded-folder scan,
                        // polling every 500 ms on the calling thread behind a wait cursor. It then
                        // adds a rule for each excluded path before the cache is applied.
                        if (!this._isExludedFolderScanResultsSet)
                        {
                            ExcludedFolderScanner excludedFolderScanner = ExcludedFolderScanner.GetScanner();

                            if (excludedFolderScanner.IsScanning)
                            {
                                Cursor c = this.Cursor;
                                this.Cursor = Cursors.Wait;
                                while (excludedFolderScanner.IsScanning)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                                this.Cursor = c;
                            }
                            foreach (string excludedFolder in excludedFolderScanner.ExcludedFolderPaths)
                            {
                                RulesEngineProxy.Singleton.SetFileFolderRule(Environment.UserName, excludedFolder, null, this.Destination.MountPointRules, false, true);
                            }
                            this._isExludedFolderScanResultsSet = true;
                        }

                        RulesEngineProxy.Singleton.ApplyFileFolderCache(Environment.UserName);
                        this.FileFolderDisplay.ClearDirtyFlag();
                        this.Information.IsSelectedChanged = false;
                    }
                }
                else if (_selectedCategories != null)
                {

                    // Commits every mapped category, including FileFolder, copies its state into
                    // the dictionary, and stores the whole dictionary as the category rules for
                    // this user, source and destination.
                    foreach (var keyValuePair in this.mapIDtoCategory)
                    {
                        keyValuePair.Value.CommitSelected();
                        _selectedCategories[keyValuePair.Key] = keyValuePair.Value.IsSelected;
                    }

                    RulesEngineProxy.Singleton.SetCategoryRules(Environment.UserName, Source, Destination.MountPointRules, _selectedCategories);
                }
                // Reloads from the rules engine, so the display reflects what was actually stored.
                this.ResetInformation();
            }
        }

        /// <summary>
        /// Discards pending edits without touching stored rules. File-folder mode clears the cache
        /// and dirty flag; category mode rolls every category back to its committed state and
        /// mirrors that into the dictionary. Nothing is reloaded afterwards.
        /// </summary>
        private void OnRevertChanges(Object sender, RoutedEventArgs e)
        {
            if (this.IsFileFolder)
            {
                RulesEngineProxy.Singleton.ClearFileFolderCache();

                this.FileFolderDisplay.ClearDirtyFlag();
                this.Information.IsSelectedChanged = false;
            }
            else
            {
                if (_selectedCategories != null)
                {
                    foreach (var keyValuePair in this.mapIDtoCategory)
                    {
                        keyValuePair.Value.RollbackSelected();
                        _selectedCategories[keyValuePair.Key] = keyValuePair.Value.IsSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true, meaning the caller continues, when the settings suppress the dialog.
        /// Otherwise it shows the stop dialog, and only a false result returns true. A true or null
        /// result returns false, and PauseBackupExecuted then returns without stopping.
        /// </summary>
        public bool StopBackupPrompt()
        {
            bool isContinued = true;
            if (!QuateLix.Properties.Settings.Default.DontShowStopBackupDialog)
            {
                StopBackupDlg stopBackupDlg = new StopBackupDlg();
                stopBackupDlg.Owner = Application.Current.MainWindow;
                stopBackupDlg.ApplyTemplate();
                bool? result = stopBackupDlg.ShowDialog();
                if (result != false)
                {
                    isContinued = false;
                }
            }
            return (isContinued);
        }

        /// <summary>
        /// The start, pause and toggle commands stay disabled while Information reports an upgrade.
        /// They are re-evaluated when TimerWorkItem requeries commands.
        /// </summary>
        public void StartBackupCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.Information.IsUpgrading;
        }

        public void PauseBackupCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.Information.IsUpgrading;
        }

        /// <summary>
        /// Starts backup for the current source and destination. A false result from the
        /// plan-change dialog, shown when the rules engine already reports backup enabled, cancels
        /// the start; true or null go on. Exceptions are logged and swallowed.
        /// </summary>
        public void StartBackupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source) && (Destination != null))
                {
                    bool isContinued = true;
                    if (RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, this.IsFileFolder ? Source : null, Destination.MountPointRules))
                    {
                        ChangingPeferredBackupPlanDlg changingPlanDlg = new ChangingPeferredBackupPlanDlg();
                        changingPlanDlg.Owner = Application.Current.MainWindow;
                        changingPlanDlg.ApplyTemplate();
                        bool? result = changingPlanDlg.ShowDialog();
                        if (result == false)
                        {
                            isContinued = false;
                        }
                    }
                    if (isContinued)
                    {
                        Button button = FindName("PART_ApplyChanges") as Button;
                        // Pending edits are applied first when the apply button is enabled, or in
                        // category mode when no category rules exist yet, so a first start stores
                        // the current selections.
                        if (button.IsEnabled || (!IsFileFolder && !RulesEngineProxy.Singleton.HasCategoryBackupRules(Environment.UserName, Source, Destination.MountPointRules)))
                        {
                            OnApplyChanges(this, null);
                        }

                        // Each category is shown active when selected, and FileFolder is always
                        // active, before the rules change. ResetInformation below recomputes the
                        // same flags from the stored state.
                        foreach (var keyValue in this.mapIDtoCategory)
                        {
                            keyValue.Value.IsActive = keyValue.Value.IsSelected;
                            if (string.Compare(this.FileFolder.CategoryID, keyValue.Key, true) == 0)
                            {
                                keyValue.Value.IsActive = true;
                            }
                        }

                        // Order matters: backup is enabled in the rules engine before SetIsActive
                        // reads it back. The buttons and ResetInformation then use that new active
                        // status.
                        RulesEngineProxy.Singleton.EnableBackup(Environment.UserName, IsFileFolder ? null : this.Source, Destination.MountPointRules, true);
                        SetIsActive();
                        SetStartStopButtons();
                        this.ResetInformation();

                        // When the start took effect, the mode is re-read from the stored
                        // preference and written back for this destination. StartBackup is then
                        // raised and commands are requeried.
                        if (this.Information.IsActive != BackupInformation.ActiveStatus.NotActive)
                        {
                            this.IsFileFolder = !QuateLix.Statistics.GaugeStatistics.GetPreferenceIsCategoryBackup(Source, Destination.MountPointRules);
                            QuateLix.Statistics.GaugeStatistics.SetPreferenceIsCategoryBackup(Destination.MountPointRules, !IsFileFolder);

                            RoutedEventArgs args = new RoutedEventArgs(StartBackupEvent);
                            RaiseEvent(args);

                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new TimerDispatcherDelegate(TimerWorkItem));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLog.Instance.LogEvent(exception.ToString());
            }
        }

        /// <summary>
        /// Stops backup after confirmation, and only when the rules engine reports it enabled.
        /// Warning and success banners are cleared and every category is marked inactive.
        /// StopBackup is raised before the rules engine disables backup, and active status and
        /// buttons are then recomputed.
        /// </summary>
        public void PauseBackupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(Source) && (Destination != null))
                {
                    if (RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, IsFileFolder ? null : Source, Destination.MountPointRules))
                    {
                        if (!StopBackupPrompt())
                        {
                            return;
                        }

                        Information.WarningVisiblity = Visibility.Collapsed;
                        Information.SuccessVisiblity = Visibility.Collapsed;

                        foreach (var keyValue in this.mapIDtoCategory)
                        {
                            keyValue.Value.IsActive = false;
                        }

                        
                        {
                            RoutedEventArgs args = new RoutedEventArgs(StopBackupEvent);
                            RaiseEvent(args);
                            RulesEngineProxy.Singleton.EnableBackup(Environment.UserName, IsFileFolder ? null : Source, Destination.MountPointRules, false);

                            SetIsActive();
                            SetStartStopButtons();

                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new TimerDispatcherDelegate(TimerWorkItem));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ApplicationLog.Instance.LogEvent(exception.ToString());
            }
        }

        public void ToggleBackupModeCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.Information.IsUpgrading;
        }

        /// <summary>
        /// Switches between category and file-folder mode. A false result from the confirmation
        /// dialog, shown unless suppressed in settings, cancels; true or null go on. The new mode
        /// is saved both to user settings and, as the category-backup preference, for the current
        /// destination. The page is then redisplayed and reloaded, which rebinds the gauges for the
        /// new mode.
        /// </summary>
        public void ToggleBackupModeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            bool isContinued = true;
            if (!QuateLix.Properties.Settings.Default.DontShowSwitchingBackupPlanDialog)
            {
                SwitchingBackupPlanDlg switchingBackupPlanDlg = new SwitchingBackupPlanDlg();
                switchingBackupPlanDlg.Owner = Application.Current.MainWindow;
                switchingBackupPlanDlg.ApplyTemplate();
                bool? result = switchingBackupPlanDlg.ShowDialog();
                if (result == false)
                {
                    isContinued = false;
                }
            }
            if (isContinued)
            {
                IsFileFolder = !IsFileFolder;
                QuateLix.Properties.Settings.Default.FileFolderMode = IsFileFolder;
                QuateLix.Properties.Settings.Default.Save();
                QuateLix.Statistics.GaugeStatistics.SetPreferenceIsCategoryBackup(Destination.MountPointRules, !IsFileFolder);
                SetCategoryOrFileFolderDisplay();
                this.InvalidateVisual();
                ResetInformation();
            }
        }

        /// <summary>
        /// Applies the current mode to the layout. File-folder mode hides the category column, the
        /// advanced expander and the source gauge, shows the file tree with its own apply and
        /// revert buttons, and uses a top margin of 124 instead of 160 for the expanded border.
        /// Start/stop buttons are updated only when both ends are known.
        /// </summary>
        private void SetCategoryOrFileFolderDisplay()
        {
            this.Information.BackupModeText = IsFileFolder ? this._categoryBackupText : this._fileFolderBackupText;

            if ((Source != null) && (Destination != null))
            {
                this.SetStartStopButtons();
            }

            Grid spacer = FindName("PART_LeftDataColumn") as Grid;
            spacer.Visibility = this.IsFileFolder ? Visibility.Hidden : Visibility.Visible;

            Expander expander = FindName("PART_Expander") as Expander;
            expander.Visibility = this.IsFileFolder ? Visibility.Hidden : Visibility.Visible;

            FileFolderDisplay.Visibility = this.IsFileFolder ? Visibility.Visible : Visibility.Collapsed;

            if (this._sourceStack != null)
            {
                _sourceStack.Gauge.Visibility = IsFileFolder ? Visibility.Hidden : Visibility.Visible;
                _sourceStack.PartitionVisibility = IsFileFolder ? Visibility.Hidden : Visibility.Visible;
            }

            Button applybutton = FindName("PART_ApplyChanges_FileFolder") as Button;
            applybutton.Visibility = this.IsFileFolder ? Visibility.Visible : Visibility.Hidden;
            Button revertbutton = FindName("PART_RevertChanges_FileFolder") as Button;
            revertbutton.Visibility = this.IsFileFolder ? Visibility.Visible : Visibility.Hidden;

            Border expandedBorder = FindName("PART_ExpandedBorder") as Border;
            expandedBorder.Margin = new Thickness(expandedBorder.Margin.Left, (this.IsFileFolder) ? 124 : 160 , expandedBorder.Margin.Right, expandedBorder.Margin.Bottom);
        }

        /// <summary>
        /// Shows stop only when the active backup matches the current mode; otherwise start is
        /// shown. For example, category backup active while the page is in file-folder mode shows
        /// start and hides stop. When nothing is active, start is shown.
        /// </summary>
        private void SetStartStopButtons()
        {
            if (this.Information.IsActive != BackupInformation.ActiveStatus.NotActive)
            {
                if (this.IsFileFolder)
                {
                    this.StartButtonVisibility = (BackupInformation.ActiveStatus.FileFolder == Information.IsActive) ? Visibility.Collapsed : Visibility.Visible;
                    this.StopButtonVisibility = (BackupInformation.ActiveStatus.FileFolder == Information.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    this.StartButtonVisibility = (BackupInformation.ActiveStatus.Category == Information.IsActive) ? Visibility.Collapsed : Visibility.Visible;
                    this.StopButtonVisibility = (BackupInformation.ActiveStatus.Category == Information.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                this.StartButtonVisibility = Visibility.Visible;
                this.StopButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both button visibilities raise PropertyChanged on every set, so the XAML bindings
        /// refresh even when the value is unchanged.
        /// </summary>
        private Visibility _startButtonVisibility = Visibility.Visible;
        public Visibility StartButtonVisibility
        {
            get { return this._startButtonVisibility; }
            set
            {
                this._startButtonVisibility = value;
                this.OnPropertyChanged("StartButtonVisibility");
            }
        }

        private Visibility _stopButtonVisibility = Visibility.Collapsed;
        public Visibility StopButtonVisibility
        {
            get { return _stopButtonVisibility; }
            set
            {
                _stopButtonVisibility = value;
                this.OnPropertyChanged("StopButtonVisibility");
            }
        }

        /// <summary>
        /// Derives the active status from two rules-engine queries: one with the source, for
        /// category backup, and one with a null source, for file-folder backup. Category wins when
        /// both are enabled, and NotActive is stored when neither is. A destination must be set
        /// before this is called.
        /// </summary>
        public void SetIsActive()
        {
            bool isSourceEnabled = RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, this.Source, Destination.MountPointRules);
            bool isFileFolderEnabled = RulesEngineProxy.Singleton.IsBackupEnabled(Environment.UserName, null, Destination.MountPointRules);

            this.Information.IsActive = BackupInformation.ActiveStatus.NotActive;
            if (isSourceEnabled)
            {
                this.Information.IsActive = BackupInformation.ActiveStatus.Category;
            }
            else if (isFileFolderEnabled)
            {
                this.Information.IsActive = BackupInformation.ActiveStatus.FileFolder;
            }
        }

        #endregion
    }
}
