/*
 * Hosts a Windows service that sets up .NET Remoting from a configuration file when it starts.
 * Main initializes the logger and hands the service to the service control manager. OnStart loads
 * the remoting settings, and OnStop only records the stop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.ServiceProcess;
using CyviZo.Logging;

namespace RemoteServerService
{
    internal class QuateLixBackgroundService : ServiceBase
    {
        private System.ComponentModel.Container components;

        public QuateLixBackgroundService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The logger is initialized before Run because OnStart and OnStop log through it. Run
        /// blocks until the service stops, and any exception it throws is logged, not rethrown.
        /// </summary>
        private static void Main()
        {
            try
            {
                Logger.InitializeLogger();
                Logger.LogInfo("**********************Logger initialized(new instance of QuateLixBackgroundService)*******************");
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[]
                {
                    new QuateLixBackgroundService()
                };
                Run(ServicesToRun);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to register the service" + ex.Message + " " + ex.StackTrace);
            }
        }

        private void InitializeComponent()
        {
            this.ServiceName = "QuateLixBackgroundService";

        }
   
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected override void OnStart(string[] args)
        {
            try
            {
                Logger.LogInfo("Configuring Remote Server...");
                // The config path is built from the folder of the running executable, not the
                // working directory. The false argument is the ensureSecurity flag.
                RemotingConfiguration.Configure(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\QuateLixBackgroundService.exe.config", false);
                Logger.LogInfo("Done configuring.");
                EventLog.WriteEntry("QuateLix Background Service Started!", EventLogEntryType.Information);
            }
            catch (Exception e)
            {
                // Failures are caught here, so OnStart returns normally and the service keeps
                // running without remoting configured.
                Logger.LogError("Service Start failure: " + e.Message + " " + e.StackTrace);
                EventLog.WriteEntry("Problem starting Nimbus Background Service :" + e.Message + e.StackTrace, EventLogEntryType.Error);
            }
        }

        protected override void OnStop()
        {
            EventLog.WriteEntry("QuateLix Background Service Stopped!", EventLogEntryType.Information);
            Logger.LogInfo("QuateLix Background Service Stopped!");
        }
    }
}
