/*
 * Builds and parses the fixed-layout command that asks a drive to reset its encryption key. The
 * string constructor prepares an outgoing command with a freshly generated random key. The
 * byte-array and stream constructors rebuild a command from a reply. ToBytes writes the fields in
 * exactly the order the stream constructor reads them: header, SCSI response, device id, combined
 * flag, cipher byte, key length and key. Changing the order or width of any field in one of the
 * two places breaks round-tripping.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using QuateLix.Utilities;

namespace QuateLix.Pridetec {
   public class EncryptionResetCmd {
      /// <summary>
      /// Passed to CommandHeader as both sizes, and used by PridetecServer as the fixed length of
      /// the reply it reads from the pipe.
      /// </summary>
      public const Int32 EncryptionResetStructSize = 174;
      /// <summary>
      /// Width used when reading and writing the device id, so ids of any length occupy this many
      /// units in the binary form.
      /// </summary>
      protected const Int32 DeviceUniqueIdSize = 32;
      protected const Int32 KeyBufferSize = 32;
      protected CommandHeader _header;
      protected ScsiResponse _scsiResponse;
      protected String _deviceUniqueID;
      protected Boolean _combined;
      protected Byte _cipherId;
      protected UInt16 _keyLength;
      protected String _key;

      public EncryptionResetCmd(String deviceUniqueId) {
         // Fifteen random bytes become the key: BitConverter.ToString gives 30 hex digits joined
         // by 14 dashes, 44 characters in all, and removing the dashes leaves 30 characters,
         // within the 32-wide key field written by ToBytes.
         Byte[] randomBytes = new Byte[15];
         using(RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
            rng.GetBytes(randomBytes);
         }
         this._header = new CommandHeader(DeviceCommands.EncryptionResetKey,
           EncryptionResetCmd.EncryptionResetStructSize, EncryptionResetCmd.EncryptionResetStructSize);
         this._scsiResponse = new ScsiResponse();
         this._deviceUniqueID = deviceUniqueId;
         this._combined = true;
         this._cipherId = EncryptionResetCmd.KeyBufferSize;
         String tempKey = BitConverter.ToString(randomBytes).Replace("-", String.Empty);

         this._keyLength = 256;
         this._key = tempKey;
      }

      /// <summary>
      /// Wraps the array in a stream so that parsing lives only in the stream constructor.
      /// </summary>
      public EncryptionResetCmd(Byte[] data) : this(new MemoryStream(data)) {
      }

      public EncryptionResetCmd(MemoryStream ms) {
         this._header = new CommandHeader(ms);
         this._scsiResponse = new ScsiResponse(ms);
         ConverterReader.Read(ms, ref this._deviceUniqueID, EncryptionResetCmd.DeviceUniqueIdSize);
         ConverterReader.Read(ms, ref this._combined);
         // ReadByte returns -1 at end of stream, and the cast turns that into 255 rather than
         // throwing.
         this._cipherId = (Byte)ms.ReadByte();
         ConverterReader.Read(ms, ref this._keyLength);
         ConverterReader.Read(ms, ref this._key, EncryptionResetCmd.KeyBufferSize);
      }

      public UInt32 Status {
         get { return this._header.Status; }
      }

      public UInt32 Response {
         get { return this._header.Response; }
      }

      public String DeviceUniqueID {
         get { return this._deviceUniqueID; }
         set { this._deviceUniqueID = value; }
      }

      public ScsiResponse ScsiResponse {
         get { return this._scsiResponse; }
         set { this._scsiResponse = value; }
      }

      /// <summary>
      /// Create the binary form of this structure
      /// </summary>
      /// <returns>Byte[]</returns>
      public Byte[] ToBytes() {
         // The header and SCSI response serialize themselves first; the remaining fields follow in
         // the same order and widths the stream constructor reads.
         MemoryStream ms = new MemoryStream();
         Byte[] temp = this._header.ToBytes();
         ms.Write(temp, 0, temp.Length);
         temp = this._scsiResponse.ToBytes();
         ms.Write(temp, 0, temp.Length);
         ConverterWriter.Write(ms, this._deviceUniqueID, EncryptionResetCmd.DeviceUniqueIdSize);
         ConverterWriter.Write(ms, this._combined);
         ms.WriteByte(this._cipherId);
         ConverterWriter.Write(ms, this._keyLength);
         ConverterWriter.Write(ms, this._key, KeyBufferSize);
         return ms.ToArray();
      }
   }
}
