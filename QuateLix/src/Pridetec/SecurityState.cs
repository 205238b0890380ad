namespace QuateLix.Pridetec
{
    /// <summary>
    /// The lock status byte of a drive's encryption status (0 no password, 1 password set and
    /// unlocked, 2 locked), and the two values EncryptionCapabilitiesStatus gives when the byte is
    /// not read or not one of these.
    /// </summary>
    public enum SecurityState
    {
        OFF = 0,
        ON_Unlocked = 1,
        ON_Locked = 2,
        Invalid = 0x100,
        Unrecognized = 0x101
    }
}
