using System.Runtime.InteropServices;

namespace CyviZo.Utils
{
    public struct Win32LastInputInfo
    {
        public uint cbSize;
        public int dwTime;

        public static readonly int SizeOf = Marshal.SizeOf(typeof(Win32LastInputInfo));
    }

}
