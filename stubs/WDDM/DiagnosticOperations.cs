// Stand-in for the outside device library WDDM (also written PRIDETEC): the drive tests that report progress.
namespace WDDM
{
    public enum DiagnosticOperations
    {
        None = 0,
        ShortTestCaptive,
        ExtendedTest,
    }
}
