using System.Runtime.InteropServices;

namespace QuateLix
{
    /// <summary>
    /// Win32 DEV_BROADCAST_VOLUME, the lParam of a volume arrival or removal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DevBroadcastVolume
    {
        public int dbcv_size;
        public int dbcv_devicetype;
        public int dbcv_reserved;
        public int dbcv_unitmask;
        public short dbcv_flags;
    }
}
