namespace QuateLix.Pridetec
{
  using System;
  using System.IO;

  /// <summary>
  /// Send a request to the device, identifying a block to read or write in the HandyStore.  
  /// The PRIDETEC protocol specifies the block number be 1-15.
  /// </summary>
  public class HandyStoreTransferCmd
  {
    #region Class Member Declarations
    /// <summary>
    /// Size of the intact structure
    /// </summary>
    public const int HandyStoreXferStructSize = 620;
    /// <summary>
    /// Size of the device unique id
    /// </summary>
    protected const int DeviceUniqueIdSize = 32;
    /// <summary>
    /// Size of the HandyStore block
    /// </summary>
    protected const int HandyStoreDataSize = 512;

    protected CommandHeader _header;
    protected ScsiResponse _scsiResponse;
    protected string _deviceUniqueID;
    protected bool _isRead;
    protected byte _blockNumber;
    protected HandyStoreBlock _data;
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="deviceUniqueId">device unique id</param>
    /// <param name="blockNumber">block number 1-15</param>
    /// <param name="readData">flag: true = read) </param>
    public HandyStoreTransferCmd(string deviceUniqueId, int blockNumber, bool readData)
    {
      // Both size arguments of the header are the full 620-byte structure size, so an outgoing
      // request is already as long as the reply that carries a block back.
      _header = new CommandHeader(DeviceCommands.HandyStoreXfer, HandyStoreXferStructSize, HandyStoreXferStructSize);
      _scsiResponse = new ScsiResponse();
      _deviceUniqueID = deviceUniqueId;
      _isRead = readData;
      // This path stores the number directly, so the 1-15 check in BlockNumber does not run here.
      // The cast keeps only the low 8 bits, so 257 becomes 1.
      _blockNumber = (byte) blockNumber;
      // An Empty block stands in until data is assigned, so ToBytes always has a data block to
      // write.
      _data = new HandyStoreBlock(HandyStoreBlockType.Empty);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="data">response data</param>
    public HandyStoreTransferCmd(byte[] data)
      : this(new MemoryStream(data))
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ms">MemoryStream</param>
    public HandyStoreTransferCmd(MemoryStream ms)
    {
      // The read order must match ToBytes exactly: header, SCSI response, 32-byte id, read flag,
      // block number, then the block. Each read advances the shared stream.
      _header = new CommandHeader(ms);
      _scsiResponse = new ScsiResponse(ms);

      Utilities.ConverterReader.Read(ms, ref _deviceUniqueID, DeviceUniqueIdSize);
      Utilities.ConverterReader.Read(ms, ref _isRead);

      // ReadByte returns -1 at the end of the stream, and the cast turns that into 255.
      _blockNumber = (byte) ms.ReadByte();
      _data = new HandyStoreBlock(ms);
    }

    #region Properties
    /// <summary>
    /// Get the returned status
    /// </summary>
    public uint Status
    {
      get { return _header.Status; }
    }

    /// <summary>
    /// Get the returned response
    /// </summary>
    public uint Response
    {
      get { return _header.Response; }
    }

    /// <summary>
    /// The block number to read
    /// </summary>
    public byte BlockNumber
    {
      get { return _blockNumber; }
      set
      {
        // Only 1 to 15 inclusive are accepted, so 0 and 16 both throw.
        if ((value < 1) || (value > 15))
          throw new ArgumentException();

        _blockNumber = value;
      }
    }

    /// <summary>
    /// Determines wether to read or write to the device.
    /// </summary>
    public bool IsRead
    {
      get { return _isRead; }
      set { _isRead = value; }
    }

    /// <summary>
    /// Holds the data
    /// </summary>
    public HandyStoreBlock HandyStoreData
    {
      get { return _data; }
      set { _data = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns the value of this object as a byte array
    /// </summary>
    /// <returns>byte array</returns>
    public byte[] ToBytes()
    {
      // The field order and widths here are what the MemoryStream constructor expects when it
      // parses a reply.
      MemoryStream ms = new MemoryStream();

      byte[] temp = _header.ToBytes();
      ms.Write(temp, 0, temp.Length);

      temp = _scsiResponse.ToBytes();
      ms.Write(temp, 0, temp.Length);

      // The id always takes a fixed 32-byte field, whatever the string's length.
      Utilities.ConverterWriter.Write(ms, _deviceUniqueID, DeviceUniqueIdSize);
      Utilities.ConverterWriter.Write(ms, _isRead);
      ms.WriteByte(_blockNumber);

      temp = _data.ToBytes();
      ms.Write(temp, 0, temp.Length);

      return ms.ToArray();
    }
    #endregion
  }

  /// <summary>
  /// wrapper to handle entire set 
  /// of respones from a HandyStore request
  /// </summary>
  public class HandyStoreTransferResp : HandyStoreTransferCmd
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="deviceUniqueId">device unique id</param>
    /// <param name="blockNumber">block number 1-15</param>
    /// <param name="readData">flag: true = read) </param>
    public HandyStoreTransferResp(string deviceUniqueId, int blockNumber, bool readData)
      : base(deviceUniqueId, blockNumber, readData)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="data">response data</param>
    public HandyStoreTransferResp(byte[] data)
      : base(data)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ms">MemoryStream</param>
    public HandyStoreTransferResp(MemoryStream ms)
      : base(ms)
    {
    }

    #region Properties
    /// <summary>
    /// Helper method to determine valid data
    /// </summary>
    public bool IsValidResponse
    {
      // Validity comes only from the block contents. Status and Response are not consulted.
      get { return _data.IsValidData; }
    }
    #endregion
  }
}
