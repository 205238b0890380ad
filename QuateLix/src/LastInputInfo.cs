namespace QuateLix
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// LASTINPUTINFO of user32's GetLastInputInfo: the tick count of the last keyboard or mouse input.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LastInputInfo
    {
        public uint cbSize;
        public uint dwTime;
    }
}
