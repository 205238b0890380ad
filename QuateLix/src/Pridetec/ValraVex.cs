using System;
using System.IO;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// One volume of a supported drive, as the drive service lists it (PridetecServer makes
    /// them). What it asks of the drive goes through PridetecServer with the drive's
    /// DeviceUniqueId.
    /// </summary>
    public class ValraVex
    {
        private const int MaximumPasswordLength = 25;

        private readonly char _driveLetter;
        private readonly ValraVexTypes _driveType;
        private readonly string _serialNumber;
        private readonly string _deviceUniqueId;
        private readonly string _firmwareVersion;
        private readonly long _totalSize;
        private readonly int _diagnosticId;
        private uint _passwordStatus;

        public ValraVex(char driveLetter, ValraVexTypes driveType, string serialNumber, string deviceUniqueId,
            string firmwareVersion, long totalSize, int diagnosticId)
        {
            _driveLetter = driveLetter;
            _driveType = driveType;
            _serialNumber = serialNumber;
            _deviceUniqueId = deviceUniqueId;
            _firmwareVersion = firmwareVersion;
            _totalSize = totalSize;
            _diagnosticId = diagnosticId;
        }

        /// <summary>
        /// The model of a product id; Unknown for a drive the program does not support.
        /// </summary>
        public static ValraVexTypes RetrieveDriveType(int productId)
        {
            switch (productId)
            {
                case 0x1130: return ValraVexTypes.MyBookEssential;
                case 0x1140: return ValraVexTypes.MyBookElite;
                case 0x1150: return ValraVexTypes.MyBookStudio;
                case 0x0730: return ValraVexTypes.MyPassportEssential;
                case 0x0740: return ValraVexTypes.MyPassportElite;
                case 0x0750: return ValraVexTypes.MyPassportStudio;
                default: return ValraVexTypes.Unknown;
            }
        }

        #region Identity

        /// <summary>
        /// The volume's letter; '?' for a drive with no volume at hand (a locked one).
        /// </summary>
        public char DriveLetter
        {
            get { return _driveLetter; }
        }

        public ValraVexTypes DriveType
        {
            get { return _driveType; }
        }

        public string DriveName
        {
            get { return _driveType.ToString(); }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public string DeviceUniqueId
        {
            get { return _deviceUniqueId; }
        }

        public string DeviceUniqueIdTrimmed
        {
            get { return _deviceUniqueId.Trim(); }
        }

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
        }

        /// <summary>
        /// Four upper-case hex digits, e.g. "1140".
        /// </summary>
        public string ProductId { get; set; }

        public long TotalSize
        {
            get { return _totalSize; }
        }

        public string VolumeLabel { get; set; }

        /// <summary>
        /// The drive's number for its SMART data (its place in the service's list, from 1).
        /// </summary>
        public int DiagnosticId
        {
            get { return _diagnosticId; }
        }

        /// <summary>
        /// The time a drive test still takes, as the diagnostics panel counts it down.
        /// </summary>
        public TimeSpan ElapsedTestTime { get; set; }

        public override string ToString()
        {
            return DriveName;
        }

        /// <summary>
        /// The volume as "E:".
        /// </summary>
        public string ToShortString()
        {
            return string.Format("{0}{1}", _driveLetter, Path.VolumeSeparatorChar);
        }

        #endregion Identity

        #region Security

        public bool IsSecuritySet
        {
            get
            {
                SecurityState state = SecurityStatus;
                return state == SecurityState.ON_Unlocked || state == SecurityState.ON_Locked;
            }
        }

        public bool IsDriveLocked
        {
            get { return SecurityStatus == SecurityState.ON_Locked; }
        }

        /// <summary>
        /// Whether the last password this drive was given was refused because the wrong ones
        /// used up its tries.
        /// </summary>
        public bool IsUnlocksExceeded
        {
            get { return _passwordStatus == (uint)PRIDETEC_Error_Definitions.VELRARA_UNLOCK_EXCEEDED; }
        }

        public bool IsValidPassword(string password)
        {
            return !string.IsNullOrEmpty(password) && password.Length <= MaximumPasswordLength;
        }

        /// <summary>
        /// Sets a password on a drive that has none (oldPassword null), else changes it. 0 = done.
        /// </summary>
        public uint SetPassword(string oldPassword, string newPassword)
        {
            if (oldPassword != null)
            {
                return ChangePassword(oldPassword, newPassword);
            }
            _passwordStatus = PridetecServer.SetPassword(_deviceUniqueId, newPassword).Status;
            return _passwordStatus;
        }

        public uint ChangePassword(string oldPassword, string newPassword)
        {
            _passwordStatus = PridetecServer.ChangePassword(_deviceUniqueId, oldPassword, newPassword).Status;
            return _passwordStatus;
        }

        public uint Unlock(string password)
        {
            _passwordStatus = PridetecServer.UnlockEncryption(_deviceUniqueId, password).Status;
            return _passwordStatus;
        }

        public uint RemovePassword(string password)
        {
            _passwordStatus = PridetecServer.RemovePassword(_deviceUniqueId, password).Status;
            return _passwordStatus;
        }

        /// <summary>
        /// The hint kept on the drive, up to its end mark.
        /// </summary>
        public string GetPasswordHint()
        {
            return PridetecServer.HandyStoreGetPasswordHint(_deviceUniqueId).Split('\0')[0];
        }

        public void SetPasswordHint(string hint)
        {
            PridetecServer.HandyStoreSetPasswordHint(_deviceUniqueId, hint);
        }

        private SecurityState SecurityStatus
        {
            get { return PridetecServer.GetEncryptionStatus(_deviceUniqueId).EncryptionCapabilitiesStatus.SecurityStatus; }
        }

        #endregion Security

        #region Display, virtual CD, standby timer

        /// <summary>
        /// The models with a display that shows a label.
        /// </summary>
        public bool IsLabel1Supported
        {
            get { return _driveType == ValraVexTypes.MyBookElite || _driveType == ValraVexTypes.MyBookStudio; }
        }

        public bool GetInvertDisplay()
        {
            return PridetecServer.GetInvertLabelStatus(_deviceUniqueId).InvertLabel;
        }

        /// <summary>
        /// Configuration page 1: the settings the drive lets change.
        /// </summary>
        public DeviceConfigurationPageXferResp CheckDeviceConfiguration()
        {
            return PridetecServer.CheckDeviceConfiguration(_deviceUniqueId);
        }

        /// <summary>
        /// Configuration page 0: the settings in force.
        /// </summary>
        public DeviceConfigurationPageXferResp GetDeviceConfiguration()
        {
            return PridetecServer.GetDeviceConfiguration(_deviceUniqueId);
        }

        public DeviceConfigurationPageXferResp SetDeviceConfiguration(DeviceConfigurationPageXferCmd cmd)
        {
            return PridetecServer.SetDeviceConfiguration(cmd);
        }

        /// <summary>
        /// The standby time in tenths of a second (600 a minute); 0xFFFFFFFF is never.
        /// </summary>
        public ChangeStandbyTimerResp GetStandbyTimer()
        {
            return PridetecServer.GetStandByTime(_deviceUniqueId);
        }

        public uint SetStandbyTimer(uint time)
        {
            return PridetecServer.SetStandByTime(_deviceUniqueId, time).Status;
        }

        #endregion Display, virtual CD, standby timer
    }
}
