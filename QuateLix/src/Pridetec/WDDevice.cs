using System.Collections.Generic;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// One attached drive: its volumes, in the order the drive service lists them.
    /// </summary>
    public class WDDevice : List<ValraVex>
    {
        public int NumberOfVolumes
        {
            get { return Count; }
        }
    }
}
