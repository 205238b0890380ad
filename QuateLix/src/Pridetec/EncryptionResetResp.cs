/*
 * Response for an encryption reset, reusing the command's three constructors and adding no
 * members.
 */
namespace QuateLix.Pridetec
{
	using System.IO;

	public class EncryptionResetResp : EncryptionResetCmd
	{
		public EncryptionResetResp(string deviceUniqueId): base(deviceUniqueId)
		{}

		public EncryptionResetResp(byte[] data) : base(data)
		{}

		public EncryptionResetResp(MemoryStream ms) : base(ms)
		{}
	}
}
