/*
 * Reads self-test results from the _testResults bytes of the command base class. Byte 8 packs the
 * self-test command in its top three bits and a status in its low four bits.
 */
namespace QuateLix.Pridetec
{
	using System.IO;
	using System.Text;

	public class SelfTestResultsResp : SelfTestResultsCmd
	{
		public SelfTestResultsResp(string deviceUniqueId): base(deviceUniqueId)
		{}

		public SelfTestResultsResp(byte[] data) : base(data)
		{}

		public SelfTestResultsResp(MemoryStream ms) : base(ms)
		{}

		public DiagnosticOperations SelfTestCommand
		{
			get
			{
				DiagnosticOperations op = DiagnosticOperations.None;
				// For 0xA3 the shift gives 5, cast to DiagnosticOperations; bit 4 is ignored.
				int selfTestCommand = _testResults[8] >> 5;
				op = (DiagnosticOperations)selfTestCommand;
				return op;
			}
		}

		public int TestStatus
		{
			get
			{
				return _testResults[8] & 0x0f;
			}
		}

		public bool IsTestInProgress
		{
			get
			{
				// A status nibble of 0x0F marks a running test.
				return ((_testResults[8] & 0x0f) == 0x0f) ? true: false;
			}
		}

		/// <summary>
		/// Formats bytes 0 to 19 as "0xNN " hex pairs.
		/// </summary>
		public string FirstTwentyBytes
		{
			get
			{
				StringBuilder sb = new StringBuilder(1024);

				for (int i = 0; i < 20; i++)
				{
					sb.AppendFormat("0x{0:X2} ", _testResults[i]);
				}

				return sb.ToString();
			}
		}
	}
}
