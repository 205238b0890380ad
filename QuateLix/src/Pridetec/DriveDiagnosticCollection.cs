using System.Collections.Generic;
using QuateLix.Model;

namespace QuateLix.Collections
{
    /// <summary>
    /// The drive tests under way.
    /// </summary>
    public class DriveDiagnosticCollection : List<DriveDiagnosticEntity>
    {
        /// <summary>
        /// The test of the drive, or null.
        /// </summary>
        public DriveDiagnosticEntity Find(string deviceUniqueId)
        {
            return Find(entity => entity.DeviceUniqueId == deviceUniqueId);
        }

        public void Remove(string deviceUniqueId)
        {
            RemoveAll(entity => entity.DeviceUniqueId == deviceUniqueId);
        }
    }
}
