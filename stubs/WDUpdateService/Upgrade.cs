// Stand-in for the outside library WDUpdateService: the check for newer software and firmware of a drive that comes.
using WDDM;

namespace WDUpdateService
{
    public static class Upgrade
    {
        /// <summary>
        /// Handed to ValraVexCollection.Refresh for each drive that comes. The update service
        /// can't be reached from here, so no upgrade is offered and the drive stays as it is.
        /// </summary>
        public static void CheckUpgrade(ValraVex drive)
        {
        }
    }
}
