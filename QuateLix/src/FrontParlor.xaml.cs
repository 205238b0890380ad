/*
 * Main application window. It sizes itself to the work area and hooks the Win32 message loop to
 * follow power suspend and resume, volume arrival and removal, and two application messages.
 * Property changes from the Home and Retrieve contents come into handlers that enable or disable
 * tabs, move the selection back to Home when no drive is selected, and pass the selected drive on
 * to Support and Settings. IsDriveSettingsOnly is stored in the app settings and announced both
 * through PropertyChanged and a bubbling routed event that the Home content subscribes to once
 * loaded. A named mutex is taken the first time the window becomes visible.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using WDDM;
using QuateLix.Utilities;
using WDIO;
using QuateLix.Controls;
using System.IO;
using System.ComponentModel;
using QuateLix.Properties;
using QuateLix.Retrieve;
using System.Windows.Controls;
using QuateLix.Home;
using QuateLix.Backup;
using QuateLix.Settings;
using QuateLix.Support;
using WDLocale;

namespace QuateLix
{
    /// <summary>
    /// Interaction logic for FrontParlor.xaml
    /// </summary>
    public partial class FrontParlor : BorderlessWindow, INotifyPropertyChanged
    {
        #region Data Members
        private const string Mutex_NAME = "BravoVel";

        /// <summary>
        /// Standard Windows message, power-event and device-broadcast codes that WndProc matches
        /// against.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int WM_DEVICECHANGE = 0x0219;
        private const int PBT_APMSUSPEND = 0x0004;
        private const int PBT_APMRESUMECRITICAL = 0x0006;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYPE_VOLUME = 0x0002;
        /// <summary>
        /// Values from 0x8000 upward lie in the application-defined message range, so these two are
        /// not sent by the system itself.
        /// </summary>
        private const int WM_DRIVE_ERASING = 0x800B;
        private const int WM_EXIT_EXPRESS = 0x800C;

        /// <summary>
        /// IsSettingsOnlyChanged
        /// </summary>
        public static readonly RoutedEvent IsSettingsOnlyChangedEvent = EventManager.RegisterRoutedEvent("IsSettingsOnlyChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FrontParlor));
        /// <summary>
        /// Detect whether there is another instance process running
        /// </summary>
        private static Mutex syncMutex = null;
        #endregion Data Members

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means that a subscriber removing itself
            // between the null test and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        /// <summary>
        /// Static, so other code can show the unplugged dialog without a reference to this window.
        /// Each construction reassigns it.
        /// </summary>
        public static DelegateDriveUnplugged DriveUnplugged { get; private set; }
        public delegate void DelegateDriveUnplugged();

        #region Ctor

        protected DispatcherTimer _timer;

        public FrontParlor()
        {
            InitializeComponent();

            // Resets the shared erasing flag at startup; WndProc sets it later from
            // WM_DRIVE_ERASING.
            ValraVexCollection.IsDriveErasing = false;
            SetFontFamily();

            // Set initial size
            this.Width = Math.Min(1020, SystemParameters.WorkArea.Width);
            // Each dimension is capped by the work area. For example, a 1280 x 720 work area opens
            // the window at 1020 x 720.
            this.Height = Math.Min(738, SystemParameters.WorkArea.Height);

            // HomeIsVisibleChanged later posts this delegate through the dispatcher rather than
            // calling it directly.
            DriveUnplugged = new DelegateDriveUnplugged(OnDriveUnplugged);
            PART_HomeContent.PropertyChanged += new PropertyChangedEventHandler(OnHomePropertyChanged);
        }
        private void OnTick(object sender, EventArgs e)
        {
            try
            {
                // Builds a synthetic GotKeyboardFocus event with the current focused element as
                // the old focus and the tab control as the new one. Raising it only routes the
                // event and does not move keyboard focus.
                KeyboardFocusChangedEventArgs keepAliveArgs = new KeyboardFocusChangedEventArgs(Keyboard.PrimaryDevice, Environment.TickCount, Keyboard.FocusedElement, PART_TabControl);
                keepAliveArgs.RoutedEvent = Keyboard.GotKeyboardFocusEvent;
                PART_TabControl.RaiseEvent(keepAliveArgs);
            }
            catch (Exception ex)
            {
                // Exceptions are logged so that a failing tick does not propagate out of the
                // handler.
                ApplicationLog.Instance.LogEvent(ex.ToString());
            }
        }

        private void OnDriveUnplugged()
        {
            // The owner is the application's main window, not necessarily this instance.
            // ShowDialog blocks until the dialog closes.
            Window w = new DriveUnpluggedDlg();
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }

        #endregion Ctor

        #region IsSettingsOnly

        public bool IsDriveSettingsOnly
        {
            get
            {
                App app = Application.Current as App;
                // Returns false when the running application is not the App type.
                if (null == app)
                    return false;
                return app.AppSettings.IsDriveSettingsOnly;
            }
            // When the application is not App, the setter does nothing and raises no notification.
            set
            {
                App app = Application.Current as App;
                if (null != app)
                {
                    app.AppSettings.IsDriveSettingsOnly = value;
                    // The setter has no equality check, so every assignment saves the settings and
                    // raises both notifications, even when the value is unchanged.
                    app.AppSettings.Serialize();
                    OnPropertyChanged("IsDriveSettingsOnly");
                    RaiseIsSettingsOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Occurs when the state of the IsSettingsOnly property changes.
        /// </summary>        
        public event RoutedEventHandler IsSettingsOnlyChanged
        {
            add { AddHandler(IsSettingsOnlyChangedEvent, value); }
            remove { RemoveHandler(IsSettingsOnlyChangedEvent, value); }
        }

        /// <summary>
        /// Raise IsSettingsOnly changed routed event.
        /// </summary>
        private void RaiseIsSettingsOnlyChanged()
        {
            // Exceptions thrown by routed-event handlers are swallowed. The new value has already
            // been saved by then, so a failing subscriber cannot undo it.
            try
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(IsSettingsOnlyChangedEvent);
                RaiseEvent(newEventArgs);
            }
            catch
            {
            }
        }

        #endregion IsSettingsOnly

        #region Overridables

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // OnSourceInitialized is the first point where the HWND exists, so the message hook
            // can only be attached from here on.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;

            // The source is stored on App even when it is null.
            App.HwndMainWindow = source;
            if (source != null)
                source.AddHook(WndProc);

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, App.HelpExecuted, App.HelpCanExecute));
            // Forces commands to re-query CanExecute so that Help reflects the binding just added.
            CommandManager.InvalidateRequerySuggested();

            // Builds both contents' templates now rather than on first display, because
            // PART_RetrieveContent.PART_Content is subscribed to below.
            PART_BackupContent.ApplyTemplate();
            PART_RetrieveContent.ApplyTemplate();

            // One binding to the application's IsDeviceSelected property drives the enabled state
            // of both the Backup and the Retrieve tabs.
            Binding binding = new Binding();
            binding.Source = Application.Current;
            binding.Path = new PropertyPath("IsDeviceSelected");
            PART_Backup.SetBinding(TabItem.IsEnabledProperty, binding);
            PART_Retrieve.SetBinding(TabItem.IsEnabledProperty, binding);

            // Lets OnRetrievePropertyChanged enable or disable the Home tab while retrieval runs.
            PART_RetrieveContent.PART_Content.PropertyChanged += new PropertyChangedEventHandler(OnRetrievePropertyChanged);
        }

        #endregion Overridables

        #region Handle USB devices

        /// <summary>
        /// Holds the serial number of the drive that was selected when the system suspended; it is
        /// cleared on resume.
        /// </summary>
        private string SelectedSerial { get; set; }

        /// <summary>
        /// Refreshes the partitions, then walks the 26 bits of dbcv_unitmask with bit 0 as A. For
        /// example, a mask of 0x10 has only bit 4 set and so maps to E. On arrival, only fixed
        /// drives are added to the sorted SourcePartitions list, and the insertion at ~match keeps
        /// it sorted and skips duplicates. On removal, the letter is removed whatever the drive
        /// type.
        /// </summary>
        private void NotifyDevice(DevBroadcastVolume vol, bool arrival)
        {
            ValraVexCollection.RefreshPratitions(this.Dispatcher);
            char driveLetter = 'A';
            int unitMask = vol.dbcv_unitmask;
            for (int i = 0; i < 26; i++)
            {
                if ((unitMask & 0x01) == 1)
                {
                    if ((unitMask & 0x01) == 1)
                    {
                        try
                        {
                            if (arrival)
                            {
                                // Builds a root path such as "E:\" from the current letter.
                                DriveInfo info = new DriveInfo(string.Format("{0}{1}{2}",
                                    driveLetter, Path.VolumeSeparatorChar , Path.DirectorySeparatorChar));
                                if (null != info && DriveType.Fixed == info.DriveType)
                                {
                                    PartitionInfo partition = new PartitionInfo();
                                    partition.Name = info.Name;
                                    partition.Volume = VolumeInfo.RootFromPath(string.Format("{0}{1}{2}",
                                        info.Name[0].ToString().ToUpper(), Path.VolumeSeparatorChar, Path.DirectorySeparatorChar));

                                    string label = VolumeInfo.VolumeLabel(partition.Volume);
                                    // The label combines the volume label with the upper-case
                                    // letter, for example "Data (E:)".
                                    partition.Label = string.Format("{0} ({1}{2})", label, info.Name[0].ToString().ToUpper(), Path.VolumeSeparatorChar);

                                    // BinarySearch relies on SourcePartitions already being sorted
                                    // by PartitionInfo's own ordering.
                                    int match = ValraVex.SourcePartitions.BinarySearch(partition);
                                    if (match < 0)
                                        ValraVex.SourcePartitions.Insert(~match, partition);
                                }
                            }
                            else
                            {
                                // Only Name is set, so a removal finds its entry only if
                                // PartitionInfo's ordering can match on Name alone.
                                PartitionInfo partition = new PartitionInfo();
                                partition.Name = string.Format("{0}{1}{2}", driveLetter, Path.VolumeSeparatorChar , Path.DirectorySeparatorChar);

                                int match = ValraVex.SourcePartitions.BinarySearch(partition);
                                if (match >= 0)
                                {
                                    ValraVex.SourcePartitions.RemoveAt(match);
                                }
                            }
                        }
                        catch { }
                    }
                }
                // Shifts the next bit into position 0 while the letter advances in step.
                unitMask = unitMask >> 1;
                driveLetter++;
            }
        }
        /// <summary>
        /// Windows Procedure to handle power, device change and application messages
        /// </summary>
        /// <param name="hwnd">unused</param>
        /// <param name="msg">WM_POWERBROADCAST, WM_DEVICECHANGE or an application message</param>
        /// <param name="wParam">event type</param>
        /// <param name="lParam">DevBroadcastVolume structure for device changes</param> 
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Every message returns zero and handled is never set, so WPF still processes each
            // message normally.
            try
            {
                if (msg == WM_POWERBROADCAST)
                {
                    if ((wParam.ToInt32() == PBT_APMRESUMESUSPEND) ||
                        (wParam.ToInt32() == PBT_APMRESUMEAUTOMATIC) ||
                        (wParam.ToInt32() == PBT_APMRESUMECRITICAL))
                    {
                        // Any resume event clears the serial that was captured at suspend.
                        SelectedSerial = string.Empty;
                    }
                    else if (wParam.ToInt32() == PBT_APMSUSPEND)
                    {
                        // system is suspending
                        WinApi.ResetEvent(App.hNotSuspendedEvent);
                        try
                        {
                            // Failures while reading the selected drive are ignored so that
                            // suspend handling completes.
                            if (null != PART_HomeContent && null != PART_HomeContent.Information.SelectedDrive)
                                SelectedSerial = PART_HomeContent.Information.SelectedDrive.SerialNumber;
                        }
                        catch { }
                    }
                }

                // This is a separate if rather than an else, but the branches below it are
                // exclusive with one another.
                if (msg == WM_DEVICECHANGE)
                {
                    int devType;
                    switch (wParam.ToInt32())
                    {
                        case DBT_DEVICEARRIVAL:
                            // Offset 4 skips the header's dbch_size field and reads
                            // dbch_devicetype. Only volume broadcasts are then marshaled as
                            // DevBroadcastVolume.
                            devType = Marshal.ReadInt32(lParam, 4);
                            if (devType == DBT_DEVTYPE_VOLUME)
                            {
                                DevBroadcastVolume vol;
                                vol = (DevBroadcastVolume)Marshal.PtrToStructure(lParam, typeof(DevBroadcastVolume));
                                NotifyDevice(vol, true);
                            }
                            break;
                        case DBT_DEVICEREMOVECOMPLETE:
                            devType = Marshal.ReadInt32(lParam, 4);
                            if (devType == DBT_DEVTYPE_VOLUME)
                            {
                                DevBroadcastVolume vol;
                                vol = (DevBroadcastVolume)Marshal.PtrToStructure(lParam, typeof(DevBroadcastVolume));
                                NotifyDevice(vol, false);
                            }
                            break;
                    }
                }
                else if (msg == WM_DRIVE_ERASING)
                {
                    // A nonzero wParam means an erase is in progress, and zero means it has ended.
                    ValraVexCollection.IsDriveErasing = (wParam == IntPtr.Zero) ? false : true;
                }
                else if (msg == WM_EXIT_EXPRESS)
                {
                    // Goes through the property setter, so the change is saved and both
                    // notifications fire.
                    IsDriveSettingsOnly = false;
                }
            }
            catch { }

            return IntPtr.Zero;
        }

        #endregion Handle USB devices

        #region Event Handlers

        private void OnHomeLoaded(object sender, RoutedEventArgs e)
        {
            // Connects the Home content's handler to the routed event, so changes to settings-only
            // mode reach it.
            IsSettingsOnlyChanged += new RoutedEventHandler(PART_HomeContent.PART_Content.OnIsSettingsOnlyChanged);
        }

        private bool _isHomeTabEnabled = true;
        public bool IsHomeTabEnabled
        {
            get
            {
                return _isHomeTabEnabled;
            }
            set
            {
                _isHomeTabEnabled = value;
                OnPropertyChanged("IsHomeTabEnabled");
            }
        }

        
        /// <summary>
        /// Disables the Home tab while retrieval is in progress. It reads the static
        /// Retrieve.Content.IsRetrieving rather than the sender.
        /// </summary>
        private void OnRetrievePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsRetrieving":                    
                    IsHomeTabEnabled = !Retrieve.Content.IsRetrieving;
                    break;
            }
        }

        private void OnHomePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "SelectedDrive":
                        // DestinationChanged runs first, so the tab selection and enabled states
                        // are settled before the drive is handed to Support and Settings.
                        DestinationChanged();
                        if (null != PART_SupportContent && null != PART_HomeContent.Information)
                            PART_SupportContent.SelectedDrive = PART_HomeContent.Information.SelectedDrive;
                        if (null != PART_Settings)
                            PART_SettingsContent.SelectedDrive = PART_HomeContent.Information.SelectedDrive;
                        break;
                    case "Source":
                        // Settings TabItem initial enabled state should be set when home page loaded 
                        PART_Settings.IsEnabled = !IsDriveSettingsOnly || (null != PART_HomeContent.Information.SelectedDrive && !PART_HomeContent.Information.SelectedDrive.IsNAS && PART_HomeContent.Information.SelectedDrive.SupportsDriveSettings);
                        // In settings-only mode, the drive is not passed to Settings on a Source
                        // change.
                        if (!IsDriveSettingsOnly && null != PART_Settings)
                            PART_SettingsContent.SelectedDrive = PART_HomeContent.Information.SelectedDrive;                        
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either case are logged rather than thrown back into the Home
                // content's notification.
                ApplicationLog.Instance.LogEvent(ex);
            }
        }

        /// <summary>
        /// With no drive selected, it sends the user back to Home from any tab that needs a drive.
        /// That covers Backup, Retrieve, Transfer, Settings in settings-only mode, and Settings
        /// while it shows device settings. It then applies the same Settings enable rule as the
        /// Source case.
        /// </summary>
        private void DestinationChanged()
        {
            if (null != PART_HomeContent && null != PART_HomeContent.Information)
            {
                if (null == PART_HomeContent.Information.SelectedDrive)
                {
                    if (PART_Backup.IsSelected || PART_Retrieve.IsSelected || PART_Transfer.IsSelected
                        || (PART_Settings.IsSelected && IsDriveSettingsOnly))
                        PART_Home.IsSelected = true;

                    if (null != PART_Settings && null != PART_SettingsContent)
                    {
                        if (PART_Settings.IsSelected && PART_SettingsContent.IsShowingDeviceSettings)
                            PART_Home.IsSelected = true;
                    }
                }

                if (null != PART_Settings)
                {
                    PART_Settings.IsEnabled = IsDriveSettingsOnly
                        ? (null != PART_HomeContent.Information.SelectedDrive
                            && !PART_HomeContent.Information.SelectedDrive.IsNAS
                            && PART_HomeContent.Information.SelectedDrive.SupportsDriveSettings)
                        : true;
                }
            }
        }

        private void HomeIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fires only when Home is selected, no retrieval is running and RetrieveCompleted is
            // still false.
            if (
                !Properties.Settings.Default.RetrieveCompleted
                && !Retrieve.Content.IsRetrieving
                && PART_Home.IsSelected
            )
            {
                // The flag is saved before the dialog is posted, so the dialog appears only once
                // for as long as the stored setting stays true.
                Properties.Settings.Default.RetrieveCompleted = true;
                Properties.Settings.Default.Save();
                // BeginInvoke defers the modal dialog until this visibility handler has returned.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, DriveUnplugged);
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The mutex is created only once, on the first visibility change to visible, and the
            // static field keeps it referenced.
            if (this.IsVisible && null == syncMutex)
            {
                try
                {
                    // Passing true requests initial ownership. The created flag is not read, so an
                    // existing instance does not change what happens here.
                    syncMutex = new Mutex(true, Mutex_NAME);
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }
        }

        protected void OnSelectedTabChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors nested inside the tabs, so only changes
            // raised by the tab control itself are handled.
            if (e.OriginalSource == this.PART_TabControl)
            {
                // Retrieve's flag is written only while its tab is selected, so it is set to true
                // here but never back to false.
                if (PART_Retrieve.IsSelected)
                    PART_RetrieveContent.Information.IsSelected = PART_Retrieve.IsSelected;
                if (null != PART_HomeContent && null != PART_HomeContent.Information)
                    PART_HomeContent.Information.IsSelected = PART_Home.IsSelected;
                if (null != PART_BackupContent && null != PART_BackupContent.PART_Content && null != PART_BackupContent.PART_Content.Information)
                    PART_BackupContent.PART_Content.Information.IsSelected = PART_Backup.IsSelected;
                if (null != PART_SupportContent && null != PART_SupportContent.Information)
                    PART_SupportContent.Information.IsSelected = PART_Support.IsSelected;
            }
        }

        #endregion Event Handlers
    }
}
