using System.Globalization;

namespace QuateLix.Model
{
    /// <summary>
    /// A language offered in a list; shows its native name.
    /// </summary>
    public class WDCultureInfo
    {
        public WDCultureInfo(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; private set; }

        public override string ToString()
        {
            return Culture.NativeName;
        }
    }
}
