/*
 * Builds and parses the encryption-status request: a CommandHeader, a ScsiResponse, a 32-byte
 * device ID and an EncryptionCapabilitiesStatus block. The serial-number constructor prepares a
 * 154-byte request with an empty status block. The byte-array and stream constructors parse a
 * device buffer in the same order that ToBytes writes it. EncryptionGetStatusResp derives from
 * this class to expose the password length from the parsed status block. ToString produces a
 * multi-line dump of the header, the SCSI response and the status.
 */
using System;
using System.IO;
using System.Text;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    public class EncryptionGetStatusCmd
    {

        #region Class Constants & Enums

        public const int DeviceUniqueIDSize = 32;
        /// <summary>
        /// Total message size. It is handed to the CommandHeader twice in the constructor and then
        /// assigned again through Size and ReplySize.
        /// </summary>
        public const int EncryptionGetStatusStructSize = 154;

        #endregion

        #region Data Members

        protected CommandHeader _header = null;
        protected ScsiResponse _scsiResponse = null;
        protected string _deviceUniqueID = null;
        protected EncryptionCapabilitiesStatus _encryptionCapabilitiesStatus = null;

        #endregion

        #region Constructors

        /// <summary>
        /// EncryptionGetStatusCmd constructor.
        /// </summary>
        public EncryptionGetStatusCmd(string serialNumber)
        {
            _header = new CommandHeader(DeviceCommands.EncryptionGetStatus,
                        EncryptionGetStatusStructSize, EncryptionGetStatusStructSize);
            _header.Size = EncryptionGetStatusStructSize;
            _header.ReplySize = EncryptionGetStatusStructSize;
            // The serial number is stored as the device ID, and ToBytes writes it into the 32-byte
            // ID field.
            _deviceUniqueID = serialNumber;
            _scsiResponse = new ScsiResponse();
            _encryptionCapabilitiesStatus = new EncryptionCapabilitiesStatus();
        }
        public EncryptionGetStatusCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }
        /// <summary>
        /// Parses in a fixed order: header, SCSI response, 32-byte ID, and finally the status
        /// block, which reads its own fields from the same stream.
        /// </summary>
        public EncryptionGetStatusCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);

            ConverterReader.Read(ms, ref _deviceUniqueID, DeviceUniqueIDSize);
            _encryptionCapabilitiesStatus = new EncryptionCapabilitiesStatus(ms);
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
        public EncryptionCapabilitiesStatus EncryptionCapabilitiesStatus
        {
    	    get { return _encryptionCapabilitiesStatus; }
		    set { _encryptionCapabilitiesStatus = value; }
		}
        #endregion

        #region Public Methods
		/// <summary>
		/// Generate as stream of bytes from the current
		/// contents of this class.
		/// </summary>
		/// <returns>
		/// Byte array.
		/// </returns>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();

            byte[] data = _header.ToBytes();
            ms.Write(data, 0, data.Length);

            data = _scsiResponse.ToBytes();
            ms.Write(data, 0, data.Length);

            ConverterWriter.Write(ms, _deviceUniqueID, DeviceUniqueIDSize);
		    // The status block serializes itself and is appended last, mirroring the last step of
		    // the stream constructor.
		    data = _encryptionCapabilitiesStatus.ToBytes();
		    ms.Write(data, 0, data.Length);

            return ms.ToArray();
        }

		/// <summary>
		/// Puts the header, SCSI response and status block each on its own line. The device ID is
		/// not included.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("{0}{1}{2}{3}{4}",
				_header.ToString(), Environment.NewLine,
				_scsiResponse.ToString(), Environment.NewLine,
				_encryptionCapabilitiesStatus.ToString());

			return sb.ToString();
		}
        #endregion
    }
}
