/*
 * Response form of the configuration page transfer; each constructor passes its arguments
 * unchanged to the command base class.
 */
namespace QuateLix.Pridetec
{
	using System.IO;

	public class DeviceConfigurationPageXferResp : DeviceConfigurationPageXferCmd
	{
		public DeviceConfigurationPageXferResp(string deviceUniqueId, int pageCode, bool isRead) : base(deviceUniqueId, pageCode, isRead)
		{}

		public DeviceConfigurationPageXferResp(byte[] data) : base(data)
		{}

		public DeviceConfigurationPageXferResp(MemoryStream ms) : base(ms)
		{}
	}
}
