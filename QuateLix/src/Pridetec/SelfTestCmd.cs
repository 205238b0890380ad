/*
 * Builds or parses a self-test command message made of a CommandHeader, a ScsiResponse block, a
 * device unique ID of width 32 and one test-code byte. One constructor creates an outgoing command
 * for DeviceCommands.SelfTest, and the stream constructor parses a message in the same order that
 * ToBytes writes it. Status is read from the header.
 */
using System;


using System.IO;

using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    public class SelfTestCmd
    {
        /// <summary>
        /// Passed as both size arguments when the header is built for an outgoing command.
        /// </summary>
        public const int SelfTestCmdStructSize = 107;

        private CommandHeader _header;
        #region ScsiResponse
        private ScsiResponse _scsiResponse;
        #endregion

        #region SelfTestCmd
        private String _deviceUniqueID;
        private Byte _selfTestCode;
        #endregion

        public SelfTestCmd(string deviceUniqueId, SelfTestCodes testCode)
        {
            _header = new CommandHeader(DeviceCommands.SelfTest, SelfTestCmdStructSize, SelfTestCmdStructSize);
            _scsiResponse = new ScsiResponse();
            _deviceUniqueID = deviceUniqueId;
            // The enum is narrowed to one byte for the wire format, and the getter casts it back.
            _selfTestCode = (Byte)testCode;
        }

        public SelfTestCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }

        public SelfTestCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);

            ConverterReader.Read(ms, ref _deviceUniqueID, 32);
            // ReadByte returns -1 at the end of the stream, which this cast turns into 255.
            _selfTestCode = (Byte)ms.ReadByte();
        }

        #region Public Members
        public uint Status
        {
            get
            {
                return _header.Status;
            }
        }

        public String DeviceUniqueID
        {
            get
            {
                return _deviceUniqueID;
            }
            set
            {
                _deviceUniqueID = value;
            }
        }

        public SelfTestCodes SelfTestCode
        {
            get
            {
                return (SelfTestCodes)_selfTestCode;
            }
            set
            {
                _selfTestCode = (Byte)value;
            }
        }
        #endregion

        #region Specialized Implementation
        /// <summary>
        /// Writes header, response block, ID and code in the same order the stream constructor
        /// reads them, so a parsed message can be re-serialized.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            byte[] temp = _header.ToBytes();
            ms.Write(temp, 0, temp.Length);
            temp = _scsiResponse.ToBytes();
            ms.Write(temp, 0, temp.Length);

            ConverterWriter.Write(ms, _deviceUniqueID, 32);
            ms.WriteByte(_selfTestCode);
            return ms.ToArray();
        }
        #endregion
    }
}
