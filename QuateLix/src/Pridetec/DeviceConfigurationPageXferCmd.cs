/*
 * Builds and parses one configuration-page transfer command made of a CommandHeader, a
 * ScsiResponse, a fixed-width device ID, the read flag, the page code and an 8-byte configuration
 * page. The first constructor creates an outgoing command with a default page. The byte-array and
 * stream constructors rebuild one from received bytes, in the same field order that ToBytes
 * writes. The boolean properties read or flip single bits of the page in place, and Status and
 * Response come from the header.
 */
using System;
using System.IO;
using QuateLix.Utilities;


namespace QuateLix.Pridetec
{
	public class DeviceConfigurationPageXferCmd
	{
        /// <summary>
        /// Passed as both size arguments to the CommandHeader in the building constructor.
        /// </summary>
        public const int DeviceConfigurationPageXferSize = 119;


        #region Private Members

            protected const int DeviceConfigurationPageSize = 8;
            /// <summary>
            /// Fixed width at which the device ID is read and written.
            /// </summary>
            protected const int DeviceUniqueIdSize = 32;

            /// <summary>
            /// Bytes 4 and 5 carry the flag bits behind the boolean properties, and byte 0 carries
            /// the PS bit.
            /// </summary>
            protected byte[] _deviceConfigurationPage;
            protected CommandHeader _header;
            protected ScsiResponse _scsiResponse;
            protected string _deviceUniqueID;
            /// <summary>
            /// Kept apart from page byte 0: PageCode returns this field, not the byte.
            /// </summary>
            protected int _pageCode;
            protected bool _isRead;

        #endregion Private Members

        #region Constructors

            public DeviceConfigurationPageXferCmd(string deviceUniqueId, int pageCode, bool isRead)
            {
			    _header = new CommandHeader(DeviceCommands.DeviceConfigurationPageXfer, DeviceConfigurationPageXferSize, DeviceConfigurationPageXferSize);
                _scsiResponse = new ScsiResponse();
                _deviceUniqueID = deviceUniqueId;
                _pageCode = pageCode;
                _isRead = isRead;

                //Default Value of 0
                //PS (Parameters saveable) - 1  Page can be sved to device
                //Reserved - 1
                //Page Code - 6
                //Page Length -8
                //Signature - 8 
                //Disable AP - Disables DEV to PC Auto play (i.e. Activate application on device)
                //       (cdrom, ses, sadm, slide show
                //Disable CDROM - Disables only CDROM Partitions
                //Disable SES - Disables SESAME (SES Partitions)
                //Reserved - 3
                //15/16 TB Limit - Limits device to 15/16 TB
                //Disable Whitelist - Disable Srial number Restriction
                //Reserved - 14
                _deviceConfigurationPage = new byte[DeviceConfigurationPageSize];
                // Byte 0 holds the page code, 0x20 (the value of DeviceUniqueIdSize), and also
                // shares the PS flag in bit 0x80. So PS reads false by default, and setting it
                // turns the byte into 0xA0.
                _deviceConfigurationPage[0] = Convert.ToByte(DeviceUniqueIdSize);
                // PageLength and Signature read these two bytes back unchanged; bytes 3 to 7 start
                // at zero, so every flag on bytes 4 and 5 reads false.
                _deviceConfigurationPage[1] = Convert.ToByte(6); 
                _deviceConfigurationPage[2] = Convert.ToByte(48);
                _deviceConfigurationPage[3] = 0;
                _deviceConfigurationPage[4] = 0;
                _deviceConfigurationPage[5] = 0;
                _deviceConfigurationPage[6] = 0;
                _deviceConfigurationPage[7] = 0;
            }

            public DeviceConfigurationPageXferCmd(byte[] data)
                : this(new MemoryStream(data))
            {
            }

            /// <summary>
            /// Reads in exactly the order ToBytes writes: header, SCSI response, fixed-width ID,
            /// read flag, page code, then the page. The stream is left positioned after the page,
            /// and if fewer than eight bytes remain, the unread tail of the array stays zero.
            /// </summary>
            public DeviceConfigurationPageXferCmd(MemoryStream ms)
            {
                _header = new CommandHeader(ms);
                _scsiResponse = new ScsiResponse(ms);
                ConverterReader.Read(ms, ref _deviceUniqueID, DeviceUniqueIdSize);
                ConverterReader.Read(ms, ref _isRead);
                ConverterReader.Read(ms, ref _pageCode);

                _deviceConfigurationPage = new byte[DeviceConfigurationPageSize];
                ms.Read(_deviceConfigurationPage, 0, DeviceConfigurationPageSize);
            }

        #endregion Constructors

        #region Properties

                /// <summary>
                /// Bit 0x80 of byte 0. The setter changes only that bit, so the page code in the low
                /// bits survives.
                /// </summary>
                public bool PS
                {
                    get 
                    { 
                        return !((0x80 & _deviceConfigurationPage[0]) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[0] |= 0x80;
                        else
                            _deviceConfigurationPage[0] &= 0x7F;
                    }
                }
            
                public byte PageCode
                {
                    get 
                    { 
                        // Convert.ToByte throws OverflowException when _pageCode is outside 0 to
                        // 255, for example a parsed value of 300.
                        return Convert.ToByte(_pageCode);
                    }
                }

                public int PageLength
                {
                    get 
                    { 
                        return Convert.ToInt32(_deviceConfigurationPage[1]);
                    }
                }

                public int Signature
                {
                    get 
                    { 
                        return Convert.ToInt32(_deviceConfigurationPage[2]);
                    }
                }

                public bool DisableAP
                {
                    get
                    {
                        // Bit 0x80 of byte 4; clearing ANDs with 0x7F, so bits 0x02 and 0x01 of
                        // the same byte survive.
                        return !((this._deviceConfigurationPage[4] & 0x80) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[4] |= 0x80;
                        else
                            _deviceConfigurationPage[4] &= 0x7F;	
                    }
                }

                public bool DisableCDROM
                {
                    get
                    {
                        // Bit 0x02 of byte 4. Example: byte 0x83 set to false gives 0x83 & 0xFD =
                        // 0x81, leaving DisableAP and DisableSES on.
                        return !((this._deviceConfigurationPage[4] & 0x02) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[4] |= 0x02;
                        else
                            _deviceConfigurationPage[4] &= 0xFD;	
                    }
                }

                public bool DisableSES
                {
                    get
                    {
                        // Bit 0x01 of byte 4, cleared with mask 0xFE.
                        return !((this._deviceConfigurationPage[4] & 0x01) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[4] |= 0x01;
                        else
                            _deviceConfigurationPage[4] &= 0xFE;	
                    }
                }

                public bool TwoTerrabyteLimit
                {
                    get
                    {
                        // Bit 0x02 of byte 5, sharing that byte with DisableWhitelist.
                        return !((this._deviceConfigurationPage[5] & 0x02) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[5] |= 0x02;
                        else
                            _deviceConfigurationPage[5] &= 0xFD;	
                    }
                }

                public bool DisableWhitelist
                {
                    get
                    {
                        // Bit 0x01 of byte 5, cleared with mask 0xFE without touching bit 0x02.
                        return !((this._deviceConfigurationPage[5] & 0x01) == 0);
                    }
                    set
                    {
                        if (value)
                            _deviceConfigurationPage[5] |= 0x01;
                        else
                            _deviceConfigurationPage[5] &= 0xFE;	
                    }
                }

                public uint Status
                {
                    get
                    {
                        // Comes from the header, which the stream constructor fills from received
                        // bytes.
                        return _header.Status;
                    }
                }

                public uint Response
                {
                    get
                    {
                        return _header.Response;
                    }
                }

                public string DeviceUniqueID
                {
                    get
                    {
                        return _deviceUniqueID;
                    }
                    set
                    {
                        // ToBytes writes the ID at the fixed width DeviceUniqueIdSize whatever
                        // length is stored here.
                        _deviceUniqueID = value;
                    }
                }

                public ScsiResponse ScsiResponse
                {
                    get
                    {
                        return _scsiResponse;
                    }
                    set
                    {
                        _scsiResponse = value;
                    }
                }

                public bool IsRead
                {
                    get
                    {
                        return _isRead;
                    }
                    set
                    {
                        _isRead = value;
                    }
                }

        #endregion Properties

        #region Public Methods


            public byte[] ToBytes()
            {
                // Writes the parts in the order the stream constructor reads them, and writes the
                // page as it currently stands, so flag changes made through the properties are
                // included.
                MemoryStream ms = new MemoryStream();

                //Copy Header
                byte[] temp = _header.ToBytes();
                ms.Write(temp, 0, temp.Length);

                //Copy ScsiResponse
                temp = _scsiResponse.ToBytes();
                ms.Write(temp, 0, temp.Length);

                //Copy Device Unique ID
                ConverterWriter.Write(ms, _deviceUniqueID, DeviceUniqueIdSize);

                //Copy IsRead
                ConverterWriter.Write(ms, _isRead);

                //Copy PageCode
                ConverterWriter.Write(ms, _pageCode);

                //Copy Device Configuration Page
                ms.Write(_deviceConfigurationPage, 0, DeviceConfigurationPageSize);

                // ToArray returns only the bytes written, not the stream's spare capacity.
                return ms.ToArray();
            }
        #endregion Public Methods
 
    }
}
