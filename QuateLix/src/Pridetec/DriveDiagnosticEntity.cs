using QuateLix.Pridetec;

namespace QuateLix.Model
{
    /// <summary>
    /// A drive test under way: the drive and the self-test it runs.
    /// </summary>
    public class DriveDiagnosticEntity
    {
        public string DeviceUniqueId { get; set; }
        public SelfTestCodes Code { get; set; }
    }
}
