// Stand-in for the outside engine Tanagra: OLUtility, whether Outlook and a profile of it are on this computer.
using Microsoft.Win32;

namespace Tanagra.Interop
{
    public static class OLUtility
    {
        public enum OLProfile
        {
            Current
        }

        public static bool IsOutlookInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\Outlook"))
            {
                return key != null;
            }
        }

        /// <summary>
        /// The name of the default Outlook profile, or null when there is none.
        /// </summary>
        public static object GetOutlookInfo(OLProfile profile)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles"))
            {
                return key == null ? null : key.GetValue("DefaultProfile");
            }
        }
    }
}
