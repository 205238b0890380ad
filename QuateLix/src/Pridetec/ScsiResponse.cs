/*
 * Holds the SCSI status and sense fields that sit inside command messages such as
 * DisplayLabelTransferCmd. The stream constructor reads five single bytes, a 64-bit response value
 * and a validity flag. ToBytes writes them back in the same order. The default constructor leaves
 * every field at zero or false.
 */
using System;
using System.Text;
using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
 public class ScsiResponse
 {
  private byte _ucSCSIStatus;
  private byte _ucSenseKey;
  private byte _ucAdditionalSenseCode;
  private byte _ucAdditionalSenseQualifer;
  private byte _ucFieldReplaceableUnitCode;
  private UInt64 _ullResponse;
  private bool _bInformationValid;
  #region Constructor
  public ScsiResponse()
  {
   
  }

  public ScsiResponse(byte[] data)
   : this(new MemoryStream(data))
  {
  }

  public ScsiResponse(MemoryStream ms)
  {
   // At the end of the stream ReadByte returns -1, which the byte cast turns into 255.
   _ucSCSIStatus = (byte)ms.ReadByte();
   _ucSenseKey = (byte)ms.ReadByte();
   _ucAdditionalSenseCode = (byte)ms.ReadByte();
   _ucAdditionalSenseQualifer = (byte)ms.ReadByte();
   _ucFieldReplaceableUnitCode = (byte)ms.ReadByte();
   ConverterReader.Read(ms, ref _ullResponse);
   // Any non-zero byte reads as true. The end-of-stream value -1 reads as false.
   _bInformationValid = ms.ReadByte() > 0 ? true : false;
  }
  #endregion

  #region Public Members
  public byte SCSIStatus
  {
   get { return _ucSCSIStatus; }
   set { _ucSCSIStatus = value; }
  }

  public byte SenseKey
  {
   get { return _ucSenseKey; }
   set { _ucSenseKey = value; }
  }

  public byte AdditionalSenseCode
  {
   get { return _ucAdditionalSenseCode; }
   set { _ucAdditionalSenseCode = value; }
  }

  public byte AdditionalSenseQualifer
  {
   get { return _ucAdditionalSenseQualifer; }
   set { _ucAdditionalSenseQualifer = value; }
  }

  public byte FieldReplaceableUnitCode
  {
   get { return _ucFieldReplaceableUnitCode; }
   set { _ucFieldReplaceableUnitCode = value; }
  }

  public UInt64 Response
  {
   get { return _ullResponse; }
   set { _ullResponse = value; }
  }

  public bool InformationValid
  {
   get { return _bInformationValid; }
   set { _bInformationValid = value; }
  }

  public byte[] ToBytes()
  {
   MemoryStream bytes = new MemoryStream();

   bytes.WriteByte(_ucSCSIStatus);
   bytes.WriteByte(_ucSenseKey);
   bytes.WriteByte(_ucAdditionalSenseCode);
   bytes.WriteByte(_ucAdditionalSenseQualifer);
   bytes.WriteByte(_ucFieldReplaceableUnitCode);
   ConverterWriter.Write(bytes,_ullResponse);
   // The layout round-trips only if ConverterWriter writes the bool as the single byte that the
   // constructor reads.
   ConverterWriter.Write(bytes, _bInformationValid);

   return bytes.ToArray();
  }

  public override string ToString()
  {
   StringBuilder builder = new StringBuilder();

   builder.Append("SCSI Response:");
   builder.Append(Environment.NewLine);
   // Values use default decimal formatting after the literal "0x", so a status of 16 prints as
   // "0x16" and the bool prints as "0xTrue".
   builder.AppendFormat("\tSCSIStatus: 0x{0}{1}", _ucSCSIStatus, Environment.NewLine);
   builder.AppendFormat("\tSense key: 0x{0}{1}", _ucSenseKey, Environment.NewLine);
   builder.AppendFormat("\tAdditional sense code: 0x{0}{1}", _ucAdditionalSenseCode, Environment.NewLine);
   builder.AppendFormat("\tAdditional sense qualifier: 0x{0}{1}", _ucAdditionalSenseQualifer, Environment.NewLine);
   builder.AppendFormat("\tField replaceable unit code: 0x{0}{1}", _ucFieldReplaceableUnitCode, Environment.NewLine);
   builder.AppendFormat("\tResponse: 0x{0}{1}", _ullResponse, Environment.NewLine);
   builder.AppendFormat("\tInformation valid: 0x{0}{1}", _bInformationValid, Environment.NewLine);

   return builder.ToString();
  }
  #endregion
 }// ScsiResponse
}
