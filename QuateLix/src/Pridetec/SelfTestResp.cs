/*
 * Represents a self-test response that adds no fields of its own, and every constructor hands its
 * arguments straight to the self-test command base class.
 */
using System.IO;

namespace QuateLix.Pridetec
{
    public class SelfTestResp: SelfTestCmd
    {
        public const int SelfTestResponseStructSize = 107;

        #region Constructors

        public SelfTestResp(string deviceUniqueId, SelfTestCodes testCode)
            :base(deviceUniqueId, testCode)
        {

        }

        /// <summary>
        /// Wraps the raw bytes in a MemoryStream so they go through the same base stream
        /// constructor as the stream overload.
        /// </summary>
        public SelfTestResp(byte[] data)
            : base(new MemoryStream(data))
        {
        }

        public SelfTestResp(MemoryStream ms)
            :base(ms)
        {
        }

        #endregion

       
    }
}
