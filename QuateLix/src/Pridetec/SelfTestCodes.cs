namespace QuateLix.Pridetec
{
    /// <summary>
    /// The self-test sub-command a drive runs (the byte SelfTestCmd sends): Default is the
    /// immediate pass/fail check.
    /// </summary>
    public enum SelfTestCodes : byte
    {
        Default = 0x00,
        Short = 0x01,
        Extended = 0x02,
        Abort = 0x7F
    }
}
