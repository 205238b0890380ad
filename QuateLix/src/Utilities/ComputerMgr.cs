using System;
using System.Windows.Forms;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Facts about this computer.
    /// </summary>
    public static class ComputerMgr
    {
        public static string ComputerName
        {
            get { return Environment.MachineName; }
        }

        public static string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// A computer with a system battery counts as a laptop.
        /// </summary>
        public static bool IsLaptop()
        {
            return SystemInformation.PowerStatus.BatteryChargeStatus != BatteryChargeStatus.NoSystemBattery;
        }
    }
}
