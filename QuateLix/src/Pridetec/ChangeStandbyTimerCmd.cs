/*
 * Builds and parses the fixed-layout message for the standby-timer transfer command. The message
 * is a CommandHeader, a ScsiResponse, a 32-byte device ID, the read flag and the timer value. The
 * ID-and-time constructor prepares an outgoing command, while the byte-array and stream
 * constructors parse an existing buffer. ToBytes writes the fields in the same order the stream
 * constructor reads them, so a buffer round-trips. ChangeStandbyTimerResp reuses all of this
 * unchanged.
 */
using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Command to read or change the standby timer
    /// </summary>
    public class ChangeStandbyTimerCmd
    {

        #region Class Constants & Enums

		public const uint DisableStandbyTimer = 0xffffffff;
        /// <summary>
        /// Sums to 111 bytes and is passed to the CommandHeader constructor for both of its size
        /// arguments.
        /// </summary>
        public const int ChangeStandbyTimerStructSize = 4 + 4 + 4 + 62 + 32 + 1 + 4;

        #endregion

        #region Data Members

        protected CommandHeader _header = null;
        protected ScsiResponse _scsiResponse = null;
        protected string _deviceUniqueID = null;
        protected uint _standbyTime = 0;
        protected bool _isRead = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Outgoing form of the message: IsRead is false and the SCSI response starts as a new
        /// default ScsiResponse. Callers can change either through the properties before calling
        /// ToBytes.
        /// </summary>
        public ChangeStandbyTimerCmd(string deviceUniqueId, uint standbyTime)
        {
            _header = new CommandHeader(
			    DeviceCommands.StandByTimerXfer, 
			    ChangeStandbyTimerStructSize, 
			    ChangeStandbyTimerStructSize);
            _scsiResponse = new ScsiResponse();

            _deviceUniqueID = deviceUniqueId;
			_isRead = false;
            _standbyTime = standbyTime;
        }
        public ChangeStandbyTimerCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }
        /// <summary>
        /// Reads from the stream's current position, in the order ToBytes writes: header, SCSI
        /// response, 32-byte ID, read flag, then timer.
        /// </summary>
        public ChangeStandbyTimerCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);

            ConverterReader.Read(ms, ref _deviceUniqueID, 32);
			ConverterReader.Read(ms, ref _isRead);
			ConverterReader.Read(ms, ref _standbyTime);
        }
        #endregion

        #region Properties
        public uint Status
        {
            get { return _header.Status; }
        }
        public uint Response
        {
            get { return _header.Response; }
        }
        public ScsiResponse ScsiResponse
        {
            get { return _scsiResponse; }
            set { _scsiResponse = value; }
        }

        public string DeviceUniqueID
        {
            get { return _deviceUniqueID; }
            set { _deviceUniqueID = value; }
        }

        public bool IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }

        public uint StanbyTime
        {
            get { return _standbyTime; }
            set { _standbyTime = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The ID goes into a fixed 32-byte field, matching the 32 bytes the stream constructor
        /// reads back.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();

            byte[] data = _header.ToBytes();
            ms.Write(data, 0, data.Length);

            data = _scsiResponse.ToBytes();
            ms.Write(data, 0, data.Length);

            ConverterWriter.Write(ms, _deviceUniqueID, 32);
            ConverterWriter.Write(ms, _isRead);
			ConverterWriter.Write(ms, _standbyTime);

            return ms.ToArray();
        }
        #endregion
    }
}
