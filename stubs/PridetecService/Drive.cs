// Stand-in for the drive service behind the pipe COM.WDC.PRIDETECServicePipe: one drive, a folder of this machine,
// and what it keeps while the service runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using QuateLix;
using QuateLix.Pridetec;

namespace PridetecService
{
    /// <summary>
    /// A drive that a folder stands for: a model (product id 1140 unless given) with security, a
    /// display and a virtual CD. It keeps its password (as the hash the program sends), lock state
    /// and wrong tries, its handy
    /// store blocks, display label and invert flag, standby time, configuration page and self-test
    /// state. A drive with a password is locked when its folder comes back; turning it off and on
    /// (the folder going and coming) or erasing it gives back the tries. Its volume is its folder:
    /// the folder's letter when it is a drive root such as "E:\", none while the drive is locked.
    /// </summary>
    public class Drive
    {
        public const string DefaultProductId = "1140";
        public const string FirmwareVersion = "1032";
        /// <summary>
        /// The password length the drive reports (bytes of the hash it takes).
        /// </summary>
        public const ushort PasswordLength = 32;

        private const int MaximumUnlockAttempts = 5;
        private const int QuickTestBytesPerFile = 64 * 1024;
        private const int TestRunning = 0x0F;
        private const int TestAborted = 0x01;
        private const int TestReadFailure = 0x07;

        private readonly string _folder;
        private readonly object _test = new object();
        private byte[] _password;
        private bool _locked;
        private int _failedUnlocks;
        private SelfTestCodes _testCode;
        private int _testStatus;
        private int _tenthsLeft;
        // Each test started or aborted counts one; a test goes on while its number is the last.
        private volatile int _run;

        public Drive(string folder, string productId)
        {
            _folder = folder;
            ProductId = productId;
            DeviceUniqueId = UniqueId(folder);
            SerialNumber = "WX" + DeviceUniqueId.Substring(0, 10);
            HandyStore = new Dictionary<int, byte[]>();
            StandbyTime = ChangeStandbyTimerCmd.DisableStandbyTimer;
            IsAttached = Directory.Exists(folder);
        }

        /// <summary>
        /// The unique id of the drive a folder stands for: 32 hex digits of its path's hash.
        /// </summary>
        public static string UniqueId(string folder)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(folder).ToUpperInvariant()));
                return BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
        }

        public string DeviceUniqueId { get; private set; }
        public string SerialNumber { get; private set; }
        public string ProductId { get; private set; }
        public bool IsAttached { get; private set; }
        public Dictionary<int, byte[]> HandyStore { get; private set; }
        /// <summary>
        /// The last label written to the display (the command as it came), null when blank.
        /// </summary>
        public byte[] DisplayLabel { get; set; }
        public bool InvertLabel { get; set; }
        public uint StandbyTime { get; set; }
        /// <summary>
        /// The last configuration page 0 written (the command as it came), null for the default.
        /// </summary>
        public byte[] ConfigurationPage { get; set; }

        public string VolumeLetters
        {
            get
            {
                string root = Path.GetPathRoot(_folder);
                bool isRoot = root.Length == 3 && root[1] == ':' && _folder.TrimEnd('\\', '/').Length == 2;
                if (_locked || !isRoot || PridetecServer.ValidDriveLetters.IndexOf(char.ToUpperInvariant(root[0])) < 0)
                {
                    return string.Empty;
                }
                return char.ToUpperInvariant(root[0]).ToString();
            }
        }

        public SecurityState SecurityStatus
        {
            get
            {
                if (_password == null)
                    return SecurityState.OFF;
                return _locked ? SecurityState.ON_Locked : SecurityState.ON_Unlocked;
            }
        }

        /// <summary>
        /// Notes the folder coming (locked if the drive has a password, the tries given back) or
        /// going (a test under way stops).
        /// </summary>
        public void Refresh()
        {
            bool attached = Directory.Exists(_folder);
            if (attached && !IsAttached)
            {
                _locked = _password != null;
                _failedUnlocks = 0;
            }
            else if (!attached && IsAttached)
            {
                SelfTest(SelfTestCodes.Abort);
            }
            IsAttached = attached;
        }

        /// <summary>
        /// Sets a password on a drive without one; changes or removes it, or unlocks the drive,
        /// with the right one. Each wrong password uses up a try; with none left no password is
        /// taken.
        /// </summary>
        public PRIDETEC_Error_Definitions Password(DeviceCommands command, byte[] oldPassword, byte[] newPassword)
        {
            if (command == DeviceCommands.EncryptionSetPassword)
            {
                if (_password != null)
                    return PRIDETEC_Error_Definitions.VELRARA_INVALID_PASSWORD;
                _password = newPassword;
                return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
            }

            if (_password == null)
                return PRIDETEC_Error_Definitions.VELRARA_INVALID_PASSWORD;
            if (_failedUnlocks >= MaximumUnlockAttempts)
                return PRIDETEC_Error_Definitions.VELRARA_UNLOCK_EXCEEDED;
            if (!_password.SequenceEqual(oldPassword))
            {
                return ++_failedUnlocks >= MaximumUnlockAttempts ?
                    PRIDETEC_Error_Definitions.VELRARA_UNLOCK_EXCEEDED : PRIDETEC_Error_Definitions.VELRARA_INVALID_PASSWORD;
            }

            _failedUnlocks = 0;
            switch (command)
            {
                case DeviceCommands.EncryptionChangePassword:
                    _password = newPassword;
                    break;
                case DeviceCommands.EncryptionRemovePassword:
                    _password = null;
                    _locked = false;
                    break;
                case DeviceCommands.EncryptionUnlock:
                    _locked = false;
                    break;
                default:
                    return PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND;
            }
            return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
        }

        /// <summary>
        /// A new key: the data is gone (the folder emptied) and so is the password.
        /// </summary>
        public PRIDETEC_Error_Definitions Reset()
        {
            DirectoryInfo folder = new DirectoryInfo(_folder);
            foreach (DirectoryInfo directory in folder.GetDirectories())
                directory.Delete(true);
            foreach (FileInfo file in folder.GetFiles())
                file.Delete();
            _password = null;
            _locked = false;
            _failedUnlocks = 0;
            return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
        }

        #region Self-test

        /// <summary>
        /// Default: passes when the drive's folder can be listed. Short and Extended start a test
        /// that reads the drive's files (the first 64 KB of each, or all of them) on a thread of
        /// its own. Abort stops the test under way.
        /// </summary>
        public PRIDETEC_Error_Definitions SelfTest(SelfTestCodes code)
        {
            lock (_test)
            {
                switch (code)
                {
                    case SelfTestCodes.Default:
                        if (_locked)
                            return PRIDETEC_Error_Definitions.VELRARA_DEVICE_LOCKED;
                        try
                        {
                            Directory.GetFileSystemEntries(_folder);
                            return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
                        }
                        catch (Exception)
                        {
                            return PRIDETEC_Error_Definitions.VELRARA_SELFTEST_FAILED;
                        }
                    case SelfTestCodes.Short:
                    case SelfTestCodes.Extended:
                        if (_locked)
                            return PRIDETEC_Error_Definitions.VELRARA_DEVICE_LOCKED;
                        if (_testStatus == TestRunning)
                            return PRIDETEC_Error_Definitions.VELRARA_SELFTEST_FAILED;
                        _testCode = code;
                        _testStatus = TestRunning;
                        _tenthsLeft = 10;
                        int run = ++_run;
                        long bytesPerFile = code == SelfTestCodes.Short ? QuickTestBytesPerFile : long.MaxValue;
                        Thread thread = new Thread(() => RunTest(run, bytesPerFile));
                        thread.IsBackground = true;
                        thread.Start();
                        return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
                    case SelfTestCodes.Abort:
                        if (_testStatus == TestRunning)
                        {
                            ++_run;
                            _testStatus = TestAborted;
                        }
                        return PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
                    default:
                        return PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND;
                }
            }
        }

        /// <summary>
        /// The self-test log's byte 8: the kind of the last test (top 3 bits: 1 short, 2
        /// extended) and its status (low 4 bits: 0 passed, 1 aborted, 7 read failure, 15 running).
        /// </summary>
        public byte SelfTestLogByte
        {
            get { lock (_test) return (byte)(((int)_testCode << 5) | _testStatus); }
        }

        /// <summary>
        /// The SMART self-test execution status: the status (high nibble) and the tenths of the
        /// test still to go (low nibble).
        /// </summary>
        public byte SelfTestExecutionStatus
        {
            get { lock (_test) return (byte)((_testStatus << 4) | _tenthsLeft); }
        }

        private void RunTest(int run, long bytesPerFile)
        {
            int status = 0;
            try
            {
                string[] files = Directory.GetFiles(_folder, "*", SearchOption.AllDirectories);
                byte[] buffer = new byte[64 * 1024];
                for (int i = 0; i < files.Length && run == _run; i++)
                {
                    using (FileStream stream = new FileStream(files[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        long left = bytesPerFile;
                        int read;
                        while (left > 0 && run == _run && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                        {
                            left -= read;
                        }
                    }
                    lock (_test)
                    {
                        if (run == _run)
                            _tenthsLeft = ((files.Length - i - 1) * 10 + files.Length - 1) / files.Length;
                    }
                }
            }
            catch (Exception)
            {
                status = TestReadFailure;
            }

            lock (_test)
            {
                if (run == _run)
                {
                    _testStatus = status;
                    _tenthsLeft = status == 0 ? 0 : Math.Max(1, _tenthsLeft);
                }
            }
        }

        #endregion Self-test
    }
}
