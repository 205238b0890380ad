using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    #region EncryptionGetStatusResp
    /// <summary>
    /// EncryptionGetStatusResp wraps a block of bytes
    /// returned by the device.
    /// </summary>
	public class EncryptionGetStatusResp : EncryptionGetStatusCmd
    {
        #region Constructors

        /// <summary>
        /// EncryptionGetStatusResp constructor.
        /// </summary>
        public EncryptionGetStatusResp(byte[] data)
            : base(data)
        {
        }
		public EncryptionGetStatusResp(MemoryStream ms)
			: base(ms)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Takes the password length from the capabilities block of the reply.
        /// </summary>
        public ushort PasswordLength
        {
            get { return _encryptionCapabilitiesStatus.PasswordLength; }
        }
        #endregion
    }
    #endregion
}
