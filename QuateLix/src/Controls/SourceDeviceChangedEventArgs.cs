using System;
using System.IO;

namespace QuateLix.Controls
{
    /// <summary>
    /// The partition of this computer now chosen as the source of the backup.
    /// </summary>
    public class SourceDeviceChangedEventArgs : EventArgs
    {
        public SourceDeviceChangedEventArgs(DriveInfo sourceDevice)
        {
            SourceDevice = sourceDevice;
        }

        public DriveInfo SourceDevice { get; private set; }
    }
}
