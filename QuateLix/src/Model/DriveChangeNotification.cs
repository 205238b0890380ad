namespace QuateLix.Model
{
    /// <summary>
    /// Win32 device change message and event codes.
    /// </summary>
    public static class DriveChangeNotification
    {
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
    }
}
