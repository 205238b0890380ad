/*
 * Wraps the device's reply to a password command and parses it with the base stream layout. The
 * hashing constructor stays available, using the default iteration count because it passes 0.
 */
using System;
using System.Text;
using System.IO;

namespace QuateLix.Pridetec
{
	#region EncryptionPasswordResp
	/// <summary>
	/// EncryptionPasswordResp wraps a block of bytes
	/// returned by the device.
	/// </summary>
	public class EncryptionPasswordResp : EncryptionPasswordCmd
	{
		#region Constructors

		/// <summary>
		/// EncryptionPasswordResp constructor.
		/// </summary>
        public EncryptionPasswordResp(string deviceUniueId, 
										DeviceCommands command,
										string oldPassword,
										string newPassword)
            : base(deviceUniueId, command, oldPassword, newPassword, 0)
		{
		}
        public EncryptionPasswordResp(byte[] data)
            : base(data)
		{
		}
        public EncryptionPasswordResp(MemoryStream ms)
            : base(ms)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Shows only the header and the SCSI response, one per line. The device ID and both
        /// password buffers are left out.
        /// </summary>
        public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("{0}{1}", _header.ToString(), Environment.NewLine);
			sb.Append(_scsiResponse.ToString());

			return sb.ToString();
		}
		#endregion
	}
	#endregion
}
