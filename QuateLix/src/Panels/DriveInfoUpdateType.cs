namespace QuateLix.Panels
{
    /// <summary>
    /// What changed on the selected drive, so the drive settings panel redraws its picture.
    /// </summary>
    public enum DriveInfoUpdateType
    {
        RefreshAll,
        NormalState,
        LockedState,
        InvertedState,
        LockedInvertedState
    }
}
