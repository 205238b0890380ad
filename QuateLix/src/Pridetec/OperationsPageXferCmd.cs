using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Reads or writes a drive's operations page, which holds whether its display shows the label
    /// inverted. Its layout is that of DeviceConfigurationPageXferCmd: header, SCSI response, the
    /// unique id, the read flag, the page code and the 8-byte page (the invert flag is bit 0x01 of
    /// byte 4).
    /// </summary>
    public class OperationsPageXferCmd
    {
        public const int OperationsPageXferSize = 119;
        protected const int OperationsPageSize = 8;
        protected const int DeviceUniqueIdSize = 32;

        protected CommandHeader _header;
        protected ScsiResponse _scsiResponse;
        protected string _deviceUniqueID;
        protected bool _isRead;
        protected int _pageCode;
        protected byte[] _operationsPage;

        public OperationsPageXferCmd(string deviceUniqueId, bool isRead, bool invertLabel)
        {
            _header = new CommandHeader(DeviceCommands.OperationsPageXfer, OperationsPageXferSize, OperationsPageXferSize);
            _scsiResponse = new ScsiResponse();
            _deviceUniqueID = deviceUniqueId;
            _isRead = isRead;
            _operationsPage = new byte[OperationsPageSize];
            InvertLabel = invertLabel;
        }

        public OperationsPageXferCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }

        public OperationsPageXferCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);
            ConverterReader.Read(ms, ref _deviceUniqueID, DeviceUniqueIdSize);
            ConverterReader.Read(ms, ref _isRead);
            ConverterReader.Read(ms, ref _pageCode);
            _operationsPage = new byte[OperationsPageSize];
            ms.Read(_operationsPage, 0, OperationsPageSize);
        }

        public uint Status
        {
            get { return _header.Status; }
        }

        public uint Response
        {
            get { return _header.Response; }
        }

        public string DeviceUniqueID
        {
            get { return _deviceUniqueID; }
        }

        public bool IsRead
        {
            get { return _isRead; }
        }

        public bool InvertLabel
        {
            get { return (_operationsPage[4] & 0x01) != 0; }
            set
            {
                if (value)
                    _operationsPage[4] |= 0x01;
                else
                    _operationsPage[4] &= 0xFE;
            }
        }

        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            byte[] temp = _header.ToBytes();
            ms.Write(temp, 0, temp.Length);
            temp = _scsiResponse.ToBytes();
            ms.Write(temp, 0, temp.Length);
            ConverterWriter.Write(ms, _deviceUniqueID, DeviceUniqueIdSize);
            ConverterWriter.Write(ms, _isRead);
            ConverterWriter.Write(ms, _pageCode);
            ms.Write(_operationsPage, 0, OperationsPageSize);
            return ms.ToArray();
        }
    }
}
