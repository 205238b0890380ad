/*
 * Builds or parses the display-label transfer message: a command header, a SCSI response block,
 * then a body of device id, flags, segment count and a 64-byte segment map. Built messages get the
 * segment map by passing the label through InkLetterDecoder. Parsed messages read every field from
 * a stream, and ToBytes writes them back in the same order. DisplayLabelTransferResp reuses the
 * layout unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
 public class DisplayLabelTransferCmd
 {
  /// <summary>
  /// 177 is passed to CommandHeader as both of its size arguments.
  /// </summary>
  public const int DisplayLabelTransferStructSize = 177; // size of requestType struct
  protected const int SegmentMapSize = 64;
  protected CommandHeader _header;
  protected ScsiResponse _scsiResponse;
  protected string _deviceUniqueID;
  protected byte[] _segmentMap;
  protected UInt16 _numberOfSegment;
  protected UInt16 _segmentMapLength;
  protected bool _isRead;
  protected bool _isClear;
  protected byte _driverId;

  /// <summary>
  /// Without a label, twelve spaces are decoded into the segment map.
  /// </summary>
  public DisplayLabelTransferCmd(string deviceUniqueId, UInt16 numberOfSegment, bool readData) :
   this(deviceUniqueId, new string(' ', 12), numberOfSegment, readData)
  {
  }

  public DisplayLabelTransferCmd(string deviceUniqueId, string driveLabel, UInt16 numberOfSegment, bool readData)
  {
   _header = new CommandHeader(DeviceCommands.DisplayLabelXfer, DisplayLabelTransferStructSize, DisplayLabelTransferStructSize);
   _deviceUniqueID = deviceUniqueId;
   _driverId = 0x41;
   _scsiResponse = new ScsiResponse();
   _isRead = readData;
   _isClear = false;
   _segmentMap = new byte[SegmentMapSize];
   _numberOfSegment = numberOfSegment;
   // The decoded bytes go to offset 0 of the 64-byte map, and the remaining bytes stay zero. A
   // decoded result longer than 64 bytes makes CopyTo throw.
   byte[] segmentMap = InkLetterDecoder.Decode(driveLabel);
   segmentMap.CopyTo(_segmentMap, 0); 
   // Set to 24 whatever the decoded label's actual length is.
   _segmentMapLength = 24;
  }

  public DisplayLabelTransferCmd(byte[] data)
   : this(new MemoryStream(data))
  {
  }

  /// <summary>
  /// The read order must match ToBytes exactly: a 32-wide id, isRead, one driver-id byte, isClear,
  /// the segment count, the map length, then 64 map bytes. Each read advances the shared stream
  /// position.
  /// </summary>
  public DisplayLabelTransferCmd(MemoryStream ms)
  {
   // Parse commmand header.
   _header = new CommandHeader(ms);

   // Parse SCSI response
   _scsiResponse = new ScsiResponse(ms);

   // Parse command body
   ConverterReader.Read(ms, ref _deviceUniqueID, 32);
   ConverterReader.Read(ms, ref _isRead);
   _driverId = (byte)ms.ReadByte();
   ConverterReader.Read(ms, ref _isClear);
   ConverterReader.Read(ms, ref _numberOfSegment);   
   ConverterReader.Read(ms, ref _segmentMapLength);

   _segmentMap = new byte[SegmentMapSize];
   // If fewer than 64 bytes remain, Read fills only part of the array and the rest stays zero.
   ms.Read(_segmentMap, 0, SegmentMapSize);
  }

  public bool IsClear
  {
   get { return _isClear; }
   set { _isClear = value; }
  }


  #region Header access methods
  public UInt32 Status
  {
   get { return _header.Status; }
  }

  public UInt32 Response
  {
   get { return _header.Response; }
  }
  #endregion

  #region Body access methods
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

  public ushort SegmentMapLength
  {
   get { return _segmentMapLength; }
   set { _segmentMapLength = value; }
  }

  public byte[] SegmentMap
  {
   get { return _segmentMap; }
   set
   {
    // An empty array is rejected with ArgumentNullException, the same as null.
    if (value == null || value.Length == 0)
     throw new ArgumentNullException();

    // The setter copies the value into a 64-byte array, the size ToBytes always writes. A value
    // longer than 64 throws.
    _segmentMap = new byte[SegmentMapSize];
    value.CopyTo(_segmentMap, 0);
   }
  }
  #endregion

  public byte[] ToBytes()
  {
   MemoryStream bytes = new MemoryStream();

   byte[] headerBytes = _header.ToBytes();
   bytes.Write(headerBytes,0,headerBytes.Length);
   
   byte[] responseBytes = _scsiResponse.ToBytes();
   bytes.Write(responseBytes,0,responseBytes.Length);

   ConverterWriter.Write(bytes, _deviceUniqueID,32);
   ConverterWriter.Write(bytes, _isRead);
   bytes.WriteByte(_driverId);
   ConverterWriter.Write(bytes, _isClear);
   ConverterWriter.Write(bytes, _numberOfSegment);
   ConverterWriter.Write(bytes, _segmentMapLength);

   // Always writes exactly 64 bytes, whatever _segmentMapLength says.
   bytes.Write(_segmentMap, 0, SegmentMapSize);

   return bytes.ToArray();
  }

  public override string ToString()
  {
   StringBuilder builder = new StringBuilder();

   builder.Append(_header.ToString());
   builder.Append(Environment.NewLine);
   builder.Append(_scsiResponse.ToString());
   builder.Append(Environment.NewLine);
   builder.AppendFormat("Driver Id: {0}",_driverId);
   builder.Append(Environment.NewLine);
   builder.AppendFormat("Is Read: {0}", _isRead);
   builder.Append(Environment.NewLine);
   builder.AppendFormat("Is Clear: {0}", _isClear);
   builder.Append(Environment.NewLine);
   builder.AppendFormat("Number of segments: {0}",_numberOfSegment);
   builder.Append(Environment.NewLine);
   builder.AppendFormat("Segment map length: {0}", _segmentMapLength);
   builder.Append(Environment.NewLine);
   builder.Append("Segment map:");
   builder.Append(Environment.NewLine); 
   builder.Append("\t");
   // Bytes are written as decimal numbers with no separator, so the bytes {1, 23} and {12, 3} both
   // print as "123".
   for (int i=0;i<_segmentMap.Length;i++)
   {
    builder.Append(_segmentMap[i]);
   }

   return builder.ToString();
  }
 }// DisplayLabelTransferCmd

 /// <summary>
 /// Adds no fields or behaviour; it exists so a response can be typed separately from the command.
 /// </summary>
 public class DisplayLabelTransferResp : DisplayLabelTransferCmd
 {

  public DisplayLabelTransferResp(string deviceUniueId, string driveLabel, ushort numberOfSegment, bool readData)
   :base(deviceUniueId, driveLabel, numberOfSegment, readData)
  { }

  public DisplayLabelTransferResp(byte[] data)
   : base(data)
  { }

  public DisplayLabelTransferResp(MemoryStream ms)
   : base(ms)
  { }
 }
}
