using System.Collections.Generic;
using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Asks the drive service for the supported drives attached. The request and the reply share
    /// one layout: header, SCSI response, the number of drives, then a DriveInfoAbbreviated block
    /// for each (the request has none).
    /// </summary>
    public class GetDeviceAbbreviatedCmd
    {
        public const int GetDeviceAbbreviatedStructSize = CommandHeader.CommandHeaderSize + 14 + 4;
        /// <summary>
        /// The most a reply may take.
        /// </summary>
        public const int GetDeviceAbbreviatedReplySize = 21000;

        protected CommandHeader _header;
        protected ScsiResponse _scsiResponse;
        protected int _totalDriveCount;
        protected List<DriveInfoAbbreviated> _drives = new List<DriveInfoAbbreviated>();

        public GetDeviceAbbreviatedCmd()
        {
            _header = new CommandHeader(DeviceCommands.GetDeviceAbbreviated, GetDeviceAbbreviatedStructSize, GetDeviceAbbreviatedReplySize);
            _scsiResponse = new ScsiResponse();
        }

        public GetDeviceAbbreviatedCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }

        public GetDeviceAbbreviatedCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);
            ConverterReader.Read(ms, ref _totalDriveCount);
            for (int i = 0; i < _totalDriveCount; i++)
            {
                _drives.Add(new DriveInfoAbbreviated(ms));
            }
        }

        public uint Status
        {
            get { return _header.Status; }
        }

        public uint Response
        {
            get { return _header.Response; }
        }

        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            byte[] temp = _header.ToBytes();
            ms.Write(temp, 0, temp.Length);
            temp = _scsiResponse.ToBytes();
            ms.Write(temp, 0, temp.Length);
            ConverterWriter.Write(ms, _totalDriveCount);
            return ms.ToArray();
        }
    }

    /// <summary>
    /// The drive service's list of drives.
    /// </summary>
    public class GetDeviceAbbreviatedResp : GetDeviceAbbreviatedCmd
    {
        public GetDeviceAbbreviatedResp(byte[] data)
            : base(data)
        {
        }

        public GetDeviceAbbreviatedResp(MemoryStream ms)
            : base(ms)
        {
        }

        public int TotalDriveCount
        {
            get { return _totalDriveCount; }
        }

        public DriveInfoAbbreviated this[int index]
        {
            get { return _drives[index]; }
        }
    }
}
