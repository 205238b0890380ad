// Stand-in for the outside device library WDDM (also written PRIDETEC): connecting to the shares of a network drive (Windows WNet).
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WDDM.Utilities
{
    public static class NetworkUtilities
    {
        private const int RESOURCETYPE_DISK = 1;
        private const int CONNECT_UPDATE_PROFILE = 0x1;

        /// <summary>
        /// Connects local (a drive letter, or empty for none) to the share remote with the
        /// credentials of the current user; throws when Windows refuses.
        /// </summary>
        public static void NetUseAdd(string remote, string local)
        {
            NetUseAdd(remote, local, null, null);
        }

        public static void NetUseAdd(string remote, string local, string user, string password)
        {
            AddConnection(remote, local, user, password, 0);
        }

        /// <summary>
        /// As NetUseAdd, and Windows remembers the connection for the next sign-in.
        /// </summary>
        public static void NetUseSave(string remote, string local, string user, string password)
        {
            AddConnection(remote, local, user, password, CONNECT_UPDATE_PROFILE);
        }

        /// <summary>
        /// Shows the Windows dialog that maps a drive letter to the share unc.
        /// </summary>
        public static void MapNetworkShare(string unc, IntPtr hwndOwner)
        {
            NETRESOURCE resource = new NETRESOURCE();
            resource.dwType = RESOURCETYPE_DISK;
            resource.lpRemoteName = unc;

            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NETRESOURCE)));
            try
            {
                Marshal.StructureToPtr(resource, buffer, false);

                CONNECTDLGSTRUCT dialog = new CONNECTDLGSTRUCT();
                dialog.cbStructure = Marshal.SizeOf(typeof(CONNECTDLGSTRUCT));
                dialog.hwndOwner = hwndOwner;
                dialog.lpConnRes = buffer;

                int result = WNetConnectionDialog1(ref dialog);
                if (result != 0 && result != -1)
                    throw new Win32Exception(result);
            }
            finally
            {
                Marshal.DestroyStructure(buffer, typeof(NETRESOURCE));
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static void AddConnection(string remote, string local, string user, string password, int flags)
        {
            NETRESOURCE resource = new NETRESOURCE();
            resource.dwType = RESOURCETYPE_DISK;
            resource.lpRemoteName = remote;
            resource.lpLocalName = string.IsNullOrEmpty(local) ? null : local;

            int result = WNetAddConnection2(ref resource, password, user, flags);
            if (result != 0)
                throw new Win32Exception(result);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CONNECTDLGSTRUCT
        {
            public int cbStructure;
            public IntPtr hwndOwner;
            public IntPtr lpConnRes;
            public int dwFlags;
            public int dwDevNum;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(ref NETRESOURCE resource, string password, string user, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetConnectionDialog1(ref CONNECTDLGSTRUCT dialog);
    }
}
