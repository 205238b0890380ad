// Stand-in for the outside device library WDDM (also written PRIDETEC): a supported drive, here a folder of this machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using WDIO;
using WDUtilities;

namespace WDDM
{
    /// <summary>
    /// A drive that a folder of this machine stands for. It keeps, for as long as the program
    /// runs, what a drive keeps: its password and lock state, the hint, the label, the sleep
    /// timer and the virtual CD switch. Each reports a model with security and label, firmware
    /// 1032: the product id it is given, else 1130; given NAS, it is a network drive (no product
    /// id) whose alerts are the RSS file alerts.rss in its folder. The serial number and id come
    /// from the folder's path.
    /// A locked drive shows no volume; a drive that comes back is locked again if it has a
    /// password.
    /// </summary>
    public class ValraVex : INotifyPropertyChanged
    {
        #region Constants

        private const string ProductId = "1130";
        private const string Firmware = "1032";
        private const string NetworkModel = "NAS";
        private const string AlertsFile = "alerts.rss";
        private const int MaximumUnlockAttempts = 5;
        private const int MaximumPasswordLength = 25;
        private const int QuickTestBytesPerFile = 64 * 1024;

        #endregion Constants

        #region Fields

        public readonly object syncRoot = new object();

        private static SortableObservableCollection<PartitionInfo> _sourcePartitions;

        private readonly object _state = new object();
        private readonly string _folder;
        private readonly string _model;
        private readonly ObservableCollection<PartitionInfo> _partitions = new ObservableCollection<PartitionInfo>();
        private readonly Dictionary<bool, string> _storedPasswords = new Dictionary<bool, string>();
        private string _password;
        private string _hint = string.Empty;
        private bool _locked;
        private int _failedUnlocks;
        private string _label = string.Empty;
        private uint _standByTimer = uint.MaxValue;
        private string _mountPoint;
        private SelfTestCodes _op;
        private bool _testRunning;
        private volatile bool _cancelTest;

        #endregion Fields

        public ValraVex(string folder, string model)
        {
            _folder = VolumeInfo.WithSeparator(Path.GetFullPath(folder));
            _model = string.IsNullOrEmpty(model) ? ProductId : model;

            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(_folder.ToUpperInvariant()));
                DeviceUniqueId = BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
            SerialNumber = "WX" + DeviceUniqueId.Substring(0, 10);

            RefreshPartitions();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public static event EventHandler<DiagnosticStatusEventArgs> DiagnosticOperationStatusEvent;

        #region Identity

        public string SerialNumber { get; private set; }
        public string DeviceUniqueId { get; private set; }

        public string DeviceUniqueIdTrimmed
        {
            get { return DeviceUniqueId.Trim(); }
        }

        public string PID
        {
            get { return IsNAS ? string.Empty : _model; }
        }

        public string FirmwareVersion
        {
            get { return Firmware; }
        }

        public DriveRadioButtonTypes DriveType
        {
            get { return IsNAS ? DriveRadioButtonTypes.NAS : DriveRadioButtonTypes.DiskBetter; }
        }

        /// <summary>
        /// The name of the drive's folder, or for a drive root its volume label.
        /// </summary>
        public override string ToString()
        {
            string name = Path.GetFileName(_folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            if (string.IsNullOrEmpty(name))
                name = VolumeInfo.VolumeLabel(_folder);
            return string.IsNullOrEmpty(name) ? _folder : name;
        }

        public string ToShortString()
        {
            return DriveLetter == '?' ? ToString() : string.Format("{0}:", DriveLetter);
        }

        #endregion Identity

        #region Volumes

        /// <summary>
        /// The volumes of this computer that can be backed up: its fixed volumes, in Name order.
        /// </summary>
        public static SortableObservableCollection<PartitionInfo> SourcePartitions
        {
            get
            {
                if (_sourcePartitions == null)
                {
                    SortableObservableCollection<PartitionInfo> partitions = new SortableObservableCollection<PartitionInfo>();
                    foreach (PartitionInfo partition in FixedVolumes())
                    {
                        int match = partitions.BinarySearch(partition);
                        if (match < 0)
                            partitions.Insert(~match, partition);
                    }
                    _sourcePartitions = partitions;
                }
                return _sourcePartitions;
            }
        }

        /// <summary>
        /// The letter of the drive when its folder is a drive root such as "E:\", else '?'.
        /// </summary>
        public char DriveLetter
        {
            get
            {
                if (_folder.Length == 3 && _folder[1] == Path.VolumeSeparatorChar && Directory.Exists(_folder))
                    return char.ToUpperInvariant(_folder[0]);

                return '?';
            }
        }

        public string DriveLetters
        {
            get { return DriveLetter == '?' ? string.Empty : DriveLetter.ToString(); }
        }

        public ICollection<PartitionInfo> Partitions
        {
            get { return _partitions; }
        }

        public string MountPointWin32
        {
            get { return _mountPoint; }
            set
            {
                _mountPoint = value;
                OnPropertyChanged("MountPointWin32");
                OnPropertyChanged("MountPointLabel");
                OnPropertyChanged("MountPointRules");
                OnPropertyChanged("BackupLocationLabel");
                NotifyCapacity();
            }
        }

        public string MountPointLabel
        {
            get { return VolumeLabel(); }
        }

        /// <summary>
        /// The destination as the backup rules know it: the mount point in volume form.
        /// </summary>
        public string MountPointRules
        {
            get { return VolumeInfo.PathAsVolume(MountPoint); }
        }

        public string BackupLocationLabel
        {
            get { return MountPoint; }
        }

        public IEnumerable<string> VolumeGUIDs
        {
            get { return new string[] { VolumeInfo.PathAsVolume(_folder) }; }
        }

        #endregion Volumes

        #region Capacity

        public long Capacity
        {
            get { return VolumeInfo.TotalCapacity(_folder); }
        }

        public long TotalCapacity
        {
            get { return Directory.Exists(_folder) ? VolumeInfo.TotalCapacity(MountPoint) : 0; }
        }

        public long FreeCapacity
        {
            get { return Directory.Exists(_folder) ? VolumeInfo.FreeCapacity(MountPoint) : 0; }
        }

        public void NotifyCapacity()
        {
            OnPropertyChanged("TotalCapacity");
            OnPropertyChanged("FreeCapacity");
        }

        #endregion Capacity

        #region Security

        /// <summary>
        /// A network drive has no password of its own (nor label or drive settings: its dashboard
        /// is where they are).
        /// </summary>
        public bool DriveSecurity()
        {
            return !IsNAS;
        }

        /// <summary>
        /// The length in bytes of the password key the drive takes (256 bits).
        /// </summary>
        public int PasswordLength
        {
            get { return 32; }
        }

        public bool IsSecuritySet
        {
            get { lock (_state) return _password != null; }
        }

        public bool IsDriveLocked
        {
            get { lock (_state) return _locked; }
        }

        public bool IsUnlocksExceeded
        {
            get { lock (_state) return _failedUnlocks >= MaximumUnlockAttempts; }
        }

        public bool IsValidPassword(string password)
        {
            return !string.IsNullOrEmpty(password) && password.Length <= MaximumPasswordLength;
        }

        public SecurityState UnlockDrive(string password)
        {
            lock (_state)
            {
                if (_password == null)
                    return SecurityState.OFF;

                if (_locked)
                {
                    if (!CheckPassword(password))
                        return SecurityState.ON_Locked;

                    _locked = false;
                    RefreshPartitions();
                }
                return SecurityState.ON_Unlocked;
            }
        }

        /// <summary>
        /// Sets a password on a drive that has none.
        /// </summary>
        public bool SetPassword(string password)
        {
            lock (_state)
            {
                if (_password != null || !IsValidPassword(password))
                    return false;

                _password = password;
                return true;
            }
        }

        public bool ChangePassword(string oldPassword, string newPassword)
        {
            lock (_state)
            {
                if (_password == null || !IsValidPassword(newPassword) || !CheckPassword(oldPassword))
                    return false;

                _password = newPassword;
                return true;
            }
        }

        public bool RemovePassword(string currentPassword)
        {
            lock (_state)
            {
                if (_password == null || !CheckPassword(currentPassword))
                    return false;

                _password = null;
                _hint = string.Empty;
                return true;
            }
        }

        public string GetPasswordHint()
        {
            lock (_state) return _hint;
        }

        public void SetPasswordHint(string hint)
        {
            lock (_state) _hint = hint ?? string.Empty;
        }

        /// <summary>
        /// The password this computer keeps to unlock the drive by itself, for the current user
        /// (false) or for all users (true).
        /// </summary>
        public void StoreEncryptedPassword(string password, bool allUsers)
        {
            lock (_state) _storedPasswords[allUsers] = password;
        }

        public bool HasStoredPassword(bool allUsers)
        {
            lock (_state) return _storedPasswords.ContainsKey(allUsers);
        }

        public string GetStoredPassword(bool allUsers)
        {
            string password;
            lock (_state) return _storedPasswords.TryGetValue(allUsers, out password) ? password : null;
        }

        public void RemoveEncryptedPassword(bool allUsers)
        {
            lock (_state) _storedPasswords.Remove(allUsers);
        }

        /// <summary>
        /// Compares with the drive's password; each wrong one counts, and once the attempts are
        /// used up no password is taken until the drive is erased.
        /// </summary>
        private bool CheckPassword(string password)
        {
            if (_failedUnlocks >= MaximumUnlockAttempts)
                return false;

            if (string.Equals(password, _password, StringComparison.Ordinal))
            {
                _failedUnlocks = 0;
                return true;
            }

            ++_failedUnlocks;
            return false;
        }

        #endregion Security

        #region Label, sleep timer, virtual CD

        public bool IsLabelSupported
        {
            get { return !IsNAS; }
        }

        public bool IsInvertedLabel { get; private set; }

        public string GetLabel()
        {
            return _label;
        }

        public void SetLabel(string label, bool inverted)
        {
            _label = label ?? string.Empty;
            IsInvertedLabel = inverted;
        }

        /// <summary>
        /// The standby time in tenths of a second (600 a minute); uint.MaxValue is never.
        /// </summary>
        public uint GetStandByTimer()
        {
            return _standByTimer;
        }

        public bool SetStandByTimer(uint time)
        {
            _standByTimer = time;
            return true;
        }

        public bool DisableCDROM { get; set; }

        #endregion Label, sleep timer, virtual CD

        #region Diagnostics

        public bool DiagnosticsInProcess
        {
            get { lock (_state) return _testRunning; }
        }

        public SelfTestCodes Op
        {
            get { lock (_state) return _op; }
        }

        public TimeSpan ElapsedTestTime { get; set; }

        /// <summary>
        /// Passes when the drive's folder can be listed.
        /// </summary>
        public bool QuickSMARTStatus
        {
            get
            {
                try
                {
                    Directory.GetFileSystemEntries(_folder);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads the start of every file of the drive.
        /// </summary>
        public bool PerformQuickDriveTest()
        {
            return StartTest(SelfTestCodes.shorttest_captive, DiagnosticOperations.ShortTestCaptive, QuickTestBytesPerFile);
        }

        /// <summary>
        /// Reads every byte of every file of the drive.
        /// </summary>
        public bool PerformCompleteDriveTest()
        {
            return StartTest(SelfTestCodes.extended_test, DiagnosticOperations.ExtendedTest, long.MaxValue);
        }

        public void CancelDiagnostic()
        {
            _cancelTest = true;
        }

        /// <summary>
        /// Runs the test on a thread of its own. Progress goes to DiagnosticOperationStatusEvent
        /// on the dispatcher of the thread that started it: "n% complete", then "Pass!" or
        /// "cancelled" at 100%, or an error with HasErrors.
        /// </summary>
        private bool StartTest(SelfTestCodes code, DiagnosticOperations operation, long bytesPerFile)
        {
            lock (_state)
            {
                if (_testRunning || _locked || !Directory.Exists(_folder))
                    return false;

                _op = code;
                _testRunning = true;
                _cancelTest = false;
            }

            Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            Thread thread = new Thread(() => RunTest(operation, bytesPerFile, dispatcher));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void RunTest(DiagnosticOperations operation, long bytesPerFile, Dispatcher dispatcher)
        {
            DiagnosticStatusEventArgs result;

            try
            {
                string[] files = Directory.GetFiles(_folder, "*", SearchOption.AllDirectories);
                byte[] buffer = new byte[64 * 1024];
                int reported = 0;

                for (int i = 0; i < files.Length && !_cancelTest; i++)
                {
                    using (FileStream stream = new FileStream(files[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        long left = bytesPerFile;
                        int read;
                        while (left > 0 && !_cancelTest &&
                               (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                        {
                            left -= read;
                        }
                    }

                    int percent = (i + 1) * 100 / files.Length;
                    if (percent > reported && percent < 100)
                    {
                        reported = percent;
                        RaiseDiagnosticStatus(new DiagnosticStatusEventArgs(DeviceUniqueId, operation,
                                                  string.Format("{0}% complete", percent), percent), dispatcher);
                    }
                }

                result = new DiagnosticStatusEventArgs(DeviceUniqueId, operation, _cancelTest ? "cancelled" : "Pass!", 100);
            }
            catch (Exception error)
            {
                result = new DiagnosticStatusEventArgs(DeviceUniqueId, operation, string.Format("Failed with: {0}", error.Message));
                result.HasErrors = true;
            }

            lock (_state)
            {
                _testRunning = false;
            }
            RaiseDiagnosticStatus(result, dispatcher);
        }

        private void RaiseDiagnosticStatus(DiagnosticStatusEventArgs args, Dispatcher dispatcher)
        {
            EventHandler<DiagnosticStatusEventArgs> handler = DiagnosticOperationStatusEvent;
            if (handler == null)
                return;

            if (dispatcher != null)
                dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => handler(this, args)));
            else
                handler(this, args);
        }

        #endregion Diagnostics

        #region Erase, eject

        /// <summary>
        /// Erases the drive on another thread: deletes everything in its folder and removes its
        /// password. onDone gets the result on the dispatcher, false when it fails or takes
        /// longer than timeout milliseconds.
        /// </summary>
        public void DriveErase(Dispatcher dispatcher, int timeout, Action<bool> onDone)
        {
            Task.Factory.StartNew(() =>
            {
                Task<bool> erase = Task.Factory.StartNew<bool>(Erase);
                bool success = erase.Wait(timeout) && erase.Result;
                Action done = () =>
                {
                    RefreshPartitions();
                    NotifyCapacity();
                    onDone(success);
                };

                if (dispatcher != null)
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, done);
                else
                    done();
            });
        }

        private bool Erase()
        {
            try
            {
                DirectoryInfo folder = new DirectoryInfo(_folder);
                foreach (DirectoryInfo directory in folder.GetDirectories())
                    directory.Delete(true);
                foreach (FileInfo file in folder.GetFiles())
                    file.Delete();

                lock (_state)
                {
                    _password = null;
                    _hint = string.Empty;
                    _locked = false;
                    _failedUnlocks = 0;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the drive for removal: it leaves ValraVexCollection.Available at its next
        /// refresh and comes back when its folder goes and comes again. 0 = done.
        /// </summary>
        public int Eject()
        {
            IsEjected = true;
            return 0;
        }

        internal bool IsEjected { get; set; }

        /// <summary>
        /// The folder that stands for this drive.
        /// </summary>
        internal string Folder
        {
            get { return _folder; }
        }

        #endregion Erase, eject

        #region Network drive

        public bool IsNAS
        {
            get { return string.Equals(_model, NetworkModel, StringComparison.OrdinalIgnoreCase); }
        }

        public bool SupportsDriveSettings
        {
            get { return !IsNAS; }
        }

        public bool SupportsLearningCenter
        {
            get { return false; }
        }

        public bool SupportsShutdown
        {
            get { return false; }
        }

        public string Share { get; set; }

        public string FriendlyName
        {
            get { return IsNAS ? ToString() : string.Empty; }
        }

        public string Description
        {
            get { return ToString(); }
        }

        public string IPAddress
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The dashboard of a network drive: here its folder.
        /// </summary>
        public string SetupURL
        {
            get { return IsNAS ? new Uri(_folder).AbsoluteUri : string.Empty; }
        }

        public string LearningCenter
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The alerts of a network drive as RSS text: the file alerts.rss of its folder, if there.
        /// </summary>
        public string Alerts
        {
            get
            {
                string file = Path.Combine(_folder, AlertsFile);
                return IsNAS && System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file) : string.Empty;
            }
        }

        #endregion Network drive

        #region Internal

        /// <summary>
        /// The drive's folder went away: the drive is unplugged.
        /// </summary>
        internal void Depart()
        {
            lock (_state)
            {
                IsGone = true;
                IsEjected = false;
                RefreshPartitions();
            }
        }

        /// <summary>
        /// The drive's folder came back: the drive is plugged in again, locked if it has a
        /// password.
        /// </summary>
        internal void Arrive()
        {
            lock (_state)
            {
                IsGone = false;
                _locked = _password != null;
                RefreshPartitions();
            }
        }

        internal bool IsGone { get; private set; }

        /// <summary>
        /// The drive's one volume is its folder, shown while the folder is there and the drive
        /// is unlocked. Called on the thread that shows the partitions.
        /// </summary>
        internal void RefreshPartitions()
        {
            lock (_state)
            {
                bool visible = !_locked && Directory.Exists(_folder);

                if (visible && _partitions.Count == 0)
                {
                    PartitionInfo partition = new PartitionInfo();
                    partition.Name = _folder;
                    partition.Volume = _folder;
                    partition.Label = VolumeLabel();
                    partition.NetShareName = string.Empty;
                    _partitions.Add(partition);
                }
                else if (!visible)
                {
                    _partitions.Clear();
                }
            }
        }

        /// <summary>
        /// The fixed volumes of this computer, labelled "Label (C:)".
        /// </summary>
        internal static List<PartitionInfo> FixedVolumes()
        {
            List<PartitionInfo> volumes = new List<PartitionInfo>();

            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                try
                {
                    if (info.DriveType != System.IO.DriveType.Fixed || !info.IsReady)
                        continue;

                    PartitionInfo partition = new PartitionInfo();
                    partition.Name = info.Name;
                    partition.Volume = VolumeInfo.RootFromPath(info.Name);
                    partition.Label = string.Format("{0} ({1})",
                                                    VolumeInfo.VolumeLabel(partition.Volume),
                                                    info.Name.TrimEnd(Path.DirectorySeparatorChar).Length > 0 ? info.Name.TrimEnd(Path.DirectorySeparatorChar) : info.Name);
                    partition.NetShareName = string.Empty;
                    volumes.Add(partition);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return volumes;
        }

        private string MountPoint
        {
            get { return string.IsNullOrEmpty(_mountPoint) ? _folder : _mountPoint; }
        }

        private string VolumeLabel()
        {
            return DriveLetter == '?' ? ToString() : string.Format("{0} ({1}:)", ToString(), DriveLetter);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion Internal
    }
}
