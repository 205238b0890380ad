namespace QuateLix
{
    /// <summary>
    /// The status codes the drive service puts in a reply's CommandHeader.Status.
    /// </summary>
    public enum PRIDETEC_Error_Definitions : uint
    {
        VELRARA_EXEC_SUCCESS = 0,
        /// <summary>The command is unknown or its bytes are not what it needs.</summary>
        VELRARA_INVALID_COMMAND = 1,
        /// <summary>No attached drive has the command's device id.</summary>
        VELRARA_DEVICE_NOT_FOUND = 2,
        /// <summary>The password is wrong, or the drive has none (or already has one).</summary>
        VELRARA_INVALID_PASSWORD = 3,
        /// <summary>The wrong passwords used up the tries; the drive takes none until it is turned
        /// off and on again, or erased.</summary>
        VELRARA_UNLOCK_EXCEEDED = 4,
        /// <summary>The drive is locked and its data can't be read.</summary>
        VELRARA_DEVICE_LOCKED = 5,
        /// <summary>The drive is already running a test, or its pass/fail check failed.</summary>
        VELRARA_SELFTEST_FAILED = 6
    }
}
