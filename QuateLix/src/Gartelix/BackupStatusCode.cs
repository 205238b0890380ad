namespace QuateLix.Gartelix
{
    /// <summary>
    /// What a backup view is told about the backup to its device.
    /// </summary>
    public enum BackupStatusCode
    {
        Started,
        Finished,
        Unavailable,
        DiskFull
    }
}
