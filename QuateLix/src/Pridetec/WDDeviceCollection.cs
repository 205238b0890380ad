using System.Collections.Generic;
using QuateLix.Pridetec;

namespace QuateLix.Collections
{
    /// <summary>
    /// The attached drives by serial number.
    /// </summary>
    public class WDDeviceCollection : Dictionary<string, WDDevice>
    {
        /// <summary>
        /// Gathers the volumes into their drives.
        /// </summary>
        public static WDDeviceCollection FromDriveArray(ValraVex[] volumes)
        {
            WDDeviceCollection devices = new WDDeviceCollection();
            foreach (ValraVex volume in volumes)
            {
                WDDevice device;
                if (!devices.TryGetValue(volume.SerialNumber, out device))
                {
                    device = new WDDevice();
                    devices.Add(volume.SerialNumber, device);
                }
                device.Add(volume);
            }
            return devices;
        }
    }
}
