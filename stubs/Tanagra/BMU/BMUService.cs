// Stand-in for the outside engine Tanagra: BMUService, the engine host, run in-process or as the service.
using System;
using System.Runtime.Remoting;
using Tanagra.DataClad;
using Tanagra.Utility;

namespace Tanagra.BMU
{
    /// <summary>
    /// DoOnStart starts an engine with the plans of the instance folder and publishes it at the URL of
    /// Gartelix.Client.GartelixEngineUrl ({user} = the user name) on the remoting channels of the process;
    /// DoOnStop pauses its plans and withdraws it.
    /// </summary>
    public class BMUService
    {
        private EngineController controller;
        private string url;

        public void DoOnStart()
        {
            url = AppSettingsManager.Instance.AppSettings["Gartelix.Client.GartelixEngineUrl"].Replace("{user}", Environment.UserName);
            controller = new EngineController();
            controller.Start();
            RemotingServices.Marshal(controller, url.Substring(url.IndexOf('/', url.IndexOf("//") + 2) + 1));
            ProxyEngineControllerFactory.Publish(url, controller);
        }

        public void DoOnStop()
        {
            controller.Stop();
            ProxyEngineControllerFactory.Withdraw(url);
            RemotingServices.Disconnect(controller);
        }
    }

    /// <summary>
    /// Would publish the engine's shared-folder file store on the client's channel; nothing in the
    /// stand-in serves it.
    /// </summary>
    public class FSStore2ProxyRegistrar
    {
    }

    /// <summary>
    /// Would send the maker the count of archived items; the stand-in sends nothing.
    /// </summary>
    public class UpdateMetricManager
    {
        public void Update()
        {
        }
    }
}
