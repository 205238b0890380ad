/*
 * Wraps a single BMUClient for callers. Init or InitRemote creates a new client each time and
 * starts it locally or remotely; InitRemote returns that start-up result. GetClient returns null
 * until one of them has run, and DeInit needs that client. DeInitRemote does nothing.
 */
using System.Security;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Threading;
using Tanagra.Utility;
using Tanagra.BMU;
using Tanagra.DataClad;
using Tanagra.DataClad.Utility;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.UI;
using Tanagra.Interop;
using Tanagra.DataClad.DataAccess;

namespace Gartelix.API
{
   /// <summary>
   /// Code access security demands full trust from any subclass and from any caller linking to this
   /// class.
   /// </summary>
   [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    public class GartelixAPI
    {
        #region Private member variables

        private BMUClient bmuClient;

        #endregion
      
        #region Constructor

        public GartelixAPI()
        {
        }
        #endregion

        public BMUClient GetClient()
        {
            return bmuClient;
        }

        #region Basic Monitor Unit methods

        public void Init(string destinationSubFolderName)
        {
            // The ConfigManager singleton is fetched before the client is created; the local
            // variable is not used afterwards.
            ConfigManager m_configManager = ConfigManager.Instance;
            bmuClient = new BMUClient(); 
            bmuClient.Init(destinationSubFolderName);
        }

        public void DeInit()
        {
            // Requires an earlier Init or InitRemote; the client reference is kept after exit.
            bmuClient.DoExit();
        }

        #endregion
     
        #region Services Monitor Unit methods

        public bool InitRemote(string destinationSubFolderName)
        {
            ConfigManager m_configManager = ConfigManager.Instance;
            bmuClient = new BMUClient();
            // A false result is passed straight back; bmuClient still holds the new client either
            // way.
            return bmuClient.InitRemote(destinationSubFolderName);
        }

        public void DeInitRemote()
        {
        }

        #endregion



    }
}
