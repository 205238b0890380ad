/*
 * Parses a fixed-layout drive record into string fields through ConverterReader. The fields are
 * read in stream order with widths 16, 26, 4, 32 and 4, so the order of the reads must match the
 * record layout. The product id is kept as hexadecimal text and converted to and from Int32 by its
 * property.
 */
using System;
using System.IO;

using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    public class DriveInfoAbbreviated
    {
        /// <summary>
        /// Wraps the byte array in a MemoryStream and delegates to the stream constructor.
        /// </summary>
        public DriveInfoAbbreviated(byte[] driveInfo)
            : this(new MemoryStream(driveInfo))
        {

        }

        String _serialNumber = String.Empty;
        String _productId = String.Empty;
        String _volumeLetters = String.Empty;
        String _deviceUniqueID = String.Empty;
        String _firmwareVersion = String.Empty;

        /// <summary>
        /// Each Read advances the stream, so swapping two of these calls would shift every field
        /// that follows.
        /// </summary>
        public DriveInfoAbbreviated(MemoryStream ms)
        {
            ConverterReader.Read(ms, ref _serialNumber, 16);
            ConverterReader.Read(ms, ref _volumeLetters, 26);
            ConverterReader.Read(ms, ref _productId, 4);
            ConverterReader.Read(ms, ref _deviceUniqueID, 32);
            ConverterReader.Read(ms, ref _firmwareVersion, 4);
        }

        public String SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }

        /// <summary>
        /// The getter parses the stored hex text, so "1A2B" gives 6699, and non-hex text throws
        /// FormatException. The setter writes uppercase hex, so 6699 becomes "1A2B".
        /// </summary>
        public Int32 ProductId
        {
            get
            {
                return Int32.Parse(_productId, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                _productId = value.ToString("X");
            }
        }

        public String VolumeLetters
        {
            get
            {
                return _volumeLetters;
            }
            set
            {
                _volumeLetters = value;
            }
        }

        public String DeviceUniqueId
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

        /// <summary>
        /// Read-only; it is set only by the stream constructor.
        /// </summary>
        public String FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
        }
    }
}
