namespace QuateLix.Model
{
    /// <summary>
    /// The drive and volume an erase works on.
    /// </summary>
    public class FormatDriveData
    {
        public FormatDriveData(string deviceUniqueId, string volumeName)
        {
            DeviceUniqueId = deviceUniqueId;
            VolumeName = volumeName;
        }

        public string DeviceUniqueId { get; private set; }
        public string VolumeName { get; private set; }
    }
}
