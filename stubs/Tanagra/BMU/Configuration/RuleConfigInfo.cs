// Stand-in for the outside engine Tanagra: RuleConfigInfo, the folder names used on every backup destination.
namespace Tanagra.BMU.Configuration
{
    public static class RuleConfigInfo
    {
        public static string GartelixFolder { get; set; }
        public static string GartelixCommonFolder { get; set; }
    }
}
