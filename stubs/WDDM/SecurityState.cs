// Stand-in for the outside device library WDDM (also written PRIDETEC): the lock state of a drive.
namespace WDDM
{
    /// <summary>
    /// The lock state of a drive: 0 no password, 1 password set and unlocked, 2 locked.
    /// </summary>
    public enum SecurityState
    {
        OFF = 0,
        ON_Unlocked = 1,
        ON_Locked = 2,
    }
}
