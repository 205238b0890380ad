using System.IO;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
	#region ChangeStandbyTimerResp
	/// <summary>
	/// ChangeStandbyTimerResp wraps a block of bytes
	/// returned by the device.
	/// </summary>
	public class ChangeStandbyTimerResp : ChangeStandbyTimerCmd
	{
		#region Constructors

		/// <summary>
		/// ChangeStandbyTimerResp constructor.
		/// </summary>
		public ChangeStandbyTimerResp(
			string deviceUniqueId,
			uint standbyTime)
			: base(deviceUniqueId, standbyTime)
		{
		}
        /// <summary>
        /// Parses the bytes returned by the device using the base layout.
        /// </summary>
        public ChangeStandbyTimerResp(byte[] data)
            : base(data)
		{
		}

        public ChangeStandbyTimerResp(MemoryStream ms)
            : base(ms)
        {
        }
        #endregion
	}
	#endregion
}
