using System;
using System.Collections.Generic;
using System.Text;
using QuateLix.Utilities;
using System.IO;

namespace QuateLix.Pridetec
{
 /// <summary>
 /// Handy store data block
 /// </summary>
 public class HandyStoreBlock
 {
  protected const int HandyStoreBlockSize = 512;
  /// <summary>
  /// 512 minus the 4-byte signature, the 4-byte reserved field and the 1-byte checksum leaves 503
  /// data bytes.
  /// </summary>
  protected const int DataBlockSize = HandyStoreBlockSize - 9;
  /// <summary>
  /// The signature is written first and marks the block type. PasswordInfo and UserSettingInfo each
  /// have their own value.
  /// </summary>
  protected const uint PasswordInfoSignature = 0x57440100;
  protected const uint InfoBlockSignature = 0x57440200;

  protected uint _signature; // 4-bytes
  protected uint _reserved; // 4-bytes
  protected byte[] _data; //503-bytes
  protected byte _checkSum; // 1-bytes


  /// <summary>
  /// Create new Hand store block
  /// </summary>
  /// <param name="blockType"></param>
  public HandyStoreBlock(HandyStoreBlockType blockType)
  {
   // Assign the correct signature
   switch (blockType)
   {
    case HandyStoreBlockType.PasswordInfo:
     _signature = HandyStoreBlock.PasswordInfoSignature;
     break;
    case HandyStoreBlockType.UserSettingInfo:
     _signature = HandyStoreBlock.InfoBlockSignature;
     break;
    default:
     // An unknown block type gets signature 0, and nothing here rejects it.
     _signature = 0;
     break;
   }
   
   _reserved = 0;
   _data = new byte[HandyStoreBlock.DataBlockSize];
  }

  /// <summary>
  /// Parse an existing HandyStoreBlock(stored in flash)
  /// </summary>
  /// <param name="data"></param>
  public HandyStoreBlock(byte[]data)
   :this(new MemoryStream(data))
  { 
  }

  /// <summary>
  /// Parse an existing HandyStoreBlock(stored in flash)
  /// </summary>
  /// <param name="data"></param>
  public HandyStoreBlock(MemoryStream ms)
  {
   ConverterReader.Read(ms, ref _signature);
   ConverterReader.Read(ms, ref _reserved); 
   
   _data = new byte[HandyStoreBlock.DataBlockSize];
   // At most 503 bytes are read. A shorter stream leaves the tail zeroed, and the return count is
   // ignored.
   ms.Read(_data,0,HandyStoreBlock.DataBlockSize);

   _checkSum = (byte)ms.ReadByte();
  }

  /// <summary>
  /// Create a new HandyStoreBlock populated with user data
  /// </summary>
  /// <param name="blockType"></param>
  /// <param name="dataToStore"></param>
  public static HandyStoreBlock CreateHandyStoreBlock(HandyStoreBlockType blockType,
   byte[] dataToStore)
  {
   HandyStoreBlock hsb = new HandyStoreBlock(blockType);
   byte[] data;

   // Copy the user data to the hsb
   int length = Math.Min(dataToStore.Length,HandyStoreBlock.DataBlockSize);

   // Writes straight into the block's own array, which the property returns without a copy.
   data = hsb.HandyStoreData;
   for (int i = 0; i < length; i++)
   {
    data[i] = dataToStore[i];
   }

   return hsb;
  }

  /// <summary>
  /// Create data block of password information
  /// </summary>
  /// <param name="hint"></param>
  public static byte[] CreatePasswordInfoDataBlock(string hint)
  {
   byte[] data = new byte[HandyStoreBlock.DataBlockSize];
   byte[] copy;

   // Slot Number
   copy = BitConverter.GetBytes(1000);
   copy.CopyTo(data,0);

   // Pin Signature
   copy = Encoding.Unicode.GetBytes("NORVENOR.");
   // The UTF-16 signature is 9 chars, 18 bytes, so it fills offsets 4..21.
   copy.CopyTo(data,4);

   // Pin Hint
   copy = Encoding.Unicode.GetBytes(hint);
   // The hint is UTF-16, 2 bytes per char, capped at 202 bytes (101 chars) and stored from offset
   // 16. It overlaps the bytes written at 16..21 just above.
   int length = Math.Min(hint.Length * 2, 202);
   for (int i = 0; i < length; i++)
   {
    data[i + 16] = copy[i];
   }

   return data;
  }

  /// <summary>
  /// Create the data block for the unlock signifier.
  /// </summary>
  /// <param name="driveLabel"></param>
  /// <returns></returns>
  public static byte[] CreateUserSettingsDataBlock(string driveLabel)
  {
   byte[] data = new byte[HandyStoreBlock.DataBlockSize];

   byte[] label = Encoding.Unicode.GetBytes(driveLabel);
   // The label is copied with no length cap. More than 251 chars (over 503 bytes) makes CopyTo
   // throw.
   label.CopyTo(data, 0);

   return data;
  }
  public bool IsValidData
  {
   get { return true; }
  }

  public byte[] HandyStoreData
  {
   get { return _data; }
   set { _data = value; }
  }

  /// <summary>
  /// The sum of the first 511 bytes wraps mod 256. Returning 256 minus that sum makes all 512 bytes
  /// sum to 0 mod 256. For example, a sum of 0x30 gives 0xD0, and a sum of 0 gives (byte)256 = 0.
  /// </summary>
  public byte GetCheckSum(byte[] data)
  {
   int i;
   byte checkSum = 0;
   for (i = 0; i < HandyStoreBlockSize - 1; i++)
    checkSum += data[i];

   return (byte)(256 - checkSum);
  }

  public byte[] ToBytes()
  {
   MemoryStream bytes = new MemoryStream();

   ConverterWriter.Write(bytes,_signature);
   ConverterWriter.Write(bytes,_reserved);
   bytes.Write(_data, 0, HandyStoreBlock.DataBlockSize);
   // The checksum is taken over the 511 bytes written so far, before the checksum byte itself is
   // appended.
   byte[] dataBytes = bytes.ToArray();
   bytes.WriteByte(GetCheckSum(dataBytes));

   return bytes.ToArray();
  }
 }// HandyStoreBlock
 /// <summary>
 /// Handy store block types.
 /// </summary>
 public enum HandyStoreBlockType
 {
  PasswordInfo,
  UserSettingInfo,
  Empty
 }
}
