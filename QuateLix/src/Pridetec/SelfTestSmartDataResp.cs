/*
 * Reads the response buffer held by the base command type and decodes one status byte from it.
 */
using System.IO;

namespace QuateLix.Pridetec
{
    public class SelfTestSmartDataResp : SelfTestSmartDataCmd
    {
        public SelfTestSmartDataResp(string deviceUniqueId, int diagnosticId) : base(deviceUniqueId, diagnosticId) { }
        public SelfTestSmartDataResp(byte[] data)                             : base(data) {}
        public SelfTestSmartDataResp(MemoryStream ms)                         : base(ms) { }

        public byte[] SmartData { get { return _smartData; } }
        public int SelfTestStatus
        {
            get
            {
                // The high nibble is the status, so byte 0x25 gives 2.
                return _smartData[363] >> 4;
            }
        }

        public int PercentComplete
        {
            get
            {
                // Each unit of the low nibble takes off 10 percent, so 0x25 gives 100 - 5 × 10 =
                // 50.
                return (100 - (_smartData[363] & 0x0F) * 10);
            }
        }
    }
}
