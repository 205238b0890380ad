/*
 * Builds and parses the password message for encryption commands. The message is a CommandHeader
 * carrying the caller's command code, a ScsiResponse, a 32-byte device ID, a password length and
 * two 64-byte buffers for the old and new password. The building constructor stores no plain
 * passwords. It salts each password, encodes it as UTF-16 and hashes it repeatedly with SHA-256
 * before copying the result into its buffer. The stream constructor and ToBytes use the same field
 * order, and EncryptionPasswordResp derives from this class.
 */
using System;
using System.IO;
using System.Text;
using QuateLix.Utilities;
using System.Security.Cryptography;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Extended Command to support Change password
    /// </summary>
    public class EncryptionPasswordCmd
    {

        #region Class Constants & Enums

        /// <summary>
        /// Sums to 236 bytes and is passed to the CommandHeader constructor for both of its size
        /// arguments.
        /// </summary>
        public const int EncryptionPasswordStructSize = 4 + 4 + 4 + 62 +
			32 + 2 + 64 + 64;

        private const string PasswordSalt = "WDC.";
		private const int PasswordBufferLength = 64;

        #endregion

        #region Data Members

        protected CommandHeader _header = null;
        protected ScsiResponse _scsiResponse = null;
        protected string _deviceUniqueID = null;
        /// <summary>
        /// The hashing constructor never sets this, so it stays 0 in ToBytes unless it is assigned
        /// through PasswordLength.
        /// </summary>
        protected ushort _passwordLength = 0;
        protected byte[] _oldPassword = null;
        protected byte[] _newPassword = null;
        #endregion

        #region Constructors
		/// <summary>
		/// Construct a password setting command
		/// </summary>
        public EncryptionPasswordCmd(
			string deviceUniqueId,
			DeviceCommands command,
			string oldPassword,
			string newPassword,
			int iterations)
        {
            UnicodeEncoding unicode = new UnicodeEncoding();
			SHA256Managed sha256 = new SHA256Managed();
			string pwd;
			byte[] pwdBuf, pwdHash;
			int i;
            _header = new CommandHeader(
			command, 
			EncryptionPasswordStructSize, 
			EncryptionPasswordStructSize);
			// A zero or negative iteration count falls back to 1000. EncryptionPasswordResp relies
			// on this by passing 0.
			if (iterations <= 0)
			{
				iterations = 1000;
			}
            _deviceUniqueID = deviceUniqueId;
			_oldPassword = new byte[PasswordBufferLength];
			// A null or empty old password leaves its 64-byte buffer zero-filled.
			if (!String.IsNullOrEmpty(oldPassword))
			{
				pwd = PasswordSalt + oldPassword;
				pwdBuf = unicode.GetBytes(pwd);
				// The first round hashes the UTF-16 bytes of salt plus password, and each later
				// round hashes the previous 32-byte digest. With the default, that means 1000
				// SHA-256 calls per password.
				for (i = 0; i < iterations; i++)
				{
					pwdHash = sha256.ComputeHash(pwdBuf);
					pwdBuf = pwdHash;
				}
				// A SHA-256 digest is 32 bytes, so Math.Min(64, 32) copies 32 bytes and the last
				// 32 bytes of the buffer stay zero.
				for (i = 0; i < Math.Min(PasswordBufferLength, pwdBuf.Length); i++)
				{
					_oldPassword[i] = pwdBuf[i];
				}
			}
			_newPassword = new byte[PasswordBufferLength];
			// Uses the same salting, iteration count, hashing and zero padding as the old
			// password.
			if (!String.IsNullOrEmpty(newPassword))
			{
				pwd = PasswordSalt + newPassword;
				pwdBuf = unicode.GetBytes(pwd);
				for (i = 0; i < iterations; i++)
				{
					pwdHash = sha256.ComputeHash(pwdBuf);
					pwdBuf = pwdHash;
				}
				for (i = 0; i < Math.Min(PasswordBufferLength, pwdBuf.Length); i++)
				{
					_newPassword[i] = pwdBuf[i];
				}
			}
			_scsiResponse = new ScsiResponse();
		}
        public EncryptionPasswordCmd(byte[] data)
            : this(new MemoryStream(data))
        {
        }
        /// <summary>
        /// The password buffers are filled with raw Stream.Read, so if the stream ends early, the
        /// unread tail of a buffer stays zero.
        /// </summary>
        public EncryptionPasswordCmd(MemoryStream ms)
        {
            _header = new CommandHeader(ms);
            _scsiResponse = new ScsiResponse(ms);

            ConverterReader.Read(ms, ref _deviceUniqueID, 32);
            ConverterReader.Read(ms, ref _passwordLength);
			_oldPassword = new byte[PasswordBufferLength];
            ms.Read(_oldPassword, 0, PasswordBufferLength);
			_newPassword = new byte[PasswordBufferLength];
            ms.Read(_newPassword, 0, PasswordBufferLength);
        }
        #endregion

        #region Properties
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
            set { _deviceUniqueID = value; }
        }
        public byte[] NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; }
        }
        public byte[] OldPassword
        {
            get { return _oldPassword; }
            set { _oldPassword = value; }
        }
        public ushort PasswordLength
        {
            get { return _passwordLength; }
            set { _passwordLength = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Generate a block of bytes from this object.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();

            byte[] data = _header.ToBytes();
            ms.Write(data, 0, data.Length);

            data = _scsiResponse.ToBytes();
            ms.Write(data, 0, data.Length);

            ConverterWriter.Write(ms, _deviceUniqueID, 32);
            ConverterWriter.Write(ms, _passwordLength);
            // Each buffer is written as exactly 64 bytes. Arrays assigned through the setters must
            // hold at least that many bytes, or Write throws.
            ms.Write(_oldPassword, 0, PasswordBufferLength);
            ms.Write(_newPassword, 0, PasswordBufferLength);
            return ms.ToArray();
        }
        #endregion

    }
}
