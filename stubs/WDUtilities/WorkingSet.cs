// Stand-in for the outside library WDUtilities (also written DalreZo): giving unused memory back to the system.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WDUtilities
{
    public static class WorkingSet
    {
        /// <summary>
        /// Collects the garbage, then trims the process's working set (on Windows).
        /// </summary>
        public static void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            try
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumSize, IntPtr maximumSize);
    }
}
