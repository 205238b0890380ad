// Stand-in for the outside library WDIO (also written MIVIRIO): small helpers for names and shortcuts.
using System;
using System.Reflection;
using System.Text;

namespace WDIO
{
    public static class Utilities
    {
        /// <summary>
        /// The letters and digits of s, in order.
        /// </summary>
        public static string GetAlnum(string s)
        {
            StringBuilder alnum = new StringBuilder();
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c))
                    alnum.Append(c);
            }
            return alnum.ToString();
        }

        /// <summary>
        /// Writes the shortcut lnkPath to target through the Windows shell (WScript.Shell).
        /// </summary>
        public static void CreateDesktopShortcut(string target, string lnkPath, IntPtr hwndOwner)
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell", true);
            object shell = Activator.CreateInstance(shellType);
            object link = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { lnkPath });

            link.GetType().InvokeMember("TargetPath", BindingFlags.SetProperty, null, link, new object[] { target });
            link.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, link, null);
        }
    }
}
