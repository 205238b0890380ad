using System;
using QuateLix.Pridetec;

namespace QuateLix.Controls
{
    /// <summary>
    /// The drive now chosen as the destination of the backup, or null when none is.
    /// </summary>
    public class DestinationDeviceChangedEventArgs : EventArgs
    {
        public DestinationDeviceChangedEventArgs(ValraVex destinationDevice)
        {
            DestinationDevice = destinationDevice;
        }

        public ValraVex DestinationDevice { get; private set; }
    }
}
