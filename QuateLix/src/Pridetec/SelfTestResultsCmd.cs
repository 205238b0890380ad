/*
 * Holds one self-test-results device message: a command header, a SCSI response, a device ID
 * string and a raw result buffer. It can be built from a device ID, with zeroed results, or parsed
 * from bytes in a fixed field order. ToBytes writes the fields back in that same order, so the
 * stream constructor and ToBytes must stay in step.
 */
using System;

using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    public class SelfTestResultsCmd
    {
        /// <summary>
        /// Passed as both size arguments of the CommandHeader that is built for a new command.
        /// </summary>
        public const int SelfTestResultsStructSize = 510;
        /// <summary>
        /// Length of the result buffer. It is used to allocate the buffer and to read it, and
        /// ToBytes writes the whole buffer.
        /// </summary>
        private const int TestResultBufferSize = 404;

        private CommandHeader _header;
        private ScsiResponse _scsiResponse;
        private string _deviceUniqueID;
        protected byte[] _testResults;

        /// <summary>
        /// The result buffer starts as all zero bytes, so ToBytes sends zeros in that region.
        /// </summary>
        public SelfTestResultsCmd(string deviceUniqueId)
        {            
            _header = new CommandHeader(DeviceCommands.SelfTestResults, SelfTestResultsStructSize, SelfTestResultsStructSize);
            _scsiResponse = new ScsiResponse();    
            _testResults = new byte[TestResultBufferSize];
            _deviceUniqueID = deviceUniqueId;
            
        }

        /// <summary>
        /// Wraps the array in a MemoryStream and parses it with the stream constructor.
        /// </summary>
        public SelfTestResultsCmd(byte[] data):this(new System.IO.MemoryStream(data))
        {
        }

        /// <summary>
        /// Each read advances the stream position, so the fields must be read as header, SCSI
        /// response, 32-unit ID, then results. If fewer result bytes remain in the stream, the rest
        /// of the buffer stays zero.
        /// </summary>
        public SelfTestResultsCmd(System.IO.MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);
            ConverterReader.Read(ms, ref _deviceUniqueID, 32);
            _testResults = new byte[TestResultBufferSize];
            ms.Read(_testResults, 0, TestResultBufferSize);
        }

        #region Properties

        public UInt32 Status
        {
            get
            {
                return _header.Status;
            }
        }

        public UInt32 CommandResponse
        {
            get
            {
                return _header.Response;
            }
        }

        public byte SCSIStatus
        {
            get
            {
                return _scsiResponse.SCSIStatus;
            }
        }

        public byte SenseKey
        {
            get
            {
                return _scsiResponse.SenseKey;
            }
        }

        public byte AdditionalSenseCode
        {
            get
            {
                return _scsiResponse.AdditionalSenseCode;
            }
        }

        public byte AdditionalSenseQualifier
        {
            get
            {
                return _scsiResponse.AdditionalSenseQualifer;
            }
        }

        public byte FieldReplaceableUnitCode
        {
            get
            {
                return _scsiResponse.FieldReplaceableUnitCode;
            }
        }

        public ulong Response
        {
            get
            {
                return _scsiResponse.Response;
            }
        }

        public bool IsInformationValid
        {
            get
            {
                return _scsiResponse.InformationValid;
            }
        }

        /// <summary>
        /// This is the only writable property; the other values come from the header or SCSI
        /// response that was parsed or created.
        /// </summary>
        public string DeviceUniqueID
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
        #endregion

        /// <summary>
        /// Uses the same field order as the stream constructor, so the output can be passed back to
        /// SelfTestResultsCmd(byte[]). ToArray returns only the bytes that were written.
        /// </summary>
        public byte[] ToBytes()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            byte[] temp = _header.ToBytes();
            ms.Write(temp, 0, temp.Length);

            temp = _scsiResponse.ToBytes();
            ms.Write(temp, 0, temp.Length);

            ConverterWriter.Write(ms, _deviceUniqueID, 32);
            ms.Write(_testResults, 0, _testResults.Length);

            return ms.ToArray();
        }
    }

}
