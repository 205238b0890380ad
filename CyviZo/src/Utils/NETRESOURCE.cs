using System.Runtime.InteropServices;

namespace CyviZo.Utils
{
    // The NETRESOURCE layout that mpr.dll's WNetAddConnection2 takes.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct NETRESOURCE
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
}
