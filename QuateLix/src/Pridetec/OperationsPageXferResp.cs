/*
 * Response form of OperationsPageXferCmd, built from a device ID with both base flags false, a
 * byte array or a memory stream.
 */
using System.IO;

namespace QuateLix.Pridetec
{
    public class OperationsPageXferResp : OperationsPageXferCmd
    {
        public OperationsPageXferResp(string deviceUniqueId)
            : base(deviceUniqueId, false, false)
        {
        }
        public OperationsPageXferResp(byte[] data)
            : base(data)
        {
        }
        public OperationsPageXferResp(MemoryStream ms)
            : base(ms)
        {
        }
    }
}
