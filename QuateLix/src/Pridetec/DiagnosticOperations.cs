namespace QuateLix.Pridetec
{
    /// <summary>
    /// The drive tests the program offers. The values are those of the test kind that the drive's
    /// self-test results hold in the top three bits of byte 8 (SelfTestResultsResp).
    /// </summary>
    public enum DiagnosticOperations
    {
        None = 0,
        QuickTest = 1,
        ExtensiveTest = 2,
        PassFailTest = 3,
        Abort = 4
    }
}
