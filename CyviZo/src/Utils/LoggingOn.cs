using System.Runtime.InteropServices;

namespace CyviZo.Utils
{
    class LoggingOn
    {
        const int RESOURCETYPE_ANY = 0;
        const int CONNECT_UPDATE_PROFILE = 0x00000001;
        
        [DllImport("mpr.dll", EntryPoint="WNetAddConnection2W", CharSet=CharSet.Unicode)]
        private static extern int WNetAddConnection2(ref NETRESOURCE lpNetResource, string lpPassword, string lpUsername, int dwFlags);

        // Explicitly uses username and password to "log on" to given resource (share on file server)
        public static LoginStatus PleaseLogin(string username, string password, string resource)
        {
            NETRESOURCE netResource = new NETRESOURCE();
            netResource.dwScope = RESOURCETYPE_ANY;
            netResource.dwType = RESOURCETYPE_ANY;
            netResource.dwDisplayType = RESOURCETYPE_ANY;
            netResource.dwUsage = RESOURCETYPE_ANY;
            netResource.lpLocalName = null;
            netResource.lpRemoteName = resource + "\0";
            netResource.lpComment = null;
            netResource.lpProvider = null;
                        
            int ret = WNetAddConnection2(ref netResource, password, username, CONNECT_UPDATE_PROFILE);

            return (ret == 0) ? LoginStatus.LoginOk : LoginStatus.LoginFailed;
        }
    }
}
