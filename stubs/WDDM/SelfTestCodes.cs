// Stand-in for the outside device library WDDM (also written PRIDETEC): the self-test a drive runs (ATA sub-command numbers).
namespace WDDM
{
    public enum SelfTestCodes : byte
    {
        short_test = 0x01,
        extended_test = 0x02,
        shorttest_captive = 0x81,
    }
}
