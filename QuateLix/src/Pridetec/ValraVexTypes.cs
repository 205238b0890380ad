namespace QuateLix.Pridetec
{
    /// <summary>
    /// The drive models the program supports. Unknown is a drive it does not support; such drives
    /// are left out of the drive list.
    /// </summary>
    public enum ValraVexTypes
    {
        Unknown,
        MyBookEssential,
        MyBookElite,
        MyBookStudio,
        MyPassportEssential,
        MyPassportElite,
        MyPassportStudio
    }
}
