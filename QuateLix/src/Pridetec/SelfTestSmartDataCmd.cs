/*
 * Holds a self-test SMART data command as a fixed binary record and converts it to and from bytes.
 * A stream or byte array is parsed field by field in the same order that ToBytes writes them, so
 * any change to one side must be mirrored in the other.
 */
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
	public class SelfTestSmartDataCmd
	{
		/// <summary>
		/// Passed to the header as both of its size arguments.
		/// </summary>
		public const int SelfTestSmartDataStructSize = 619;
		protected const int DeviceUniqueIdSize = 32;
		protected const int SmartDataSize = 512; 

		// Structure members
		protected CommandHeader _header;
		protected ScsiResponse _scsiResponse;
		protected string _deviceUniqueID;
		protected byte _diagnosticDriveID;
		protected byte[] _smartData;	// 512 bytes of SMART data 


		public SelfTestSmartDataCmd(string deviceUniqueId, int diagnosticId)
		{
			_header = new CommandHeader(DeviceCommands.SelfTestSmartData, SelfTestSmartDataStructSize, SelfTestSmartDataStructSize);
			_scsiResponse = new ScsiResponse();
			_deviceUniqueID = deviceUniqueId;
			// Only the low eight bits are kept, so an id of 300 becomes 44.
			_diagnosticDriveID = (byte)diagnosticId;
			_smartData = new byte[SmartDataSize];
		}

		public SelfTestSmartDataCmd(byte[] data)
			: this(new System.IO.MemoryStream(data))
		{
		}


		public SelfTestSmartDataCmd(System.IO.MemoryStream ms)
		{
			_header = new CommandHeader(ms);
			_scsiResponse = new ScsiResponse(ms);
			ConverterReader.Read(ms, ref _deviceUniqueID, DeviceUniqueIdSize);
			_diagnosticDriveID = (byte)ms.ReadByte();
			_smartData = new byte[SmartDataSize];
			// If fewer than 512 bytes remain, the rest of the new buffer stays zero.
			ms.Read(_smartData, 0, SmartDataSize);
		}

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
			get { return _scsiResponse;  }
			set { _scsiResponse = value;  }
		}

		public string DeviceUniqueID
		{
			get {return _deviceUniqueID; }
			set { _deviceUniqueID = value; }
		}

		public byte[] ToBytes()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			byte[] writebytes = _header.ToBytes();
			ms.Write(writebytes, 0, writebytes.Length);
			writebytes = _scsiResponse.ToBytes();
			ms.Write(writebytes, 0, writebytes.Length);
			// Written into a fixed 32-byte field so the drive id and SMART data land at the
			// offsets the stream constructor reads them from.
			ConverterWriter.Write(ms, _deviceUniqueID, DeviceUniqueIdSize);
			ms.WriteByte(_diagnosticDriveID);
			ms.Write(_smartData, 0, SmartDataSize);
			return ms.ToArray();
		}
	}
}
