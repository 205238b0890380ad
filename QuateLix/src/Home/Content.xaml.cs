/*
 * Runs the home screen's drive area: one source stack, PART_System, for the local computer, and a
 * sorted EcoSystem collection of DiskGaugeStack entries, one per attached or network destination
 * device. A background loop refreshes ValraVexCollection and reacts to changes in its Available
 * collection by inserting or removing stacks in EcoSystemComparer order. A second background loop
 * waits on the exit event in two-second steps and, between waits, refreshes source and destination
 * used-capacity figures, handing UI work back through the Dispatcher. Checking a destination radio
 * button unlocks the drive or network share if needed and publishes it as
 * Information.SelectedDrive. OnInformationPropertyChanged copies that selection to the App and
 * into GaugeStatistics. Context-menu commands act on the stack passed as command parameter, and
 * syncRoot guards reads of each stack's Drive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

using WDDM;
using WDDM.Formatter;
using WDDM.Utilities;

using WDBackupService;
using WDIO;

using WDLocale;
using WDRulesService;
using QuateLix.Dialogs;
using QuateLix.Utilities;
using QuateLix.Utilities.IO;
using QuateLix.Controls;
using QuateLix.Converters;
using QuateLix.Properties;
using QuateLix;
using QuateLix.Statistics;

using WDUpdateService;

using WDUtilities;

namespace QuateLix.Home
{
    public partial class Content : ScrollableArea, INotifyPropertyChanged
    {
        #region Enabled Devices Collection IComparer

        /// <summary>
        /// Orders destination stacks by their drives. EcoSystem is kept sorted with this comparer,
        /// so it must agree with the key used when removing devices in
        /// OnAvailableDevicesCollectionChanged.
        /// </summary>
        public class EcoSystemComparer : IComparer<DiskGaugeStack>
        {
            #region IComparer<Mount> Members

            /// <summary>
            /// Only the Drive of each stack takes part in the comparison, so two stacks holding
            /// equivalent drives compare as equal.
            /// </summary>
            public int Compare(DiskGaugeStack x, DiskGaugeStack y)
            {
                return CompareDrive(x.Drive, y.Drive);
            }

            #endregion IComparer<Mount> Members

            #region Protected Methods

            /// <summary>
            /// Builds a composite text key of IsNAS as 0 or 1, then the numeric DriveType, then
            /// DeviceUniqueId. For example, a local drive of type 3 with id "X7" gives "03X7" and a
            /// NAS gives a key starting with "1", so all non-NAS drives sort before all NAS drives.
            /// </summary>
            protected int CompareDrive(ValraVex x, ValraVex y)
            {
                string ax = string.Format("{0}{1}{2}",
                                          Convert.ToInt32(x.IsNAS),
                                          Convert.ToInt32(x.DriveType),
                                          x.DeviceUniqueId);

                string ay = string.Format("{0}{1}{2}",
                                           Convert.ToInt32(y.IsNAS),
                                           Convert.ToInt32(y.DriveType),
                                           y.DeviceUniqueId);

                // The keys are compared as strings with String.CompareTo, which is
                // culture-sensitive. The DriveType digits are therefore compared character by
                // character and not as numbers.
                return ax.CompareTo(ay);
            }

            #endregion Protected Methods
        }

        #endregion Enabled Devices Collection IComparer

        #region Availble Devices Collection IComparer

        /// <summary>
        /// Orders drives by drive letter alone, ignoring case. Drives with the same letter compare
        /// as equal.
        /// </summary>
        public class ValraVexComparer : IComparer<ValraVex>
        {
            #region IComparer<Mount> Members

            public int Compare(ValraVex a, ValraVex b)
            {
                // The third argument, true, makes the comparison case-insensitive, so "e" and "E"
                // give 0.
                return string.Compare(a.DriveLetter.ToString(), b.DriveLetter.ToString(), true);
            }

            #endregion IComparer<Mount> Members
        }

        #endregion Availble Devices Collection IComparer

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property so that WPF bindings on this control
        /// re-read it. Calculated properties such as TotalCapacity depend on this, because they
        /// have no setter that would raise it.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means a handler removed between the null test and
            // the call cannot leave a null reference to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion INotifyPropertyChanged Members

        #region Statistics Tally Events

        /// <summary>
        /// Runs when GaugeStatistics starts counting files. It switches the notification text to
        /// the finding-files message and shows both the progress bar and the barber pole.
        /// </summary>
        private void OnTallyStarted(object sender, EventArgs args)
        {
            Information.Notification            = LocaleMgr.Instance.LookupString("HOME_NOTIFICATION_FINDINGFILES");
            Information.ProgressBarVisiblity    = Visibility.Visible;
            Information.BarberPoleVisiblity     = Visibility.Visible;
        }

        /// <summary>
        /// The reverse of OnTallyStarted: it hides both progress indicators and restores the home
        /// topic text.
        /// </summary>
        private void OnTallyCompleted(object sender, EventArgs args)
        {
            Information.ProgressBarVisiblity    = Visibility.Collapsed;
            Information.BarberPoleVisiblity     = Visibility.Collapsed;
            Information.Notification            = LocaleMgr.Instance.LookupString("HOME_INFO_TOPIC_FP_HOME");
        }

        #endregion Statistics Tally Events

        #region Thread Support Variables

        /// <summary>
        /// The single comparer instance used for every sort and BinarySearch on EcoSystem.
        /// Insertions and removals stay consistent only while one ordering is used everywhere.
        /// </summary>
        protected EcoSystemComparer ecoComparer = new EcoSystemComparer();
        /// <summary>
        /// Lock taken around reads of DiskGaugeStack.Drive in the command handlers and around the
        /// automation id counter. It does not guard EcoSystem itself, which is locked on its own
        /// instance.
        /// </summary>
        private   object syncRoot               = new Object();
        /// <summary>
        /// Next AutomationId for a destination partition combo box. It starts at 1301, one above
        /// the fixed source id 1300, and each loaded stack takes one value and increments it.
        /// </summary>
        private   int _nextDestinationPartitionAutomationId = 1301;

        /// <summary>
        /// Background loop started once from OnApplyTemplate. It recalculates capacities until
        /// App.hExitEvent is signaled.
        /// </summary>
        private   BackgroundWorker statisticsWorker;
        /// <summary>
        /// Background loop started from OnInitialized. It polls for devices until App.hExitEvent is
        /// signaled.
        /// </summary>
        private   BackgroundWorker ecoSystemWorker;

        #endregion Thread Support Variables

        #region Constructors

        /// <summary>
        /// Wires the tally notifications, creates the EcoSystem collection and binds it to
        /// PART_Ecosystem, then registers the context-menu commands with their handlers and
        /// CanExecute tests.
        /// </summary>
        public Content()
        {
            InitializeComponent();

            GaugeStatistics.OnTallyStarted      += OnTallyStarted;
            GaugeStatistics.OnTallyCompleted    += OnTallyCompleted;

            // In the designer there is no device collection or removal delegate, so EcoSystem
            // stays null and the designer shows no destination stacks.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                EcoSystem               = new SortableObservableCollection<DiskGaugeStack>();
                PART_Ecosystem.ItemsSource = EcoSystem;
                // SafeRemove is the delegate that OnSafeRemove queues on the Dispatcher. Assigning
                // it here is what makes the Stop command do anything.
                SafeRemove              += OnSafeRemoveDrive;
            }

            // Properties, Explorer, MapDriveLetter, CreateShortcut and Alerts have CanExecute
            // tests. Dashboard, LearningCenter, ShutDown and SafeRemove are always enabled, and
            // appear only on menus built for suitable drives.
            CommandBindings.Add(new CommandBinding(CommandLibrary.Properties,
                                                   OnProperties,
                                                   CanExecuteProperties));

            CommandBindings.Add(new CommandBinding(CommandLibrary.Dashboard,
                                                   OnDashboard));

            CommandBindings.Add(new CommandBinding(CommandLibrary.Explorer,
                                                   OnExplorer,
                                                   CanExecuteExplorer));

            CommandBindings.Add(new CommandBinding(CommandLibrary.LearningCenter,
                                                   OnLearningCenter));

            CommandBindings.Add(new CommandBinding(CommandLibrary.MapDriveLetter,
                                                   OnMapDriveLetter,
                                                   CanExecuteMapDriveLetter));

            CommandBindings.Add(new CommandBinding(CommandLibrary.CreateShortcut,
                                                   OnCreateShortcut,
                                                   CanExecuteCreateShortcut));

            CommandBindings.Add(new CommandBinding(CommandLibrary.ShutDown,
                                                   OnShutDown));

            CommandBindings.Add(new CommandBinding(CommandLibrary.Alerts,
                                                   OnAlerts,
                                                   CanExecuteAlerts));

            CommandBindings.Add(new CommandBinding(CommandLibrary.SafeRemove,
                                                   OnSafeRemove));
        }

        #endregion Constructors

        #region Lifetime Control Methods

        /// <summary>
        /// Starts device polling once the control is initialized. The worker runs
        /// OnEcoSystemRefresh, which itself subscribes to device arrivals and removals.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            ecoSystemWorker = new BackgroundWorker();
            ecoSystemWorker.DoWork += OnEcoSystemRefresh;
            // RunWorkerAsync returns at once. The loop it starts runs until the exit event fires,
            // so this worker never reports completion during normal use.
            ecoSystemWorker.RunWorkerAsync();
        }

        #endregion Lifetime Control Methods

        #region Information Event Handlers

        /// <summary>
        /// Keeps the App's selected source partition and device in step with Information, and
        /// re-targets the statistics gauges whenever the selection or source changes.
        /// </summary>
        protected void OnInformationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            App app = Application.Current as App;

            switch (e.PropertyName)
            {
                case "IsSelected":
                case "Source":
                case "SelectedDrive":
                    // Both values are copied for every one of the three property names, even when
                    // only one of them changed.
                    app.SelectedSourcePartition = Information.Source;
                    app.SelectedDevice          = Information.SelectedDrive;

                    // The destination gauge is rebound only when the stack last checked holds the
                    // drive that is now selected. A stale DestinationStack, such as after the
                    // selection was cleared, is left alone.
                    if (DestinationStack != null &&
                        Information.SelectedDrive != null &&
                        DestinationStack.Drive.Equals(Information.SelectedDrive))
                    {
                        GaugeStatistics.SetBindings(Information.Source,
                                                    Information.SelectedDrive.MountPointRules,
                                                    DestinationStack,
                                                    true,
                                                    true,
                                                    null);
                    }

                    // The source gauge is rebound whenever a source path exists. With no selected
                    // drive, the rules argument is an empty string.
                    if (!string.IsNullOrEmpty(Information.Source))
                    {
                        GaugeStatistics.SetBindings(Information.Source,
                                                    (Information.SelectedDrive != null) ? Information.SelectedDrive.MountPointRules : string.Empty,
                                                    PART_System,
                                                    false,
                                                    true,
                                                    null);
                    }

                    break;

                default:
                    break;
            }
        }

        #endregion Information Event Handlers

        #region Command Handlers and Availability Tests

        /// <summary>
        /// Enabled by default. Only a NAS stack is restricted: it needs a non-empty share that is
        /// not the literal "SmartWare". Local drives and a non-stack parameter leave the command
        /// enabled.
        /// </summary>
        public void CanExecuteMapDriveLetter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        drive.IsNAS)
                    {
                        // For example, Share "Public" gives true, while an empty share or
                        // "SmartWare" gives false.
                        e.CanExecute = !string.IsNullOrEmpty(drive.Share) && !string.Equals(drive.Share, "SmartWare");
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        /// <summary>
        /// Uses the same rule as CanExecuteMapDriveLetter: enabled unless the target is a NAS with
        /// an empty share or the "SmartWare" share.
        /// </summary>
        public void CanExecuteCreateShortcut(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        drive.IsNAS)
                    {
                        e.CanExecute = !string.IsNullOrEmpty(drive.Share) && !string.Equals(drive.Share, "SmartWare");
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        /// <summary>
        /// Enabled by default. For a local drive it is disabled when the gauge shows the disk as
        /// unpartitioned or the drive is locked. NAS drives always stay enabled.
        /// </summary>
        public void CanExecuteProperties(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        !drive.IsNAS)
                    {
                        e.CanExecute = !(stack.Gauge.IsUnpartitioned || drive.IsDriveLocked);
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        /// <summary>
        /// Uses the same test as CanExecuteProperties: a local drive that is unpartitioned or
        /// locked cannot be opened in Explorer.
        /// </summary>
        public void CanExecuteExplorer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        !drive.IsNAS)
                    {
                        e.CanExecute = !(stack.Gauge.IsUnpartitioned || drive.IsDriveLocked);
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        /// <summary>
        /// Unlike the other tests, this one starts disabled. Only a NAS whose Alerts text is
        /// non-null and non-empty enables it, and an exception leaves it disabled.
        /// </summary>
        public void CanExecuteAlerts(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        drive.IsNAS)
                    {
                        e.CanExecute = (drive.Alerts != null) && (drive.Alerts.Length > 0);
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion Command Handlers and Availability Tests

        #region Binding Properties

        /// <summary>
        /// Element name given to PART_System in OnApplyTemplate. It is regenerated each time the
        /// template is applied.
        /// </summary>
        public string SystemGuid
        {
            get; private set;
        }

        /// <summary>
        /// The system category block on the source gauge, kept so that code outside this method can
        /// reach it after OnApplyTemplate has run.
        /// </summary>
        public DiskGaugeContent SystemBlock
        {
            get; private set;
        }

        /// <summary>
        /// Builds the source stack. It names it, configures its radio button, binds visibility,
        /// automation data and capacities, adds the category blocks, attaches the context menu, and
        /// starts the statistics worker once.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // PART_System's own template has to be applied first. Until then its RadioButton,
            // Partitions and Gauge parts are not there to configure.
            PART_System.ApplyTemplate();

            // The "N" format gives 32 hex digits with no dashes. The leading underscore keeps the
            // name valid for WPF, whose element names cannot start with a digit.
            SystemGuid              = string.Format("_{0}", Guid.NewGuid().ToString("N"));
            PART_System.Name        = SystemGuid;

            PART_System.RadioButton.GroupName   = "System";
            PART_System.RadioButton.DriveType   = ComputerMgr.IsLaptop() ? DriveRadioButtonTypes.Direct_Attached_Computer_Mobile :
                                                                           DriveRadioButtonTypes.Direct_Attached_Computer;
            PART_System.RadioButton.IsChecked   = true;
            PART_System.RadioButton.Text        = ComputerMgr.ComputerName;

            // Visibility follows the main window's IsDriveSettingsOnly through
            // XorBooleanToVisibilityCollapsedConverter. The binding depends on MainWindow already
            // existing when the template is applied.
            Binding visibilty       = new Binding();
            visibilty.Source        = Application.Current.MainWindow;
            visibilty.Path          = new PropertyPath("IsDriveSettingsOnly");
            visibilty.Converter     = new XorBooleanToVisibilityCollapsedConverter();
            PART_System.SetBinding(VisibilityProperty, visibilty);

            // The source partition list takes its AutomationId (1300) and AutomationName from
            // fixed properties on this control.
            Binding systemBinding           = new Binding();
            systemBinding.Source            = this;
            systemBinding.Path              = new PropertyPath("SourcePartitionAutomationId");
            PART_System.Partitions.SetBinding(AutomationProperties.AutomationIdProperty,
                                              systemBinding);

            Binding nameBinding             = new Binding();
            nameBinding.Source              = this;
            nameBinding.Path                = new PropertyPath("SourcePartitionAutomationName");
            PART_System.Partitions.SetBinding(AutomationProperties.NameProperty,
                                              nameBinding);

            // Each category block is identified by a fixed CategoryID and a Category resource key.
            // The same IDs are used for the matching destination blocks in OnEcoSystemStackLoaded.
            DiskGaugeContent retrieved   = new DiskGaugeContent();
            retrieved.CategoryID         = "3240F0E8-632C-405A-B9E1-FF66E92A096A";
            retrieved.Category           = "BACKUP_CATEGORY_RETRIEVED";
            retrieved.Margin             = new Thickness(0, 0, 0, 2);
            retrieved.BorderThickness    = new Thickness(1);

            SystemBlock                 = new DiskGaugeContent();
            SystemBlock.CategoryID      = "0CDC103E-20E6-4708-A44C-240DF68A0C71";
            SystemBlock.Category        = "BACKUP_CATEGORY_SYSTEM";
            SystemBlock.Margin          = new Thickness(0, 0, 0, 2);
            SystemBlock.BorderThickness = new Thickness(1);

            DiskGaugeContent pictures   = new DiskGaugeContent();
            pictures.CategoryID         = "5de283e7-7e31-4c19-800a-0edf9cee3664";
            pictures.Category           = "BACKUP_CATEGORY_PICTURES";
            pictures.Margin             = new Thickness(0);
            pictures.Style              = (Style)FindResource("SourceContent");

            DiskGaugeContent other      = new DiskGaugeContent();
            other.CategoryID            = "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6";
            other.Category              = "BACKUP_CATEGORY_OTHER";
            other.Margin                = new Thickness(0);
            other.Style                 = (Style)FindResource("SourceContent");

            DiskGaugeContent music      = new DiskGaugeContent();
            music.CategoryID            = "891fd160-92b3-4c13-bcdb-6688053906ff";
            music.Category              = "BACKUP_CATEGORY_MUSIC";
            music.Margin                = new Thickness(0);
            music.Style                 = (Style)FindResource("SourceContent");

            DiskGaugeContent movies     = new DiskGaugeContent();
            movies.CategoryID           = "631e23d7-b381-44d5-8201-4204fe508cf3";
            movies.Category             = "BACKUP_CATEGORY_MOVIES";
            movies.Margin               = new Thickness(0);
            movies.Style                = (Style)FindResource("SourceContent");

            DiskGaugeContent email      = new DiskGaugeContent();
            email.CategoryID            = "64922e64-4c9a-45bc-bc84-b889fc50553c";
            email.Category              = "BACKUP_CATEGORY_MAIL";
            email.Margin                = new Thickness(0);
            email.Style                 = (Style)FindResource("SourceContent");

            DiskGaugeContent documents  = new DiskGaugeContent();
            documents.CategoryID        = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
            documents.Category          = "BACKUP_CATEGORY_DOCUMENTS";
            documents.Margin            = new Thickness(0);
            documents.Style             = (Style)FindResource("SourceContent");

            DiskGaugeContent selected   = new DiskGaugeContent();
            selected.CategoryID         = "10368936-d088-40ae-95e0-34118c846e87";
            selected.Category           = "BACKUP_FILES_CATEGORY";
            selected.Margin             = new Thickness(0);
            selected.Style              = (Style)FindResource("SourceContent");

            // Retrieved and system are added without the second argument, and the file categories
            // with true. The calls are listed in the order in which the blocks are added.
            PART_System.Gauge.AddContent(retrieved);
            PART_System.Gauge.AddContent(SystemBlock);
            PART_System.Gauge.AddContent(documents, true);
            PART_System.Gauge.AddContent(email, true);
            PART_System.Gauge.AddContent(movies, true);
            PART_System.Gauge.AddContent(music, true);
            PART_System.Gauge.AddContent(other, true);
            PART_System.Gauge.AddContent(pictures, true);
            PART_System.Gauge.AddContent(selected, true);

            // Gauge capacities bind to this control's TotalCapacity and FreeCapacity, which read
            // the current Information.Source. They refresh only when those names are raised
            // through OnPropertyChanged.
            Binding total = new Binding("TotalCapacity");
            total.Source = this;
            PART_System.Gauge.SetBinding(DiskGauge.TotalCapacityProperty, total);

            Binding free = new Binding("FreeCapacity");
            free.Source = this;
            PART_System.Gauge.SetBinding(DiskGauge.FreeCapacityProperty, free);

            // Picking another source partition updates Information.Source and raises the capacity
            // notifications.
            PART_System.Partitions.SelectionChanged += OnSystemPartitionSelectionChanged;

            PART_System.DrivePartitions   = ValraVex.SourcePartitions;

            // The source stack's menu holds only Properties. Its command parameter is PART_System
            // itself.
            PART_System.RadioButton.ContextMenu     = new ContextMenu();
            AddContextMenuItem(PART_System,
                               PART_System.RadioButton.ContextMenu,
                               CommandLibrary.Properties,
                               "IDS_PROPERTIES");

            // The null test keeps a second template application from starting another statistics
            // loop. Information is passed as the worker's argument.
            if (statisticsWorker == null)
            {
                statisticsWorker = new BackgroundWorker();
                statisticsWorker.DoWork += OnStatistics;
                statisticsWorker.RunWorkerAsync(Information);
            }
        }

        /// <summary>
        /// Adds one menu item to the menu. The command parameter is the target control, and the
        /// command target is bound to the menu's PlacementTarget so that routing starts from the
        /// element the menu opened on. The header is the localized text for the key, set in a
        /// 10-point run.
        /// </summary>
        protected void AddContextMenuItem(Control target, ContextMenu menu, ICommand command, string key)
        {
            MenuItem item = new MenuItem();

            Binding binding = new Binding();
            binding.Source  = menu;
            binding.Path    = new PropertyPath("PlacementTarget");

            TextBlock menuItemHeader        = new TextBlock();
            Run       textBlockFontStyleInfo = new Run(LocaleMgr.Instance.LookupString(key));
            textBlockFontStyleInfo.FontSize  = 10;
            menuItemHeader.Inlines.Add(textBlockFontStyleInfo);

            item.CommandParameter = target;
            item.SetBinding(MenuItem.CommandTargetProperty, binding);
            item.Header = menuItemHeader;
            item.Command = command;
            menu.Items.Add(item);
        }

        private HomeNotificationInformation _information;

        /// <summary>
        /// Setting a new value moves the PropertyChanged subscription from the old object to the
        /// new one, so only one object drives OnInformationPropertyChanged at a time.
        /// </summary>
        public HomeNotificationInformation Information
        {
            get
            {
                return _information;
            }
            set
            {
                if (_information != null)
                {
                    _information.PropertyChanged -= OnInformationPropertyChanged;
                }
                _information = value;
                // The value must not be null: subscribing to a null value throws here, after
                // _information has already been replaced.
                _information.PropertyChanged += OnInformationPropertyChanged;
            }
        }

        public SortableObservableCollection<DiskGaugeStack> EcoSystem
        {
            get; private set;
        }

        /// <summary>
        /// Calculated on every read from Information.Source. It has no backing field and no change
        /// notification of its own.
        /// </summary>
        public long TotalCapacity
        {
            get
            {
                return VolumeInfo.TotalCapacity(Information.Source);
            }
        }

        /// <summary>
        /// Read live like TotalCapacity. ShowSourceStatistics raises its notification on every
        /// statistics pass.
        /// </summary>
        public long FreeCapacity
        {
            get
            {
                return VolumeInfo.FreeCapacity(Information.Source);
            }
        }

        /// <summary>
        /// Binds a destination gauge's total and free capacity to the drive's own properties, so
        /// that changes the drive reports flow to the gauge. A stack without a drive is left
        /// unbound.
        /// </summary>
        private void BindCategories(DiskGaugeStack stack)
        {
            ValraVex drive = null;
            lock (syncRoot)
            {
                drive = stack.Drive;
            }

            if (drive != null)
            {
                Binding totalBinding = new Binding("TotalCapacity");
                totalBinding.Source = drive;
                stack.Gauge.SetBinding(DiskGauge.TotalCapacityProperty, totalBinding);

                Binding freeBinding = new Binding("FreeCapacity");
                freeBinding.Source = drive;
                stack.Gauge.SetBinding(DiskGauge.FreeCapacityProperty, freeBinding);
            }
        }

        /// <summary>
        /// The stack whose radio button was checked most recently. OnDestinationUnchecked clears it
        /// when that stack's drive stops being the selection.
        /// </summary>
        public DiskGaugeStack DestinationStack
        {
            get; private set;
        }

        /// <summary>
        /// False whenever the current application is not an App, so the layout falls back to the
        /// regular four-column mode.
        /// </summary>
        private bool IsSettingsOnly
        {
            get
            {
                App app = (Application.Current as App);
                return (app != null) && app.AppSettings.IsDriveSettingsOnly;
            }
        }

        /// <summary>
        /// Width that fits a fixed number of destination stacks: 5 columns in settings-only mode,
        /// otherwise 4, measured from the first stack plus 36.
        /// </summary>
        public double EcoSystemScrollViewerWidth
        {
            get
            {
                double columns = IsSettingsOnly ? 5 : 4;
                DiskGaugeStack item = EcoSystem.Count != 0 ? EcoSystem[0] : null;

                // Example: ActualWidth 120 with margins −12 and 0 in regular mode gives 4 × 108 =
                // 432, plus 36 = 468. With no stacks the result is just 36.
                return Math.Max(item == null ? 0 : (columns * (item.ActualWidth + item.Margin.Left + item.Margin.Right)), 0) + 36;
            }

            // The assigned value is ignored. Setting the property only raises a change
            // notification, which makes bindings read the getter again.
            set
            {
                OnPropertyChanged("EcoSystemScrollViewerWidth");
            }
        }

        /// <summary>
        /// Regular mode pulls the viewer 22 units to the left. Settings-only mode pushes it 14
        /// units to the right.
        /// </summary>
        public Thickness EcoSystemScrollViewerMargin
        {
            get
            {
                return !IsSettingsOnly ? new Thickness(-22, 0, 0, 0) : new Thickness(14, 0, 0, 0);
            }

            // Like the width setter, this ignores the value and only asks bindings to re-read the
            // margin.
            set
            {
                OnPropertyChanged("EcoSystemScrollViewerMargin");
            }
        }

        /// <summary>
        /// Both layout values depend on IsSettingsOnly, so both are re-read when that mode changes.
        /// </summary>
        public void OnIsSettingsOnlyChanged(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("EcoSystemScrollViewerWidth");
            OnPropertyChanged("EcoSystemScrollViewerMargin");
        }

        #endregion Binding Properties

        #region Ecosystem Management and UI

        /// <summary>
        /// Turns a flags value into a comma-separated list in a fixed order. For example,
        /// Documents|Music gives "Documents, Music" and Pictures|Mail gives "Mail, Pictures". Flags
        /// with none of the six bits set give "None".
        /// </summary>
        private string CategoryFlagsToString(CategoryFlags flags)
        {
            StringBuilder sb = new StringBuilder();

            if ((flags & CategoryFlags.Documents) != 0)
            {
                sb.Append(string.Format("{0}Documents", sb.Length != 0 ? ", " : string.Empty));
            }

            if ((flags & CategoryFlags.Mail) != 0)
            {
                sb.Append(string.Format("{0}Mail", sb.Length != 0 ? ", " : string.Empty));
            }

            if ((flags & CategoryFlags.Movies) != 0)
            {
                sb.Append(string.Format("{0}Movies", sb.Length != 0 ? ", " : string.Empty));
            }

            if ((flags & CategoryFlags.Music) != 0)
            {
                sb.Append(string.Format("{0}Music", sb.Length != 0 ? ", " : string.Empty));
            }

            if ((flags & CategoryFlags.Other) != 0)
            {
                sb.Append(string.Format("{0}Other", sb.Length != 0 ? ", " : string.Empty));
            }

            if ((flags & CategoryFlags.Pictures) != 0)
            {
                sb.Append(string.Format("{0}Pictures", sb.Length != 0 ? ", " : string.Empty));
            }

            if (sb.Length == 0)
            {
                sb.Append("None");
            }

            return sb.ToString();
        }

        #region Availble Devices Collection Handler

        /// <summary>
        /// Keeps EcoSystem matched to ValraVexCollection.Available. Removed devices drop their
        /// stack, and clear the selection if they were selected. New devices get a stack inserted
        /// at its sorted position. Each device is handled in its own try block, so one bad entry
        /// does not stop the rest.
        /// </summary>
        protected void OnAvailableDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Locks the collection instance while it is changed. This excludes only other code
                // that also locks EcoSystem.
                lock (EcoSystem)
                {
                    // Handle Available Device Removal
                    if (e.OldItems != null)
                    {
                        // Works from a sorted copy, so that removing from EcoSystem inside the
                        // loop does not disturb the enumeration.
                        List<DiskGaugeStack> snapshot = new List<DiskGaugeStack>(EcoSystem);
                        snapshot.Sort(ecoComparer);

                        foreach (ValraVex valraVex in e.OldItems)
                        {
                            try
                            {
                                // Devices of type None never get a stack, so there is nothing to
                                // remove for them.
                                if (valraVex != null &&
                                    valraVex.DriveType != DriveRadioButtonTypes.None)
                                {
                                    foreach (DiskGaugeStack ds in snapshot)
                                    {
                                        try
                                        {
                                            ValraVex drive = ds.Drive;
                                            // Rebuilds the same composite key as
                                            // EcoSystemComparer.CompareDrive. A removed device
                                            // matches a stack only when IsNAS, DriveType and
                                            // DeviceUniqueId are all equal.
                                            string a0 = string.Format("{0}{1}{2}",
                                                                      Convert.ToInt32(valraVex.IsNAS),
                                                                      Convert.ToInt32(valraVex.DriveType),
                                                                      valraVex.DeviceUniqueId);
                                            string a1 = string.Format("{0}{1}{2}",
                                                                      Convert.ToInt32(drive.IsNAS),
                                                                      Convert.ToInt32(drive.DriveType),
                                                                      drive.DeviceUniqueId);

                                            if (a0.CompareTo(a1) == 0)
                                            {
                                                // The partition handler is detached before removal,
                                                // so the removed stack no longer calls into this
                                                // control.
                                                ds.Partitions.SelectionChanged -= OnDestinationPartitionSelectionChanged;

                                                // BinarySearch relies on EcoSystem staying sorted by
                                                // ecoComparer. A negative result means the stack has
                                                // already gone, and nothing is removed.
                                                int a = EcoSystem.BinarySearch(ds, ecoComparer);
                                                if (a >= 0)
                                                {
                                                    EcoSystem.RemoveAt(a);
                                                }
                                            }
                                        }
                                        catch (Exception error)
                                        {
                                            ApplicationLog.Instance.LogEvent(error);
                                        }
                                    }

                                    // Selection is matched by serial number rather than by
                                    // reference, since the removed ValraVex can be a different
                                    // instance from the selected one.
                                    if (valraVex != null && Information.SelectedDrive != null)
                                    {
                                        if (valraVex.SerialNumber.Equals(Information.SelectedDrive.SerialNumber))
                                        {
                                            Information.SelectedDrive = null;
                                        }
                                    }
                                }
                            }
                            catch (Exception error)
                            {
                                ApplicationLog.Instance.LogEvent(error);
                            }
                        }
                    }

                    // Handle Available Device Arrival
                    if (e.NewItems != null)
                    {
                        // Each new device becomes a fresh DiskGaugeStack. Its template, bindings
                        // and menu are completed later, when it is loaded.
                        foreach (ValraVex valraVex in e.NewItems)
                        {
                            try
                            {
                                if (valraVex != null &&
                                    valraVex.DriveType != DriveRadioButtonTypes.None)
                                {
                                    switch (valraVex.DriveType)
                                    {
                                        // The continue statement applies to the enclosing foreach,
                                        // so camera and printer types are skipped without a stack.
                                        case DriveRadioButtonTypes.Camera_DSLR:
                                        case DriveRadioButtonTypes.Camera_Movie:
                                        case DriveRadioButtonTypes.Camera_PointAndShoot:
                                        case DriveRadioButtonTypes.Camera_Printer:
                                            continue;
                                    }

                                    DiskGaugeStack ds = new DiskGaugeStack();
                                    ds.Drive = valraVex;

                                    // Only devices whose key is not already present are added, so
                                    // a repeated arrival leaves one stack. A negative result a
                                    // encodes the insertion point as ~a; for example −3 means
                                    // index 2.
                                    int a = EcoSystem.BinarySearch(ds, ecoComparer);
                                    if (a < 0)
                                    {
                                        // The name is an underscore followed by the GetAlnum form
                                        // of the serial number. As with SystemGuid, the underscore
                                        // keeps a name that starts with a digit valid.
                                        ds.Name = string.Format("_{0}", WDIO.Utilities.GetAlnum(valraVex.SerialNumber));

                                        ds.Margin = new Thickness(-12, 0, 0, 0);
                                        ds.Loaded += OnEcoSystemStackLoaded;
                                        // Inserting at ~a keeps EcoSystem sorted without a full
                                        // re-sort. OnEcoSystemStackLoaded finishes the setup once
                                        // WPF loads the stack.
                                        EcoSystem.Insert(~a, ds);
                                    }
                                }
                            }
                            catch (Exception error)
                            {
                                ApplicationLog.Instance.LogEvent(error);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion Availble Devices Collection Handler

        #region Enabled Devices Collection Thread Initialization

        /// <summary>
        /// Device-polling loop run on ecoSystemWorker. About every three seconds it checks for an
        /// incomplete retrieve, and exits when App.hExitEvent is signaled. Otherwise it refreshes
        /// devices unless suspended or erasing, and about once a minute it refreshes partitions and
        /// trims the working set.
        /// </summary>
        protected void OnEcoSystemRefresh(Object sender, DoWorkEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The subscription is made from this worker thread, before the first Refresh, so the
            // first arrivals already reach OnAvailableDevicesCollectionChanged.
            ValraVexCollection.Available.CollectionChanged += OnAvailableDevicesCollectionChanged;

            for (;;)
            {
                try
                {
                    // A zero timeout only tests the event. A result of 0 means it is signaled, and
                    // it is reset at once so that the block runs once per signal.
                    if (WinApi.WaitForSingleObject(App.hRetrieveIncompleteEvent, 0) == 0)
                    {
                        WinApi.ResetEvent(App.hRetrieveIncompleteEvent);

                        Properties.Settings.Default.RetrieveCompleted = true;
                        Properties.Settings.Default.Save();

                        // Persists RetrieveCompleted, then queues FrontParlor.DriveUnplugged on
                        // the UI thread at Background priority.
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, FrontParlor.DriveUnplugged);
                    }
                }
                catch (Exception error)
                {
                    ApplicationLog.Instance.LogEvent(error.ToString());
                }

                // This three-second wait is the loop's only pause. Signaling hExitEvent ends the
                // worker within one wait.
                if (WinApi.WaitForSingleObject(App.hExitEvent, 3000) == 0)
                {
                    return;
                }

                try
                {
                    // Devices are refreshed only while hNotSuspendedEvent is signaled and no drive
                    // erase is running.
                    if (WinApi.WaitForSingleObject(App.hNotSuspendedEvent, 0) == 0 &&
                        !ValraVexCollection.IsDriveErasing)
                    {
                        ValraVexCollection.Refresh(Dispatcher, Upgrade.CheckUpgrade, false);
                    }
                }
                catch (Exception error)
                {
                    ApplicationLog.Instance.LogEvent(error.ToString());
                }

                // Once more than a minute has passed, partitions are refreshed and the stopwatch
                // restarts. If either call throws, the stopwatch is not reset, so the step is
                // tried again on the next pass.
                if (sw.Elapsed.TotalMinutes > 1)
                {
                    try
                    {
                        ValraVexCollection.RefreshPratitions(Dispatcher);
                        WorkingSet.Collect();
                        sw.Reset();
                        sw.Start();
                    }
                    catch (Exception error)
                    {
                        ApplicationLog.Instance.LogEvent(error.ToString());
                    }
                }
            }
        }

        #endregion Enabled Devices Collection Thread Initialization

        #region Source Partition Selection Management

        /// <summary>
        /// Fixed automation data for the source partition list, bound in OnApplyTemplate.
        /// Destination lists number upward from 1301.
        /// </summary>
        public int SourcePartitionAutomationId
        {
            get { return 1300; }
        }

        public string SourcePartitionAutomationName
        {
            get { return "SourcePartitions"; }
        }

        /// <summary>
        /// Walks from the combo box to its parent and then to that parent's parent, which must be
        /// the DiskGaugeStack. A different visual nesting makes a cast return null and the next
        /// access throw.
        /// </summary>
        private void OnSystemPartitionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ComboBox    combobox    = sender as ComboBox;
                FrameworkElement parent = combobox.Parent as FrameworkElement;
                DiskGaugeStack stack    = parent.Parent as DiskGaugeStack;
                PartitionInfo pi        = stack.SelectedPartition;

                // If no partition is selected, Source is left as it was, but the capacity
                // notifications are still raised.
                if (pi != null)
                {
                    Information.Source = pi.Volume;
                }

                // TotalCapacity and FreeCapacity are read from Information.Source, so they must be
                // re-read after Source changes.
                OnPropertyChanged("TotalCapacity");
                OnPropertyChanged("FreeCapacity");
            }
        }

        #endregion Source Partition Selection Management

        #region Destination Partition/Drive Selection Management

        /// <summary>
        /// Shows the warning dialog for a local drive whose mount point's file system is not
        /// accepted by VolumeInfo.IsSupportedFileSystem, unless the user has turned the warning off
        /// in settings.
        /// </summary>
        private void WarnIfFAT32(ValraVex drive)
        {
            if (!drive.IsNAS &&
                !Properties.Settings.Default.DontShowFAT32WarningDialog &&
                !VolumeInfo.IsSupportedFileSystem(drive.MountPointWin32))
            {
                FAT32WarningDlg dlg = new FAT32WarningDlg();
                dlg.Owner = Application.Current.MainWindow;
                dlg.ApplyTemplate();
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Called when a NAS stack's share selection changes, and queued by the statistics loop.
        /// With invalid credentials it locks and unchecks the stack. Otherwise it connects the
        /// share, and on failure locks the stack as well. In every case it then records the share
        /// and mount point and rebinds the statistics.
        /// </summary>
        private void OnDestinationPartitionSelectionChangedNAS(DiskGaugeStack stack)
        {
            ValraVex dg = stack.Drive;
            PartitionInfo pi = stack.SelectedPartition;

            if (pi != null)
            {
                string mp = pi.Volume;

                // No credential prompt is shown here. A locked share can be unlocked only by
                // checking its radio button, which goes through TryUnlockDrive.
                if (!pi.VaildNetCredentials)
                {
                    stack.IsLocked = true;
                    stack.RadioButton.IsChecked = false;

                    if (dg != null && Information.SelectedDrive != null)
                    {
                        if (dg.SerialNumber.Equals(Information.SelectedDrive.SerialNumber))
                        {
                            Information.SelectedDrive = null;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // A throw from NetUseAdd is treated as failed credentials: the catch block
                        // marks them invalid and locks the stack.
                        NetworkUtilities.NetUseAdd(pi.NetShareName, pi.Volume);
                        stack.IsLocked = false;
                        stack.IsUnpartitioned = (0 == dg.Partitions.Count);
                        stack.SetVisibilityOfMutuallyExclusiveContent();
                    }
                    catch (Exception)
                    {
                        pi.VaildNetCredentials = false;

                        stack.IsLocked = true;
                        stack.RadioButton.IsChecked = false;
                        
                        if (dg != null && Information.SelectedDrive != null)
                        {
                            if (dg.SerialNumber.Equals(Information.SelectedDrive.SerialNumber))
                            {
                                Information.SelectedDrive = null;
                            }
                        }
                    }
                }

                // Share and mount point are updated even when the connection failed, so the menu
                // commands and statistics use the newly chosen share.
                dg.Share = pi.Name;
             
                if (!string.IsNullOrEmpty(mp))
                {
                    dg.MountPointWin32  = mp;

                    // The drive becomes the selection only while its radio button is checked.
                    // Value is read directly, so a null IsChecked would throw.
                    if (stack.RadioButton.IsChecked.Value)
                        Information.SelectedDrive = dg;
                }

                GaugeStatistics.SetBindings(Information.Source,
                                            dg.MountPointRules,
                                            stack,
                                            true,
                                            true,
                                            null);

                // Used capacity is total minus free, floored at 0. For example, 2000 total and 500
                // free gives 1500, and a free value above total gives 0.
                GaugeStatistics.SetDestinationUsedCapacity(dg.MountPointRules, Math.Max(dg.TotalCapacity - dg.FreeCapacity, 0));
            }
        }

        /// <summary>
        /// Local-drive version of the selection handler. It stores the chosen volume as the mount
        /// point, selects the drive and checks its file system when checked, and then rebinds the
        /// destination statistics.
        /// </summary>
        private void OnDestinationPartitionSelectionChangedDAS(DiskGaugeStack stack)
        {
            ValraVex dg = stack.Drive;

            PartitionInfo pi = stack.SelectedPartition;
            if (pi != null)
            {
                string mp = pi.Volume;

                if (!string.IsNullOrEmpty(mp))
                {
                    dg.MountPointWin32 = mp;

                    if (stack.RadioButton.IsChecked.Value)
                    {
                        Information.SelectedDrive = dg;
                        WarnIfFAT32(dg);
                    }
                }

                GaugeStatistics.SetBindings(Information.Source,
                                            dg.MountPointRules,
                                            stack,
                                            true,
                                            true,
                                            null);

                GaugeStatistics.SetDestinationUsedCapacity(dg.MountPointRules, Math.Max(dg.TotalCapacity - dg.FreeCapacity, 0));
            }
        }

        /// <summary>
        /// Routes a destination combo-box change to the NAS or local handler by drive type.
        /// Afterwards it makes sure a checked stack's drive is the selection, comparing references.
        /// </summary>
        private void OnDestinationPartitionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox            combobox    = sender as ComboBox;
                FrameworkElement    parent      = combobox.Parent as FrameworkElement;
                DiskGaugeStack      stack       = parent.Parent as DiskGaugeStack;
                ValraVex             drive       = stack.Drive;

                if (drive.IsNAS)
                {
                    OnDestinationPartitionSelectionChangedNAS(stack);
                }
                else
                {
                    OnDestinationPartitionSelectionChangedDAS(stack);
                }

                // The NAS handler may have unchecked the button or cleared the selection, so the
                // check here sees the state after that handler ran.
                if (stack.RadioButton.IsChecked.Value && Information.SelectedDrive != drive)
                    Information.SelectedDrive = drive;
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion Destination Partition/Drive Selection Management

        #region Destination RadioButton Event Handlers

        /// <summary>
        /// Offers the erase dialog. Anything other than a true result unchecks the stack's radio
        /// button.
        /// </summary>
        private void EraseDrive(DiskGaugeStack stack, ValraVex drive)
        {
            EraseDrive dlg = new EraseDrive(drive);
            dlg.Owner = Application.Current.MainWindow;

            if (!dlg.ShowDialog().Value)
            {
                stack.RadioButton.IsChecked = false;
            }
        }

        /// <summary>
        /// NAS unlock for a share whose credentials are marked invalid. It first tries a plain
        /// connection, then prompts for a user name and password. Returns true only when
        /// credentials became valid, and then restores the radio button's earlier state and selects
        /// the drive.
        /// </summary>
        private bool TryUnlockDrive(ValraVex drive, DiskGaugeStack stack, PartitionInfo item)
        {
            bool result = false;

            try
            {
                if (drive.IsNAS &&
                    !item.VaildNetCredentials)
                {
                    // The earlier checked state is saved and the button is unchecked during the
                    // attempt. The saved state is put back only on success, so a failed or
                    // cancelled attempt leaves it unchecked.
                    bool? s = stack.RadioButton.IsChecked;

                    stack.RadioButton.IsChecked = false;

                    try
                    {
                        // A plain connection is tried first, without a prompt. Any exception from
                        // it leads to the credential dialog.
                        NetworkUtilities.NetUseAdd(item.NetShareName, item.Volume);
                        item.VaildNetCredentials = true;
                        result = true;
                        Information.SelectedDrive = drive;
                        stack.RadioButton.IsChecked = s;
                    }
                    catch
                    {
                        UserCredentials dlg         = new UserCredentials();
                        dlg.FontFamily              = Application.Current.MainWindow.FontFamily;
                        dlg.Owner                   = Application.Current.MainWindow;

                        // The dialog title is the localized prompt filled with FriendlyName and
                        // the share name joined by a backslash.
                        dlg.PART_Title.Text         = string.Format(LocaleMgr.Instance.LookupString("ENTERNETWORKPASSWORD_inf"),
                                                                     string.Format("{0}\\{1}",
                                                                                   drive.FriendlyName,
                                                                                   item.Name));
                        if (dlg.ShowDialog().Value)
                        {
                            string username = dlg.PART_UserName.Text;
                            string password = dlg.PART_Password.Password;

                            // Only when both fields are empty is the user name replaced by
                            // "nobody". A password with an empty user name is passed as entered.
                            if (string.IsNullOrEmpty(username) && string.IsNullOrEmpty(password))
                            {
                                username = "nobody";
                            }

                            // Connects with the entered credentials, stores them under the share
                            // name, and hands them to the backup service through WDBackupManager.
                            // A throw from any of these skips the success steps below and reaches
                            // the outer catch.
                            NetworkUtilities.NetUseAdd(item.Volume,
                                                       string.Empty,
                                                       username,
                                                       password);

                            NetworkUtilities.NetUseSave(item.NetShareName,
                                                        string.Empty,
                                                        username,
                                                        password);

                            WDBackupManager svc = new WDBackupManager();
                            svc.NetCredentials(item.NetShareName, string.Empty, username, password);

                            item.VaildNetCredentials    = true;
                            result = true;
                            Information.SelectedDrive = drive;
                            stack.RadioButton.IsChecked = s;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Any failure in the attempt clears the selection and is logged, and the method
                // returns false.
                Console.WriteLine(error.Message);
                Information.SelectedDrive = null;
                ApplicationLog.Instance.LogEvent(error);
            }

            return result;
        }

        /// <summary>
        /// Unlock flow for a local drive. When the drive's unlock count is exceeded it offers an
        /// erase. Otherwise it tries the stored password, then the unlock dialog. At the end it
        /// records the lock state on the stack, clears the selection, refreshes the device
        /// collection, and returns true when the drive is no longer locked.
        /// </summary>
        private bool TryUnlockDrive(ValraVex drive, DiskGaugeStack stack)
        {
            bool result = false;

            try
            {
                if (drive != null)
                {
                    if (drive.IsDriveLocked)
                    {
                        // Already over the unlock limit: no password is tried, and the only way
                        // offered is the erase dialog.
                        if (drive.IsUnlocksExceeded)
                        {
                            EraseDrive(stack, drive);
                        }
                        else
                        {
                            bool needsUnlocking = true;

                            // The stored password is tried silently first. If the drive stays
                            // locked afterwards, the stored password is deleted so it is not tried
                            // again, and the dialog is shown.
                            if (drive.HasStoredPassword(false))
                            {
                                drive.UnlockDrive(drive.GetStoredPassword(false));
                                // A failed stored-password attempt can itself use up the last
                                // allowed unlock, so the count is checked again before falling
                                // back to the dialog.
                                if (drive.IsUnlocksExceeded)
                                {
                                    needsUnlocking = false;
                                    EraseDrive(stack, drive);
                                }
                                else
                                {
                                    needsUnlocking = drive.IsDriveLocked;
                                    if (needsUnlocking)
                                    {
                                        drive.RemoveEncryptedPassword(false);
                                    }
                                }
                            }

                            if (needsUnlocking)
                            {
                                UnlockDrive dlg     = new UnlockDrive(drive);
                                dlg.Owner = Application.Current.MainWindow;

                                bool? unlocked = dlg.ShowDialog();

                                // Only a cancelled dialog with the drive still locked counts as
                                // failure. Then the selection is cleared and either the erase
                                // dialog is offered or the radio button is unchecked.
                                if (!unlocked.Value && drive.IsDriveLocked)
                                {
                                    Information.SelectedDrive = null;

                                    if (dlg.IsDriveUnlocksExceeded)
                                    {
                                        EraseDrive(stack, drive);
                                    }
                                    else if (stack != null)
                                    {
                                        stack.RadioButton.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }

                    // stack is used here without a null test. The selection is always cleared at
                    // this point, so callers set Information.SelectedDrive themselves from the
                    // result.
                    stack.IsLocked = drive.IsDriveLocked;

                    Information.SelectedDrive = null;
                    result = !drive.IsDriveLocked;
                    // Refresh is called with the Dispatcher and false, so the collection is
                    // re-read after the lock state may have changed.
                    ValraVexCollection.Refresh(Dispatcher, false);
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }

            return result;
        }

        /// <summary>
        /// Clears DestinationStack and the selection when the stack being unchecked holds the
        /// selected drive, matched by serial number. While the app is suspended the event is
        /// ignored.
        /// </summary>
        private void OnDestinationUnchecked(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (WinApi.WaitForSingleObject(App.hNotSuspendedEvent, 0) == 0)
                {
                    DriveRadioButton button = sender as DriveRadioButton;
                    FrameworkElement parent = button.Parent as FrameworkElement;
                    DiskGaugeStack stack    = parent.Parent as DiskGaugeStack;

                    if (stack != null)
                    {
                        PartitionInfo pi = stack.SelectedPartition;
                        ValraVex drive = null;
                        lock (syncRoot)
                        {
                            drive = stack.Drive;
                        }

                        if (drive != null &&
                            Information.SelectedDrive != null)
                        {
                            if (drive.SerialNumber.Equals(Information.SelectedDrive.SerialNumber))
                            {
                                DestinationStack            = null;
                                Information.SelectedDrive   = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the checked stack as DestinationStack, then handles the two cases. For an
        /// unlocked drive with a selected partition, it takes the mount point and may warn about
        /// the file system. A locked drive goes through TryUnlockDrive and stays checked only if
        /// unlocked and partitioned.
        /// </summary>
        private void OnDestinationCheckedDAS(DiskGaugeStack stack)
        {
            DestinationStack = stack;
            ValraVex drive = stack.Drive;

            if (!drive.IsDriveLocked)
            {
                PartitionInfo pi = stack.SelectedPartition;
                if (pi != null)
                {
                    // TryUnlockDrive returns true at once for an unlocked drive, but it still
                    // refreshes the collection and clears the selection. The last line of this
                    // branch restores the selection.
                    bool unlocked           = TryUnlockDrive(drive, stack);
                    stack.RadioButton.IsChecked = unlocked;

                    string mp = pi.Volume;
                    if (!string.IsNullOrEmpty(mp))
                    {
                        drive.MountPointWin32   = mp;
                    }
                    // The file-system warning appears only when the radio button is still checked
                    // after the unlock step.
                    if (stack.RadioButton.IsChecked.HasValue)
                    {
                        if (stack.RadioButton.IsChecked.Value)
                            WarnIfFAT32(drive);
                    }

                    Information.SelectedDrive = stack.IsLocked ? null : drive;
                }
            }
            else
            {
                // Once unlocked, the partition count decides the result: with 0 partitions the
                // stack is marked unpartitioned and left unchecked.
                bool unlocked = TryUnlockDrive(drive, stack);
                stack.IsUnpartitioned       = (0 == drive.Partitions.Count);
                stack.RadioButton.IsChecked = unlocked &&
                                              !stack.IsUnpartitioned;
                Information.SelectedDrive   = stack.IsLocked ? null : drive;
            }
        }

        /// <summary>
        /// NAS version of the check handler. Invalid credentials, or a failed reconnect, lock the
        /// stack and run the prompting TryUnlockDrive. The share and mount point are then recorded,
        /// and the final checked state and selection follow stack.IsLocked.
        /// </summary>
        private void OnDestinationCheckedNAS(DiskGaugeStack stack)
        {
            DestinationStack = stack;
            ValraVex drive = stack.Drive;
            PartitionInfo pi = stack.SelectedPartition;
            if (pi != null)
            {
                string mp = pi.Volume;

                if (!pi.VaildNetCredentials)
                {
                    stack.IsLocked              = true;
                    stack.RadioButton.IsChecked = false;

                    // After the assignment above, IsChecked is false and not null, so this test
                    // passes and the unlock prompt runs.
                    if (stack.RadioButton.IsChecked.HasValue)
                    {
                        stack.IsLocked = !TryUnlockDrive(drive, stack, pi);
                    }
                }
                else
                {
                    // Credentials already marked valid are used to reconnect without a prompt. If
                    // that throws, they are marked invalid and the user is asked again.
                    try
                    {
                        NetworkUtilities.NetUseAdd(pi.NetShareName, pi.Volume);

                        stack.IsLocked          = false;
                        stack.IsUnpartitioned   = (0 == drive.Partitions.Count);
                        stack.SetVisibilityOfMutuallyExclusiveContent();
                    }
                    catch (Exception)
                    {
                        pi.VaildNetCredentials  = false;

                        stack.IsLocked = true;
                        stack.RadioButton.IsChecked = false;

                        if (stack.RadioButton.IsChecked.HasValue)
                        {
                            stack.IsLocked = !TryUnlockDrive(drive, stack, pi);
                        }
                    }
                }

                drive.Share = pi.Name;

                if (!string.IsNullOrEmpty(mp))
                {
                    drive.MountPointWin32 = mp;
                }

                // The final state follows the lock flag alone: an unlocked share stays checked and
                // becomes the selection, and a locked one is unchecked and cleared.
                stack.RadioButton.IsChecked = !stack.IsLocked;
                Information.SelectedDrive   = stack.IsLocked ? null : drive;
            }
        }

        /// <summary>
        /// Entry point for a destination radio button being checked. It finds the stack two parents
        /// above the button and dispatches by IsNAS. Any exception, including from a changed visual
        /// nesting, is logged.
        /// </summary>
        private void OnDestinationChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                DriveRadioButton button = sender as DriveRadioButton;
                FrameworkElement parent = button.Parent as FrameworkElement;
                DiskGaugeStack stack    = parent.Parent as DiskGaugeStack;

                ValraVex drive = stack.Drive;

                if (drive.IsNAS)
                {
                    OnDestinationCheckedNAS(stack);
                }
                else
                {
                    OnDestinationCheckedDAS(stack);
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion Destination RadioButton Event Handlers

        #region Ecosystem Member Binding

        /// <summary>
        /// Finishes a new destination stack the first time it loads. It sets tooltips, automation
        /// data, radio group and check handlers, adds the category blocks, binds capacities, builds
        /// a context menu for NAS or local drives, and finally listens for partition changes.
        /// </summary>
        private void OnEcoSystemStackLoaded(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                DiskGaugeStack stack = sender as DiskGaugeStack;
                if (stack != null)
                {
                    // The handler detaches itself first, because WPF can raise Loaded again when
                    // an element is re-shown, and a second run would add duplicate blocks,
                    // handlers and menu items.
                    stack.Loaded -= OnEcoSystemStackLoaded;
                    stack.ApplyTemplate();

                    ValraVex drive = stack.Drive;

                    Binding        namebinding = new Binding();
                    namebinding.Source        = drive;
                    namebinding.Converter     = new ValraVexToToolTipConverter();
                    stack.RadioButton.SetBinding(ToolTipProperty, namebinding);

                    Binding        namebinding2  = new Binding();
                    namebinding2.Source          = drive;
                    namebinding2.Converter       = new BackupLocationToToolTipConverter();
                    stack.Partitions.SetBinding(ToolTipProperty, namebinding2);

                    // All destination buttons share the "EcoSystem" group, so checking one
                    // unchecks the others. The source button is in the separate "System" group.
                    stack.RadioButton.GroupName = "EcoSystem";
                    stack.RadioButton.Checked   += OnDestinationChecked;
                    stack.RadioButton.Unchecked += OnDestinationUnchecked;

                    // Each stack takes the next id under syncRoot. The first loaded stack gets
                    // 1301, the next 1302, and ids are not reused after removal.
                    lock (syncRoot)
                    {
                        stack.PartitionAutomationId = _nextDestinationPartitionAutomationId;
                        ++_nextDestinationPartitionAutomationId;
                    }

                    Binding automationIdBinding = new Binding();
                    automationIdBinding.Source  = stack;
                    automationIdBinding.Path    = new PropertyPath("PartitionAutomationId");
                    stack.Partitions.SetBinding(AutomationProperties.AutomationIdProperty,
                                                automationIdBinding);

                    Binding automationNameBinding   = new Binding();
                    automationNameBinding.Source    = drive;
                    automationNameBinding.Path      = new PropertyPath("SerialNumber");
                    stack.Partitions.SetBinding(AutomationProperties.NameProperty,
                                                automationNameBinding);

                    Binding radiobuttonNameBinding  = new Binding();
                    radiobuttonNameBinding.Source   = drive;
                    radiobuttonNameBinding.Path     = new PropertyPath("MountPointLabel");
                    stack.RadioButton.SetBinding(AutomationProperties.NameProperty,
                                                 radiobuttonNameBinding);

                    // Destination blocks reuse the source CategoryIDs, with a separate versions
                    // block on top. All file categories except the selected-files block are marked
                    // IsActive.
                    DiskGaugeContent backups        = new DiskGaugeContent();
                    backups.CategoryID              = "3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2";
                    backups.Category                = "BACKUP_CATEGORY_VERSIONS";
                    backups.Margin                  = new Thickness(0, 0, 0, 2);

                    DiskGaugeContent pictures       = new DiskGaugeContent();
                    pictures.CategoryID             = "5de283e7-7e31-4c19-800a-0edf9cee3664";
                    pictures.Category               = "BACKUP_CATEGORY_PICTURES";
                    pictures.Margin                 = new Thickness(0);
                    pictures.Style                  = (Style)FindResource("DestinationContent");
                    pictures.IsActive               = true;

                    DiskGaugeContent other          = new DiskGaugeContent();
                    other.CategoryID                = "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6";
                    other.Category                  = "BACKUP_CATEGORY_OTHER";
                    other.Margin                    = new Thickness(0);
                    other.Style                     = (Style)FindResource("DestinationContent");
                    other.IsActive                  = true;

                    DiskGaugeContent music          = new DiskGaugeContent();
                    music.CategoryID                = "891fd160-92b3-4c13-bcdb-6688053906ff";
                    music.Category                  = "BACKUP_CATEGORY_MUSIC";
                    music.Margin                    = new Thickness(0);
                    music.Style                     = (Style)FindResource("DestinationContent");
                    music.IsActive                  = true;

                    DiskGaugeContent movies         = new DiskGaugeContent();
                    movies.CategoryID               = "631e23d7-b381-44d5-8201-4204fe508cf3";
                    movies.Category                 = "BACKUP_CATEGORY_MOVIES";
                    movies.Margin                   = new Thickness(0);
                    movies.Style                    = (Style)FindResource("DestinationContent");
                    movies.IsActive                 = true;

                    DiskGaugeContent email          = new DiskGaugeContent();
                    email.CategoryID                = "64922e64-4c9a-45bc-bc84-b889fc50553c";
                    email.Category                  = "BACKUP_CATEGORY_MAIL";
                    email.Margin                    = new Thickness(0);
                    email.Style                     = (Style)FindResource("DestinationContent");
                    email.IsActive                  = true;

                    DiskGaugeContent documents      = new DiskGaugeContent();
                    documents.CategoryID            = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
                    documents.Category              = "BACKUP_CATEGORY_DOCUMENTS";
                    documents.Margin                = new Thickness(0);
                    documents.Style                 = (Style)FindResource("DestinationContent");
                    documents.IsActive              = true;

                    DiskGaugeContent selected       = new DiskGaugeContent();
                    selected.CategoryID             = "10368936-d088-40ae-95e0-34118c846e87";
                    selected.Category               = "BACKUP_FILES_CATEGORY";
                    selected.Margin                 = new Thickness(0);
                    selected.Style                  = (Style)FindResource("DestinationContent");

                    stack.Gauge.AddContent(backups);
                    stack.Gauge.AddContent(documents, true);
                    stack.Gauge.AddContent(email, true);
                    stack.Gauge.AddContent(movies, true);
                    stack.Gauge.AddContent(music, true);
                    stack.Gauge.AddContent(other, true);
                    stack.Gauge.AddContent(pictures, true);
                    stack.Gauge.AddContent(selected, true);

                    // Total and free capacity come from the drive, not from this control, unlike
                    // the source stack.
                    BindCategories(stack);

                    if (drive != null)
                    {
                        // The button type comes from DriveTypeConverter applied to the drive, not
                        // directly from drive.DriveType.
                        DriveTypeConverter converter    = new DriveTypeConverter();
                        stack.RadioButton.DriveType     = (DriveRadioButtonTypes)converter.Convert(drive, typeof(DriveRadioButtonTypes), null, null);
                        stack.RadioButton.Text          = drive.ToString();

                        ContextMenu menu                = new ContextMenu();
                        stack.RadioButton.ContextMenu   = menu;
                        menu.DataContext = this;

                        // NAS menus hold open, dashboard, an optional learning center, mapping,
                        // shortcut, alerts, properties and an optional shutdown. Local-drive menus
                        // hold only open, properties and Stop. Each item's command parameter is
                        // this stack.
                        if (drive.IsNAS)
                        {
                            stack.FriendlyName = drive.FriendlyName;

                            AddContextMenuItem(stack, 
                                               menu,
                                               CommandLibrary.Explorer,
                                               "IDS_OPEN_DEVICE");

                            AddContextMenuItem(stack, 
                                               menu,
                                               CommandLibrary.Dashboard,
                                               "IDS_LAUNCH_DASHBOARD");

                            if (drive.SupportsLearningCenter)
                            {
                                AddContextMenuItem(stack, 
                                                   menu, 
                                                   CommandLibrary.LearningCenter,
                                                   "IDS_LAUNCH_LEARNING");
                            }

                            menu.Items.Add(new Separator());
                            AddContextMenuItem(stack,
                                               menu,
                                               CommandLibrary.MapDriveLetter,
                                               "IDS_MAP_DEVICE");

                            AddContextMenuItem(stack, 
                                               menu, 
                                               CommandLibrary.CreateShortcut,
                                               "IDS_CREATE_SHORTCUT");

                            AddContextMenuItem(stack,
                                               menu,
                                               CommandLibrary.Alerts,
                                               "IDS_MENUITEM_ALERTS");

                            AddContextMenuItem(stack, 
                                               menu,
                                               CommandLibrary.Properties,
                                               "IDS_PROPERTIES");

                            if (drive.SupportsShutdown)
                            {
                                menu.Items.Add(new Separator());
                                AddContextMenuItem(stack, 
                                                   menu,
                                                   CommandLibrary.ShutDown,
                                                   "NAS_SHUTDOWN_LABEL");
                            }
                        }
                        else
                        {
                            AddContextMenuItem(stack,
                                               menu,
                                               CommandLibrary.Explorer,
                                               "IDS_OPEN_DEVICE");

                            AddContextMenuItem(stack,
                                               menu,
                                               CommandLibrary.Properties,
                                               "IDS_PROPERTIES");

                            menu.Items.Add(new Separator());
                            AddContextMenuItem(stack,
                                               menu,
                                               CommandLibrary.SafeRemove,
                                               "IDS_STOP");
                        }
                    }

                    // Subscribed last, so a selection change raised while the stack is being set
                    // up does not reach the handler before its bindings and menu exist.
                    stack.Partitions.SelectionChanged += OnDestinationPartitionSelectionChanged;
                }

                // A stack has now been measured, so the scroll-viewer width can be recalculated
                // from its ActualWidth.
                OnPropertyChanged("EcoSystemScrollViewerWidth");
            }
        }

        #endregion Ecosystem Member Binding

        #region SourceStatistics

        /// <summary>
        /// Pushes the source volume's used space into GaugeStatistics and asks bindings to re-read
        /// FreeCapacity. Called from the statistics worker, with errors logged.
        /// </summary>
        protected void ShowSourceStatistics()
        {
            try
            {
                long total = VolumeInfo.TotalCapacity(Information.Source);
                long free  = VolumeInfo.FreeCapacity(Information.Source);
                // For example, 1000 total and 250 free records 750 used. A free value above total
                // records 0.
                GaugeStatistics.SetSourceUsedCapacity(Information.Source, Math.Max(total - free, 0));

                OnPropertyChanged("FreeCapacity");
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion SourceStatistics

        #region Destination Statistics/Management

        /// <summary>
        /// Signature used to queue the NAS and local partition handlers on the Dispatcher from the
        /// statistics worker.
        /// </summary>
        private delegate void DestinationPartitionSelectionChanged(DiskGaugeStack stack);

        /// <summary>
        /// Statistics loop run on statisticsWorker. It waits on the exit event in two-second steps.
        /// Between waits, when the app is not suspended and the source is selected, it refreshes
        /// source statistics and, for each destination with a volume, fills a missing mount point,
        /// updates capacity, and re-queues NAS handling for shares that report zero capacity.
        /// </summary>
        private void OnStatistics(object sender, DoWorkEventArgs e)
        {
            HomeNotificationInformation info    = (HomeNotificationInformation)e.Argument;
            // Only one handle is watched, so a result of 0 always means hExitEvent.
            IntPtr[] handles                    = new IntPtr[1] {App.hExitEvent};

            RulesEngineProxy proxy              = null;

            for (;;)
            {
                try
                {
                    if (proxy == null)
                    {
                       proxy = new RulesEngineProxy();
                    }

                    switch (WinApi.WaitForMultipleObjects((uint)handles.Length, handles, false, 2000))
                    {
                        case 0: // App.hExitEvent
                            return;

                        case 258:
                        {
                            // Work is skipped entirely while suspended or while the source is not
                            // selected. The loop still continues waiting.
                            if ((WinApi.WaitForSingleObject(App.hNotSuspendedEvent, 0) == 0) &&
                                 Information.IsSelected)
                            {
                                ShowSourceStatistics();

                                // The loop walks a copy of EcoSystem, because the device loop can
                                // change the live collection while this one runs.
                                List<DiskGaugeStack> snapshot = new List<DiskGaugeStack>(EcoSystem);
                                foreach (DiskGaugeStack stack in snapshot)
                                {
                                    PartitionInfo pi    = stack.SelectedPartition;
                                    if (pi != null)
                                    {
                                        string mp       = pi.Volume;
                                        if (!string.IsNullOrEmpty(mp))
                                        {
                                            ValraVex drive   = stack.Drive;

                                            // A missing mount point is filled from the selected
                                            // volume, and the matching selection handler is queued
                                            // on the UI thread to bind statistics for it.
                                            if (string.IsNullOrEmpty(drive.MountPointWin32))
                                            {
                                                drive.MountPointWin32 = mp;

                                                if (drive.IsNAS)
                                                {
                                                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                                           new DestinationPartitionSelectionChanged(OnDestinationPartitionSelectionChangedNAS),
                                                                           stack);
                                                }
                                                else
                                                {
                                                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                                           new DestinationPartitionSelectionChanged(OnDestinationPartitionSelectionChangedDAS),
                                                                           stack);
                                                }
                                            }

                                            // Asks the drive to report its capacity, so that
                                            // gauges bound in BindCategories can update, before
                                            // the used capacity is recorded.
                                            drive.NotifyCapacity();

                                            GaugeStatistics.SetDestinationUsedCapacity(drive.MountPointRules,
                                                                                       Math.Max(drive.TotalCapacity - drive.FreeCapacity, 0));

                                            // A NAS that reports zero total capacity has its
                                            // selection handler queued again on each pass, which
                                            // retries the share connection until capacity appears.
                                            if (drive.IsNAS && 0 == drive.TotalCapacity)
                                            {
                                                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                                                       new DestinationPartitionSelectionChanged(OnDestinationPartitionSelectionChangedNAS),
                                                                       stack);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
                catch (Exception error)
                {
                    // After any exception, proxy is set back to null, so a new RulesEngineProxy is
                    // created on the next pass.
                    proxy = null;
                    ApplicationLog.Instance.LogEvent(error.ToString());
                }
            }
        }

        #endregion Destination Statistics/Management

        #endregion Ecosystem Management and UI

        #region Command Handlers
        /// <summary>
        /// Shows properties for the stack passed as parameter: the shell properties sheet for a
        /// fixed namespace item when there is no drive, the sheet for the selected partition's name
        /// on a local drive, or the PropertiesNAS dialog for a NAS.
        /// </summary>
        public void OnProperties(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive == null)
                {
                    WinApi.SHELLEXECUTEINFO sei         = new WinApi.SHELLEXECUTEINFO();
                    sei.cbSize                          = Marshal.SizeOf(sei);
                    sei.nShow                           = 1;
                    sei.fMask                           = 0x0000000C; // SEE_MASK_INVOKEIDLIST
                    sei.lpVerb                          = "properties";
                    sei.lpFile                          = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                    sei.hwnd                            = App.HwndMainWindow.Handle;

                    WinApi.ShellExecuteEx(ref sei);
                    // Return here, since the code below needs a drive.
                    return;
                }

                if (!drive.IsNAS)
                {
                    // With no selected partition on a local drive, nothing is shown.
                    PartitionInfo pi = stack.SelectedPartition;
                    if (pi != null)
                    {
                        WinApi.SHELLEXECUTEINFO sei = new WinApi.SHELLEXECUTEINFO();
                        sei.cbSize      = Marshal.SizeOf(sei);
                        sei.nShow       = 1;
                        sei.fMask       = 0x0000000C; // SEE_MASK_INVOKEIDLIST
                        sei.lpVerb      = "properties";
                        sei.lpFile      = pi.Name;
                        sei.hwnd        = App.HwndMainWindow.Handle;

                        WinApi.ShellExecuteEx(ref sei);
                    }
                }
                else
                {
                    PropertiesNAS dlg = new PropertiesNAS(drive);
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Opens the drive's SetupURL with the shell "open" verb. A stack without a drive does
        /// nothing.
        /// </summary>
        public void OnDashboard(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null)
                    WinApi.ShellExecute(IntPtr.Zero, "open", drive.SetupURL, string.Empty, string.Empty, WinApi.ShowCommands.SW_SHOWNORMAL);
            }
        }

        /// <summary>
        /// A NAS opens in Explorer as a UNC path of two backslashes followed by FriendlyName, which
        /// is the device root and not the chosen share. Other drives open the selected partition's
        /// name, or do nothing without one.
        /// </summary>
        public void OnExplorer(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null &&
                    drive.IsNAS)
                {
                    string url = string.Format("\\\\{0}", drive.FriendlyName);
                    WinApi.ShellExecute(IntPtr.Zero, "explore", url, string.Empty, string.Empty, WinApi.ShowCommands.SW_SHOWNORMAL);
                    return;
                }

                PartitionInfo pi = stack.SelectedPartition;
                if (pi != null)
                {
                    WinApi.ShellExecute(IntPtr.Zero, "explore", pi.Name, string.Empty, string.Empty, WinApi.ShowCommands.SW_SHOWNORMAL);
                }
            }
        }

        /// <summary>
        /// Opens the NAS's LearningCenter address with the shell. Non-NAS drives are ignored, and
        /// the menu item is added only when SupportsLearningCenter is true.
        /// </summary>
        public void OnLearningCenter(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null &&
                    drive.IsNAS)
                {
                    WinApi.ShellExecute(IntPtr.Zero, "open", drive.LearningCenter, string.Empty, string.Empty, WinApi.ShowCommands.SW_SHOWNORMAL);
                    return;
                }
            }
        }

        /// <summary>
        /// Starts mapping the NAS share, given as a UNC path of FriendlyName and Share, owned by
        /// the main window. Failures are logged, not shown.
        /// </summary>
        public void OnMapDriveLetter(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null &&
                    drive.IsNAS)
                {
                    try
                    {
                        NetworkUtilities.MapNetworkShare(string.Format("\\\\{0}\\{1}", drive.FriendlyName, drive.Share),
                                                         App.HwndMainWindow.Handle);
                    }
                    catch (Exception error)
                    {
                        ApplicationLog.Instance.LogEvent(error);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a desktop link to the NAS share's UNC path. The link file is named "Share on
        /// Description (FriendlyName).lnk" inside the user's desktop folder.
        /// </summary>
        public void OnCreateShortcut(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;
            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null &&
                    drive.IsNAS)
                {
                    try
                    {
                        WDIO.Utilities.CreateDesktopShortcut(string.Format("\\\\{0}\\{1}", drive.FriendlyName, drive.Share),
                                                        string.Format("{0}\\{1} on {2} ({3}).lnk",
                                                                      Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                                                                      drive.Share,
                                                                      drive.Description,
                                                                      drive.FriendlyName),
                                                        App.HwndMainWindow.Handle);
                    }
                    catch (Exception error)
                    {
                        ApplicationLog.Instance.LogEvent(error);
                    }
                }
            }
        }

        /// <summary>
        /// After ShutDownDlg returns true, sends an HTTP PUT with body "state=halt" to the device's
        /// IPAddress. The entered password is passed as Base64 of its bytes in the system default
        /// encoding. WebClient failures are logged.
        /// </summary>
        public void OnShutDown(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        drive.IsNAS)
                    {
                        ShutDownDlg dlg = new ShutDownDlg(drive.FriendlyName);
                        dlg.Owner       = Application.Current.MainWindow;
                        bool? shutdown  = dlg.ShowDialog();

                        // ShowDialog returns a nullable bool, and only true sends the request.
                        if (shutdown.Value)
                        {
                            WebClient wc = new WebClient();
                            wc.UploadString(string.Format("http://{0}/api/1.0/rest/shutdown?owner=admin&pw={1}",
                                                          drive.IPAddress,
                                                          Convert.ToBase64String(Encoding.Default.GetBytes(dlg.PART_Password.Password))),
                                            "PUT",
                                            "state=halt");
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        /// <summary>
        /// Parses the drive's Alerts text as an RSS document and shows its items in AlertsDlg. When
        /// Alerts is null, the dialog opens with an empty list.
        /// </summary>
        public void OnAlerts(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

                if (stack != null)
                {
                    ValraVex drive = null;
                    lock (syncRoot)
                    {
                        drive = stack.Drive;
                    }

                    if (drive != null &&
                        drive.IsNAS)
                    {
                        ObservableCollection<nas3g.rssChannelItem>  alerts = new ObservableCollection<nas3g.rssChannelItem>();

                        System.Xml.Serialization.XmlSerializer xs   = new System.Xml.Serialization.XmlSerializer(typeof(nas3g.rss));

                        nas3g.rss rss = null;
                        // Alerts is read and deserialized under the drive's own syncRoot, so it is
                        // not replaced during parsing.
                        lock (drive.syncRoot)
                        {
                            if (drive.Alerts != null)
                            {
                                StringReader stringReader   = new StringReader(drive.Alerts);
                                rss                         = xs.Deserialize(stringReader) as nas3g.rss;
                            }
                        }

                        if (rss != null)
                        {
                            foreach (nas3g.rssChannel ch in rss.channel)
                            {
                                foreach (nas3g.rssChannelItem item in ch.item)
                                {
                                    // Inserting each item at index 0 reverses the order: items A,
                                    // B, C appear as C, B, A, and items from later channels come
                                    // first.
                                    alerts.Insert(0, item);
                                }
                            }
                        }

                        AlertsDlg dlg = new AlertsDlg(drive.FriendlyName, alerts);
                        dlg.Owner = Application.Current.MainWindow;
                        dlg.ShowDialog();
                    }
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error);
            }
        }

        #endregion Command Handlers

        #region Safe Remove of Devices

        /// <summary>
        /// Locks and dismounts every volume in DriveLetters, one character per letter, so "EF"
        /// covers two volumes. Valid handles are added to the caller's list, which owns them. A
        /// failure on one letter sets the result to false without stopping the others.
        /// </summary>
        protected bool LockAndDismountDevice(ValraVex drive, List<SafeHandle> handles)
        {
            bool result = true;

            string pl = drive.DriveLetters;
            for (int i = 0; i < pl.Length; ++i)
            {
                char driveletter = pl[i];
                SafeHandle sh    = IOWrapper.LockAndDismountVolume(driveletter);
                if (sh != null && !sh.IsInvalid)
                {
                    handles.Add(sh);
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        public delegate void DelegateSafeRemove(ValraVex drive);

        /// <summary>
        /// Target for the Stop command, set in the constructor to OnSafeRemoveDrive. It stays null
        /// in design mode, and then OnSafeRemove does nothing.
        /// </summary>
        protected DelegateSafeRemove SafeRemove;

        /// <summary>
        /// Ejects the drive and shows RemoveDeviceFailed, naming the drive, when Eject returns 30.
        /// Other results pass silently, and exceptions are logged.
        /// </summary>
        protected void OnSafeRemoveDrive(ValraVex drive)
        {
            try
            {
                if (30 == drive.Eject())
                {
                    RemoveDeviceFailed dlg = new RemoveDeviceFailed(drive.ToString());
                    dlg.Owner = Application.Current.MainWindow;
                    dlg.ShowDialog();
                }
            }
            catch (Exception error)
            {
                ApplicationLog.Instance.LogEvent(error.ToString());
            }
        }

        /// <summary>
        /// Queues SafeRemove for the stack's drive at Background priority, so the eject runs after
        /// the command returns and not inside its routing.
        /// </summary>
        public void OnSafeRemove(object sender, ExecutedRoutedEventArgs e)
        {
            DiskGaugeStack stack = e.Parameter as DiskGaugeStack;

            if (stack != null)
            {
                ValraVex drive = null;
                lock (syncRoot)
                {
                    drive = stack.Drive;
                }

                if (drive != null &&
                    SafeRemove != null)
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                           SafeRemove,
                                           drive);
                }
            }
        }

        #endregion Safe Remove of Devices
    }
}
