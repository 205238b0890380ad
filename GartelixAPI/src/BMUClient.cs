/*
 * Sets up and runs the client side of the backup engine. Init prepares logging, data folders and a
 * preferences file, starts a metric update on its own thread, then runs BMUClient_Load: it
 * registers an IPC remoting channel, hosts a BMUService in this process, gets the engine
 * controller proxy from a configured URL and hooks every message sink controller's events.
 * InitRemote instead only connects to an engine at that URL and reports whether it is usable. Most
 * behaviour branches on mProductLevel: only the level that LoadSettings logs as PRO gets pause
 * scheduling, while other levels remove rules whose description starts with a UNC prefix and
 * record that scheduled backups are unsupported. DoShutdown pauses the whole engine, then stops
 * either the hosted service or the Windows service.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Text;

using Tanagra.Utility;
using Tanagra.DataClad;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.Utility;
using Tanagra.BMU;
using Tanagra.BMU.Configuration;

namespace Gartelix.API
{
    /// <summary>
    /// Backup Manager Utility.  BMU
    /// </summary>
    [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
    public class BMUClient : System.IDisposable
    {
        #region Variables
        /// <summary>
        /// Set by Dispose(bool) and never cleared; once true, DoSuspendAllBackups returns at once,
        /// and a repeated Dispose call returns early.
        /// </summary>
        private bool IsDisposed;

        /// <summary>
        /// Filled from the Branding singleton by the constructor, as is mCompanyName below.
        /// </summary>
        public string mProductName;
        private string mCompanyName;
        /// <summary>
        /// Created in InitializeRemoting; stays null if that constructor throws a SocketException
        /// or RemotingException, which are logged there.
        /// </summary>
        private FSStore2ProxyRegistrar mFSStoreProxyRegistrar = null;
        /// <summary>
        /// Engine proxy set by AttachToRemoteController or AttachToRemoteBackupController. Many
        /// methods below dereference it without a check, so Init or InitRemote has to run before
        /// them.
        /// </summary>
        private IEngineController mEngineController = null;
        /// <summary>
        /// Windows service handle that DoStopService refreshes and stops; DoShutdown uses it only
        /// when no in-process BMUService exists.
        /// </summary>
        private ServiceController mBMUServiceController = null;
        /// <summary>
        /// Supplies the SentTo.Text and BackUpFailed.Text format strings that
        /// MessageSinkController_OnProcessingFinish fills with a file name and a sink name.
        /// </summary>
        private ResourceManager resourcesFormStrings = new ResourceManager("Gartelix.API.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
        /// <summary>
        /// Set by doInit to the number of message sink controllers present at the end of loading;
        /// later sink additions do not update it.
        /// </summary>
        private int mBackupPlans = 0;
        /// <summary>
        /// When true, AttachToBackupController creates and starts a BMUService in this process
        /// before it asks for the controller proxy.
        /// </summary>
        private bool bInProcService = true;
        /// <summary>
        /// Null unless the service is hosted in-process; DoShutdown chooses between DoOnStop and
        /// DoStopService by testing it.
        /// </summary>
        private BMUService mBMUService = null;
        /// <summary>
        /// Set to true when the in-process service starts, and cleared again by DoStartUpTasks.
        /// </summary>
        private bool mStoppedService = false;
        /// <summary>
        /// Built when the object is constructed from the CurrentUICulture app setting, so a missing
        /// or unknown culture name makes the constructor throw. It formats logged times and becomes
        /// the UI culture for resource lookups in OnProcessingFinish.
        /// </summary>
        private CultureInfo ci = new CultureInfo(AppSettingsManager.Instance.AppSettings["CurrentUICulture"]);

        /// <summary>
        /// "0" is the standard level and the default. LoadSettings replaces it with the configured
        /// value, and many methods compare it against the value logged as PRO.
        /// </summary>
        private string mProductLevel = "0";

        /// <summary>
        /// Changed by UpdateStatus only on a 0 to 1 or 1 to 0 change in controller count.
        /// </summary>
        private int mLastControllerCount = 0;
        private RegistryConfigInfo mRegistry = RegistryConfigInfo.Instance;
        /// <summary>
        /// Empty until LoadSettings reads the PauseInitialBackup preference. config_ProviderCreated
        /// acts only on exactly bool.TrueString or bool.FalseString; any other value, empty
        /// included, takes neither branch.
        /// </summary>
        private string mPauseInitialBackup = string.Empty;
        #endregion

        /// <summary>
        /// Only branding happens here; there is no engine, channel or service until Init or
        /// InitRemote is called.
        /// </summary>
        public BMUClient()
        {
            DoBranding();
        }

        private void DoBranding()
        {
            Branding brand = Branding.Instance;
            this.mProductName = brand.GetName(Branding.NameType.Product);
            this.mCompanyName = brand.GetName(Branding.NameType.Company);
        }

        /// <param name="destinationSubFolderName">Name of the destination sub folder (spaces are replaced by underscores)</param>
        public void Init(string destinationSubFolderName)
        {
            // Get executable name
            string logFileName = Path.GetFileName(Application.ExecutablePath) + ".log";
            // The log listener is named after the executable plus ".log", so "app.exe" logs to
            // "app.exe.log".
            DBG.AddListener(logFileName);
            DBG.PrintHeader = true;

            // Thread.Name can be assigned only once, so the main thread is named only if nobody
            // has named it yet.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "Main";
            }

            // A null or empty name keeps the current static folder settings. Otherwise spaces
            // become underscores: "My Backup" gives "My_Backup" and the common folder
            // "My_BackupCommon".
            if (!String.IsNullOrEmpty(destinationSubFolderName))
            {
                RuleConfigInfo.GartelixFolder = destinationSubFolderName.Replace(' ', '_');
                RuleConfigInfo.GartelixCommonFolder = RuleConfigInfo.GartelixFolder + "Common";
            }

            // Both folders are created under the product data path before any later step writes
            // instance or log files into them.
            string dataPath = Branding.GetProductDataPath();
            string instanceDir = Path.Combine(dataPath, "instances");
            string logDir = Path.Combine(dataPath, "logs");

            if (!Directory.Exists(instanceDir))
            {
                Directory.CreateDirectory(instanceDir);
            }

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            // The preferences file is copied from the executable's folder only when no copy exists
            // yet, so a user's edited file is never overwritten. A failed copy is logged and
            // initialization goes on without it.
            string prefFile = Path.Combine(dataPath, "rssuserprefs.xml");
            if (!File.Exists(prefFile))
            {
                try
                {
                    string binPath = Path.GetDirectoryName(Application.ExecutablePath);
                    File.Copy(Path.Combine(binPath, "rssuserprefs.xml"), prefFile);
                }
                catch (Exception e)
                {
                    DBG.ERROR("### BMUMonitorApp::Main() - Error copying " + prefFile + " - " + e.ToString());
                }
            }

            // Runs only after the folders and preferences above exist, because loading reads and
            // writes files under the data path.
            doInit();
         }

        /// <summary>
        /// The metric thread is started and not joined, so it runs alongside the load sequence and
        /// may finish after it.
        /// </summary>
        private void doInit()
        {
            // First, update backup archived items metric manager
            Thread t = new Thread(new ThreadStart(UpdateMetric));
            t.Start();

            // Load remoting settings
            BMUClient_Load();

            // Relies on AttachToBackupController, called inside BMUClient_Load, having set
            // mEngineController. A missing engine URL throws before this line is reached.
            BackupPlans = EngineController.EnumMessageSinkControllers().Length;
        }

        /// <summary>
        /// Repeats Init's logging and folder-name setup, but creates no data folders, copies no
        /// preferences, registers no remoting channel and starts no in-process service; it only
        /// connects to an engine that is already running.
        /// </summary>
        public bool InitRemote(string destinationSubFolderName)
        {
            // Get executable name
            string logFileName = Path.GetFileName(Application.ExecutablePath) + ".log";
            DBG.AddListener(logFileName);
            DBG.PrintHeader = true;

            if (!String.IsNullOrEmpty(destinationSubFolderName))
            {
                RuleConfigInfo.GartelixFolder = destinationSubFolderName.Replace(' ', '_');
                RuleConfigInfo.GartelixCommonFolder = RuleConfigInfo.GartelixFolder + "Common";
            }

            // Get controller URL
            string controllerURL = AppSettingsManager.Instance.AppSettings["Gartelix.Client.GartelixEngineUrl"];
            // A missing URL throws ConfigurationErrorsException rather than returning false, so
            // callers of InitRemote have to handle both.
            if (controllerURL == null)
            {
                throw new ConfigurationErrorsException("Missing setting in ConfigManager.xml for GartelixEngineUrl");
            }
            // Each "{user}" placeholder in the configured URL becomes Environment.UserName, which
            // gives every Windows user their own engine endpoint.
            controllerURL = controllerURL.Replace("{user}", Environment.UserName);

            return AttachToRemoteBackupController(controllerURL);
        }

        /// <summary>
        /// Returns false when the engine reports Disabled or when querying its status throws.
        /// mEngineController keeps the proxy in both false cases.
        /// </summary>
        private bool AttachToRemoteBackupController(string controllerURL)
        {
            mEngineController =	((EngineControllerFactory)ProxyEngineControllerFactory.Instance).GetEngineController(controllerURL);

            try
            {
                // Only the low seven bits of the status take part in the comparison; any bits
                // above them are ignored.
                if (((int)mEngineController.GetStatus() & 0x7F) == (int)StatusCode.Disabled)
                {
                    return false;
                }
            }
            catch (Exception e) // occurs if BMU not running (and no remote handler)
            {
                DBG.ERROR("### RestoreWizard::AttachToRemoteController() - " + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The order matters. RemoveObsoleteBackupRulesFile runs before LoadProcessingRules, so a
        /// rules file it deletes is never loaded. AttachToServices has to come before
        /// LoadProcessingRules, UpdateStatus, CheckBackupPlans and CheckReVerify, because
        /// CheckRules, UpdateStatus and CheckReVerify call mEngineController.
        /// </summary>
        private void BMUClient_Load()
        {
            DBG.INFO("BMUClient_Load() - Beginning initialization");
            DBG.INFO("BMUClient_Load() - Removing BackupRules.xml if no active instance exists");
            RemoveObsoleteBackupRulesFile();

            DBG.INFO("BMUClient_Load() - Loading Settings");
            LoadSettings();

            DBG.INFO("BMUClient_Load() - Initializing Remoting");
            InitializeRemoting();

            DBG.INFO("BMUClient_Load() - Attaching to services");
            AttachToServices();

            DBG.INFO("BMUClient_Load() - Loading Processing Rules");
            LoadProcessingRules();

            DBG.INFO("BMUClient_Load() - Doing Startup Tasks");
            DoStartUpTasks();

            DBG.INFO("BMUClient_Load() - Updating Status");
            UpdateStatus();

            DBG.INFO("BMUClient_Load() - Checking backup plans");
            CheckBackupPlans();

            DBG.INFO("BMUClient_Load() - Checking for Re-Verify");
            CheckReVerify();
        }

        /// <summary>
        /// If any provider is removing its destination or copying its manifest, this only logs and
        /// returns without shutting down, so the caller has to call DoExit again later. The check
        /// stops at the first busy provider.
        /// </summary>
        public void DoExit()
        {
            bool bExit = true;

            foreach (IMessageSinkController msc in EngineController.EnumMessageSinkControllers())
            {
                IBackupProvider bp = (IBackupProvider)msc.GetProvider();
                if (bp.IsRemovingDestination() || bp.IsCopyingManifest())
                {
                    bExit = false;
                    break;
                }
            }

            if (!bExit)
            {
                DBG.INFO("BMUClient::DoExit() - Waiting to exit...");
                return;
            }

            ConfirmExit();
        }

        /// <summary>
        /// The single path from DoExit to DoShutdown, taken only after no provider is busy.
        /// </summary>
        private void ConfirmExit()
        {
            DBG.INFO("BMUClient::ConfirmExit() - Exit Menu item selected.  Exiting...");
            DoShutdown();
        }

        /// <summary>
        /// Every exception is logged and none is rethrown, so the caller always gets control back
        /// and can exit, even if stopping the service failed.
        /// </summary>
        public void DoShutdown()
        {
            try
            {
                // We'll always suspend all backups, because the monitor app doesn't exist.  No harm, and we can always resume the ones we were going to closeout anyway
                DoSuspendAllBackups();

                // Stop the service
                if (mBMUService != null)
                {
                    DBG.INFO("BMUClient::DoShutdown() - Stopping BMUService");
                    // For an in-process service, DoOnStop is called directly instead of going
                    // through the Service Control Manager.
                    mBMUService.DoOnStop();
                }
                else
                {
                    DBG.INFO("BMUClient::DoShutdown() - Stopping BMUServiceController");
                    DoStopService();
                }
            }
            catch (System.ObjectDisposedException ode)
            {
                DBG.INFO("BMUClient::DoShutdown() - Oject already disposed, exit app - " + ode.ToString());
            }
            catch (Exception ex)
            {
                DBG.ERROR("### BMUClient::DoShutdown() - Exception, exit app - " + ex.ToString());
            }
            finally
            {
                DBG.INFO("BMUClient::DoShutdown() - Exiting AutoBackup");
            }
        }

        /// <summary>
        /// Returns true if the service was already stopped, or if it reaches Stopped after leaving
        /// StopPending. Any other final status, or an exception, gives false. DoShutdown does not
        /// look at the result.
        /// </summary>
        private bool DoStopService()
        {
            bool success = false;

            try
            {
                mBMUServiceController.Refresh();
                if (mBMUServiceController.Status == ServiceControllerStatus.Stopped)
                {
                    success = true;
                }
                else
                {
                    mBMUServiceController.Stop();
                    // The do-while always sleeps at least once, so a stop costs at least two
                    // seconds. It polls every two seconds with no upper bound, for as long as the
                    // status stays StopPending.
                    do
                    {
                        DBG.INFO("BMUClient::DoStopService() - Waiting for Service to stop...");

                        Thread.Sleep(2000);

                        mBMUServiceController.Refresh();
                    } while (mBMUServiceController.Status == ServiceControllerStatus.StopPending);

                    // If went to StopPending --> Stopped, it stopped.
                    if (mBMUServiceController.Status == ServiceControllerStatus.Stopped)
                    {
                        success = true;
                        DBG.INFO("BMUClient::DoStopService() - Service stopped");
                    }
                    else
                    {
                        DBG.ERROR("### BMUClient::DoStopService() - Failed to stop service");
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("### BMUClient::DoStopService() - " + e.ToString());
            }

            return success;
        }

        /// <summary>
        /// Must run before LoadProcessingRules, because it points
        /// ProcessingRulesManager.PathToRules at BackupRules.xml in the app data folder.
        /// </summary>
        private void LoadSettings()
        {
            ProcessingRulesManager.PathToRules = ConfigManager.Instance.AppDataPath("BackupRules.xml");

            mProductLevel = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Config, "ProductInfo", "ProductLevel", "0");
            // Only the three known values are logged. Any other value stays in mProductLevel
            // unchanged and counts as neither standard nor PRO, so OnStatusChanged's idle handling
            // and the tagging check in OnMessageSinkAdded still run for it.
            switch (mProductLevel)
            {
                case "0":
                    DBG.INFO("BMUClient::LoadSettings() - Product level = STANDARD");
                    break;
                case "830646B3-284E-416b-879A-A56CB8DD5470":
                    DBG.INFO("BMUClient::LoadSettings() - Product level = PREMIUM");
                    break;
                case "33E4843A-9FFD-4696-B776-17479D844DC4":
                    DBG.INFO("BMUClient::LoadSettings() - Product level = PRO");
                    break;
                default:
                    break;
            }

            // An empty result means the user has never chosen whether to pause the first backup of
            // a new plan.
            mPauseInitialBackup = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Preferences, "Setting", "PauseInitialBackup", String.Empty);
            DBG.INFO("BMUClient::LoadSettings() - Always pause initial backup = " + (mPauseInitialBackup == String.Empty ? "Need to prompt user" : mPauseInitialBackup));

            // The ID is looked up in the registry first, then in the config's User/AnonymousId,
            // and is created as a new GUID only if both are empty. It is written to the registry
            // only when the registry had none, so it stays the same across runs.
            string anonID = (string)mRegistry.GetValue("AnonymousID", string.Empty);
            if (anonID == string.Empty)
            {
                anonID = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Config, "User", "AnonymousId", String.Empty);
                if (anonID == String.Empty)
                {
                    anonID = Guid.NewGuid().ToString();
                }
                mRegistry.SetValue("AnonymousID", anonID);
            }
        }

        /// <summary>
        /// For remoting
        /// </summary>
        private void InitializeRemoting()
        {
            // Setup remoting channel for locally published 
            // BMU service and Shared Folders store.

            BinaryServerFormatterSinkProvider svrProv = new BinaryServerFormatterSinkProvider();
            // TypeFilterLevel.Full lets the server-side binary formatter deserialize every type.
            // .NET Remoting needs this to pass delegates and object references, such as the event
            // subscriptions made in AttachToBackupController.
            svrProv.TypeFilterLevel=TypeFilterLevel.Full;

            BinaryClientFormatterSinkProvider clntProv =
                new BinaryClientFormatterSinkProvider();

            IDictionary props = new Hashtable();
            // The same setting names both the channel and the IPC pipe, so the channel name the
            // remoting setup uses is the pipe name too.
            props["name"] = AppSettingsManager.Instance.AppSettings.Get("Gartelix.Client.RemotingName");
            props["portName"] = AppSettingsManager.Instance.AppSettings.Get("Gartelix.Client.RemotingName");

            string accountName;
            using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
            {
                SecurityIdentifier si = currentIdentity.User;
                accountName = si.Translate(typeof(NTAccount)).ToString();
            }
            props["authorizedGroup"] = accountName;
            // Turns off exclusive ownership of the pipe when it is created.
            props["exclusiveAddressUse"] = false;

            DBG.INFO("BMUClient::InitializeRemoting() - Remoting channel/port name = " + props["name"].ToString() + ", Account name = " + accountName);

            // OK -- Create the channel, providing formatters for Remoting/Security
            IpcChannel c = new IpcChannel(props, clntProv, svrProv);
            // Passing false registers the channel without the remoting layer's own security,
            // leaving access to the authorizedGroup limit above.
            ChannelServices.RegisterChannel(c, false);

            // Only socket and remoting failures are caught here; any other exception from the
            // registrar escapes and ends BMUClient_Load.
            try
            {
                // init remote FSStore2 object
                mFSStoreProxyRegistrar = new FSStore2ProxyRegistrar();
            }
            catch (SocketException se)
            {
                DBG.ERROR("### BMUClient::InitializeRemoting() - Unable to register FSStore Proxy (port in use): " + se.ToString());
            }
            catch (RemotingException re)
            {
                DBG.ERROR("### BMUClient::InitializeRemoting() - Unable to register FSStore Proxy: " + re.ToString());
            }
        }

        private void AttachToServices()
        {
            // Currently only attaches to the backup controller.
            AttachToBackupController();
        }

        private void AttachToBackupController()
        {
            // This reads and checks the URL the same way InitRemote does, including the {user}
            // replacement.
            string controllerURL = AppSettingsManager.Instance.AppSettings["Gartelix.Client.GartelixEngineUrl"];
            if (controllerURL == null)
            {
                throw new ConfigurationErrorsException("Missing setting in ConfigManager.xml for GartelixEngineUrl");
            }

            controllerURL = controllerURL.Replace("{user}", Environment.UserName);

            // The hosted service is started before the proxy is requested, and Trace.Assert then
            // checks that a controller came back.
            if (bInProcService)
            {
                mStoppedService = true;
                mBMUService = new BMUService();
                mBMUService.DoOnStart();
            }
            AttachToRemoteController(controllerURL);
            Trace.Assert(mEngineController != null);

            // Sinks created later are hooked by this handler; those already present are hooked by
            // the loop below.
            mEngineController.OnMessageSinkAdded += new MessageSinksChangedHandler(mEngineController_OnMessageSinkAdded);

            IMessageSinkController[] controllers = mEngineController.EnumMessageSinkControllers();

            foreach (IMessageSinkController controller in controllers)
            {
                AddMessageSinkController(controller);
            }
        }

        /// <summary>
        /// Unlike AttachToRemoteBackupController, this does not check the engine's status, so a
        /// disabled engine is still kept.
        /// </summary>
        private void AttachToRemoteController(string controllerURL)
        {
            DBG.VERBOSE("BMUClient::AttachToRemoteController() - Attaching to Remote Controller");
            mEngineController = ((EngineControllerFactory)ProxyEngineControllerFactory.Instance).GetEngineController(controllerURL);
        }

        /// <summary>
        /// After hooking the new sink's events, at the PRO level it puts the stored pause settings
        /// on the controller without pausing it (bDoPause false). For any non-standard level with
        /// tagging rules, it restarts the tagging engine with a fresh list of controllers.
        /// </summary>
        private void mEngineController_OnMessageSinkAdded(object sender, MessageSinksChangedEventArgs args)
        {
            // it's possible that, by the time we have a chance to look for it, it's gone
            IMessageSinkController mc = mEngineController.GetMessageSinkControllerById(args.MessageSinkId);
            AddMessageSinkController(mc);

            if (mProductLevel == "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                CheckPause(mc, false);
            }

            if (GetProductLevel() != "0" && CheckForTaggingRules())
            {
                StartTaggingEngine();
            }

        }

        /// <summary>
        /// Each call adds three more handlers, so hooking the same controller twice makes every
        /// event fire twice for it.
        /// </summary>
        private void AddMessageSinkController(IMessageSinkController msc)
        {
            DBG.VERBOSE("BMUClient::AddMessageSinkController() - Registering events for controllers");
            msc.OnProcessingFinish += new ProcessingEventHandler(MessageSinkController_OnProcessingFinish);
            msc.OnNotifyUser += new MessageSinkControllerNotifyUserHandler(MessageSinkController_OnNotifyUser);
            msc.OnStatusChanged += new EngineControllerStatusChangedHandler(MessageSinkController_OnStatusChanged);
        }

        /// <summary>
        /// Does nothing below the PRO level. Otherwise it applies the per-sink CheckPause to every
        /// controller, and only logs when there are none.
        /// </summary>
        public void CheckPause(bool bDoPause)
        {
            if (mProductLevel != "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                return;
            }

            IMessageSinkController[] mscs = mEngineController.EnumMessageSinkControllers();
            if (mscs.Length == 0)
            {
                DBG.INFO("BMUClient::CheckPause() - No message sink controllers found");
                return;
            }

            foreach (IMessageSinkController msc in mscs)
            {
                CheckPause(msc, bDoPause);
            }
        }

        private void DoStartUpTasks()
        {
            // Clears the flag that AttachToBackupController sets when it starts the in-process
            // service.
            if (mStoppedService)
            {
                mStoppedService = false;
            }
        }

        /// <summary>
        /// Static and independent of instance state, because it runs on the thread started by
        /// doInit while loading goes on.
        /// </summary>
        private static void UpdateMetric()
        {
            UpdateMetricManager umm = new UpdateMetricManager();
            umm.Update();
            DBG.INFO("BMUClient::UpdateMetric() - Send Update metric...");
        }

        private void LoadProcessingRules()
        {
            // CheckRules runs right after loading, so NAS-based sinks are removed from the engine
            // before status and backup plans are checked.
            ProcessingRulesManager.Instance.LoadRules();
            CheckRules();
        }

        /// <summary>
        /// Returns at once at the PRO level. At other levels, every rule whose Description starts
        /// with two backslashes (a UNC path such as \\server\share) has its provider's sink deleted
        /// from the engine; the rule itself stays in the loaded rules. Any exception, such as a
        /// ProviderID that is not a GUID, ends the loop and is logged.
        /// </summary>
        private void CheckRules()
        {
            if (mProductLevel == "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                return;
            }

            try
            {
                DBG.INFO("BMUClient::CheckRules() - Not running Pro version");

                foreach (ProcessingRules.ProcessingRuleRow pr in ProcessingRulesManager.Instance.Rules.ProcessingRule)
                {
                    if (pr.Description.StartsWith(@"\\"))
                    {
                        mEngineController.DeleteMessageSink(new Guid(pr.ProviderID));
                        DBG.INFO("BMUClient::CheckRules() - Rule = " + pr.Description);
                        DBG.INFO("BMUClient::CheckRules() - Backup from NAS found, not running Pro version, removed backup for provider ID" + pr.ProviderID);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("### BMUClient::CheckRules() - Error checking for rules with backup from NAS - " + e.ToString());
            }
        }

        /// <summary>
        /// At the PRO level it clears the ScheduledBackupsNotSupported preference and stops.
        /// Otherwise it scans every .xml file under the instance folder and its subfolders, using
        /// the file name without extension as the instance ID. The first instance with PauseIndex
        /// above 0 sets the preference to True, and runs that find it already True return early.
        /// </summary>
        private void CheckBackupPlans()
        {
            if (mProductLevel == "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                ConfigManager.Instance.DeleteKey(ConfigManager.ConfigFile.Preferences, "Behavior", "ScheduledBackupsNotSupported");
                return;
            }

            string[] iidString = Directory.GetFiles(ConfigManager.Instance.InstanceDir, "*.xml", SearchOption.AllDirectories);

            if (iidString.Length == 0)
            {
                return;
            }

            string bAlreadyNotified = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Preferences, "Behavior", "ScheduledBackupsNotSupported", bool.FalseString);
            if (bAlreadyNotified == bool.TrueString)
            {
                DBG.INFO("BMUClient::CheckBackupPlans() - Already notified user -  Scheduled backups not supported with nonPRO version");
                return;
            }

            bool bDoNotify = false;
            string instanceID;
            int pauseIndex;
            foreach (string iid in iidString)
            {
                instanceID = Path.GetFileNameWithoutExtension(iid);
                pauseIndex = InstanceManager.Instance.GetSettingInt(instanceID, "Instance", "PauseIndex", 0);
                if (pauseIndex > 0)
                {
                    bDoNotify = true;
                    break;
                }
            }

            if (bDoNotify)
            {
                DBG.INFO("BMUClient::CheckBackupPlans() - Scheduled backups found, not supported if not running Pro version");
                ConfigManager.Instance.SaveSettingStr(ConfigManager.ConfigFile.Preferences, "Behavior", "ScheduledBackupsNotSupported", bool.TrueString);
            }
        }

        /// <summary>
        /// An instance counts only if a subfolder holds an XML file named after that folder, such
        /// as instances\abc\abc.xml; the scan stops at the first one. With none found,
        /// BackupRules.xml in the user data path is deleted. Every failure is logged, never thrown.
        /// </summary>
        private void RemoveObsoleteBackupRulesFile()
        {
            try
            {
                string iidRoot = ConfigManager.Instance.InstanceDir;
                int instanceCount = 0;
                foreach (string iidDir in Directory.GetDirectories(iidRoot))
                {
                    string iidConfigPath = Path.Combine(iidDir, Path.GetFileName(iidDir) + ".xml");
                    if (File.Exists(iidConfigPath))
                    {
                        ++instanceCount;
                        break;
                    }
                }

                if (instanceCount == 0)
                {
                    string userPath = ConfigManager.Instance.PathToUserData(null);
                    string rulesPath = Path.Combine(userPath, "BackupRules.xml");
                    if (File.Exists(rulesPath))
                    {
                        try
                        {
                            File.Delete(rulesPath);
                        }
                        catch (Exception e)
                        {
                            DBG.ERROR("### BMUClient::RemoveObsoleteBackupRulesFile() - " + e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("### BMUClient::RemoveObsoleteBackupRulesFile() - " + e.Message);
            }
        }

        /// <summary>
        /// After disposing, the only visible effect is that DoSuspendAllBackups becomes a no-op.
        /// </summary>
        public void Dispose()
        {
            // Dispose of managed and unmanaged resources.
            Dispose(true);

            // Suppress finalization since Dispose is called.  Much faster for GC.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Repeated calls return early; the only state it changes is IsDisposed.
        /// </summary>
        protected virtual void Dispose ( bool disposing )
        {
            if (this.IsDisposed)
                return;

            this.IsDisposed = true;
        }

        /// <summary>
        /// Null until Init or InitRemote has attached.
        /// </summary>
        public IEngineController EngineController
        {
            get { return mEngineController; }
        }

        /// <summary>
        /// Holds the sink count set by doInit.
        /// </summary>
        public int BackupPlans
        {
            get { return mBackupPlans; }
            set { mBackupPlans = value; }
        }

        /// <summary>
        /// Returns the raw configured string: "0" for standard, or the value that LoadSettings
        /// compares against.
        /// </summary>
        public string GetProductLevel()
        {
            return mProductLevel;
        }
        #region Pause/scheduled backups

        /// <summary>
        /// Pauses the whole engine, cancels any verify running for the new provider, and flags it,
        /// so DoReVerify starts a fresh verify the next time CheckReVerify runs.
        /// </summary>
        private void DoInitialPause(string providerID)
        {
            DoSuspendAllBackups();

            DoStopVerify(providerID);
            DoSetReVerification(providerID);
        }

        /// <summary>
        /// The ID must parse as a GUID. A bad ID, a null engine and engine errors all end up in the
        /// same log line and are ignored.
        /// </summary>
        public void DoStopVerify(string id)
        {
            try
            {
                DBG.INFO("BMUClient::DoStopVerify() - Stop verifying backup for " + id);
                mEngineController.CancelProviderVerify(new Guid(id));
            }
            catch (Exception e)
            {
                DBG.ERROR("### BMUClient::DoStopVerify() - Error trying to stop the verify process for " + id + " - Either the provider or the engine is null - Ignoring - " + e.ToString());
            }
        }

        /// <summary>
        /// Writes NeedsReVerification=True to the instance's config; DoReVerify reads this key and
        /// deletes it.
        /// </summary>
        public void DoSetReVerification(string id)
        {
            InstanceManager.Instance.SaveSettingStr(id, "Instance", "NeedsReVerification", bool.TrueString);
            DBG.INFO("BMUClient::DoSetReVerification() - Set flag to re-verify when backup resumes for " + id);
        }

        /// <summary>
        /// Does nothing below the PRO level. With PauseIndex 0 it only logs; with an empty
        /// PauseUntilTime it deletes the pause info. Otherwise the stored time is parsed in the
        /// invariant culture, and a malformed value throws to the caller. A time already passed
        /// deletes the pause info for a non-scheduled plan; for a scheduled plan it is moved
        /// forward and saved. The controller then gets the scheduled flag, the index and the time,
        /// and is suspended only when bDoPause is true.
        /// </summary>
        public void CheckPause(IMessageSinkController msc, bool bDoPause)
        {
            if (mProductLevel != "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                return;
            }

            string name = msc.GetName();
            int pauseIndex = InstanceManager.Instance.GetSettingInt(msc.GetMessageSinkId().ToString(), "Instance", "PauseIndex", 0);
            string cTimeOut;
            DateTime dtime;
            DateTime dt;
            bool bScheduled;
            if (pauseIndex > 0)
            {
                cTimeOut = InstanceManager.Instance.GetSettingStr(msc.GetMessageSinkId().ToString(), "Instance", "PauseUntilTime", String.Empty);
                if (cTimeOut != String.Empty)
                {
                    dtime = DateTime.Parse(cTimeOut, CultureInfo.InvariantCulture);
                    dt = dtime;
                    bScheduled = Convert.ToBoolean(InstanceManager.Instance.GetSettingStr(msc.GetMessageSinkId().ToString(), "Instance", "ScheduledBackup", bool.FalseString));
                    // A stored resume time earlier than now means the scheduled window was missed,
                    // for example a time of 03:00 read at 10:00.
                    if (dtime.CompareTo(DateTime.Now) < 0)
                    {
                        // we passed it already
                        DBG.INFO("BMUClient::CheckPause() - Resume time for backup has passed, backup was not performed for " + name + " at " + dtime.ToString("G", ci));

                        if (!bScheduled)
                        {
                            // Let it run

                            DBG.INFO("BMUClient::CheckPause() - Paused, non-scheduled backup - Deleting pause info for " + name);
                            DeletePauseInfo(msc);
                            return;
                        }
                        // recalculate for next day
                        dt = CalculateResumeTime(dtime);
                        cTimeOut = dt.ToString("G", CultureInfo.InvariantCulture);
                        InstanceManager.Instance.SaveSettingStr(msc.GetMessageSinkId().ToString(), "Instance", "PauseUntilTime", cTimeOut);
                        DBG.INFO("BMUClient::CheckPause() - Recalculated resume time for " + name + " = " + cTimeOut);
                    }

                    // The product-level test repeats the check at the top of the method, so here
                    // bScheduled alone decides.
                    if (bScheduled && mProductLevel == "33E4843A-9FFD-4696-B776-17479D844DC4")
                    {
                        DBG.INFO("BMUClient::CheckPause() - Setting scheduled backup for " + name);
                        msc.SetScheduled(true);
                    }

                    // The index and the time string, recalculated if it had passed, are pushed to
                    // the controller even when bDoPause is false, so a later pause uses the
                    // current values.
                    msc.SetPauseIndex(pauseIndex);
                    msc.SetPauseUntilTime(cTimeOut);

                    if (bDoPause)
                    {
                        DoSuspendBackupUntil(msc, dt);
                    }
                }
                else
                {
                    DeletePauseInfo(msc);
                    return;
                }
            }
            else
            {
                DBG.INFO("BMUClient::CheckPause() - Not a scheduled backup, no need to pause backup " + name);
            }
        }

        /// <summary>
        /// Blocks the caller, checking the status again and again, until the controller stops
        /// reporting Processing; the loop has no delay and no timeout.
        /// </summary>
        public void DoSuspendBackupUntil(IMessageSinkController msc, DateTime dt)
        {
            // if currently processing, wait till done to pause or no harm done
            while (msc.GetStatus() == StatusCode.Processing)
            {
            }

            DateTime timeToResume;
            // A resume time already passed is moved to the next time the same clock time comes
            // round, so the span below is never negative for a past input.
            if (dt.CompareTo(System.DateTime.Now) < 0)
            {
                timeToResume = CalculateResumeTime(dt);
            }
            else
            {
                timeToResume = dt;
            }

            DBG.INFO("BMUClient::DoSuspendBackupUntil() - Pausing backup for " + msc.GetName() + " until " + timeToResume.ToString("G", ci));

            // Because we don't want to be in the middle of verifying when we pause it...
            mEngineController.CancelProviderVerify(msc.GetMessageSinkId());

            DateTime dtime = System.DateTime.Now;
            // The span is turned into whole milliseconds; a resume time two hours away gives
            // 7,200,000. The (int) cast holds spans up to about 24.8 days.
            TimeSpan span = timeToResume - dtime;
            int ms = (int)span.TotalMilliseconds;

            // Pauses for ms milliseconds with the second argument true, then calls
            // ResetNeedsPauseTimer on the controller after every such pause.
            msc.Pause(ms, true);
            msc.ResetNeedsPauseTimer();
        }

        /// <summary>
        /// Keeps dt's time of day, puts it on today's date, and adds days until it is not earlier
        /// than now. At 14:30, a dt at 09:00 gives 09:00 tomorrow, while a dt at 18:00 gives 18:00
        /// today. The date part of dt is ignored.
        /// </summary>
        public DateTime CalculateResumeTime(DateTime dt)
        {
            DateTime dtime = DateTime.Now;
            DateTime resumeTime = new DateTime(dtime.Year, dtime.Month, dtime.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
            while (resumeTime.CompareTo(dtime) < 0)
            {
                resumeTime = resumeTime.AddDays(1);
            }
            return resumeTime;
        }

        public void DeletePauseInfo(IMessageSinkController msc)
        {
            // Removes the stored pause settings through the controller itself.
            msc.DeletePauseInfoFromConfigFile();
        }

        /// <summary>
        /// A no-op after Dispose or before any attach. Otherwise it pauses the whole engine and
        /// then runs UpdateStatus, which asserts that the engine reports no pending bits.
        /// </summary>
        public void DoSuspendAllBackups()
        {
            if (this.IsDisposed)
                return;

            if(mEngineController != null)
            {
                DBG.INFO("BMUClient::DoSuspendAllBackups() - Suspending all backups");
                mEngineController.Pause();
                UpdateStatus();
            }
        }

        /// <summary>
        /// Runs DoReVerify for every sink; it is called at the end of BMUClient_Load.
        /// </summary>
        public void CheckReVerify()
        {
            IMessageSinkController[] backups = EngineController.EnumMessageSinkControllers();
            foreach (IMessageSinkController msc in backups)
            {
                DoReVerify(msc.GetMessageSinkId().ToString());
            }
        }

        /// <summary>
        /// A verify is started for either of two reasons. The NeedsReVerification flag is set,
        /// which is consumed by deleting it before the verify runs. Or, with no flag, the sink
        /// reports zero backed-up items. If the controller lookup fails, only a warning is logged
        /// and no verify starts. The ID has to parse as a GUID for VerifyMessageSink.
        /// </summary>
        public void DoReVerify(string id)
        {
            bool bDoReVerify = false;

            // See if backup was paused because the user turned off the computer during the backup
            string bForceReVerify = InstanceManager.Instance.GetSettingStr(id, "Instance", "NeedsReVerification", bool.FalseString);
            if (bForceReVerify == bool.TrueString)
            {
                bDoReVerify = true;

                InstanceManager.Instance.DeleteKey(id, "Instance", "NeedsReVerification");
                DBG.INFO("BMUClient::DoGetReVerification() - Need to re-verify backup for " + id);
            }
            // See if destination has files of the provider
            else
            {
                try
                {

                    IMessageSinkController msc = mEngineController.GetMessageSinkControllerById(new Guid(id));
                    if (msc.GetBackedUpCount() == 0)
                    {
                        bDoReVerify = true;
                        DBG.INFO("BMUClient::DoGetReVerification() - No files stored at backup destination - Perform re-verify for " + msc.GetName());
                    }
                }
                catch (Exception e)
                {
                    DBG.WARNING("*** BMUClient::DoGetReVerification() - Error getting provider info - " + e.ToString());
                }
            }

            if (bDoReVerify)
            {
                mEngineController.VerifyMessageSink(new Guid(id), false);
            }
        }

        #endregion

        #region Events
        private void MessageSinkController_OnNotifyUser(object sender, NotifyUserEventArgs args)
        {
            // Every flag falls through to break, so user notifications from controllers get no
            // action here.
            switch (args.Flag)
            {
                case NotifyUserEventArgs.NotifyUserFlag.Info:
                    break;
                case NotifyUserEventArgs.NotifyUserFlag.Warning:
                    break;
                case NotifyUserEventArgs.NotifyUserFlag.Error:
                    break;
                case NotifyUserEventArgs.NotifyUserFlag.QueryNetwork:
                    break;
            }
        }

        /// <summary>
        /// Runs on the thread that raises the event. Setting its UI culture to ci makes the
        /// resource lookups below use the configured language. Every result is logged at verbose
        /// level only; an exception, such as a missing format string, is caught and logged at the
        /// same level.
        /// </summary>
        private void MessageSinkController_OnProcessingFinish(object sender, ProcessingEventArgs args)
        {
            try
            {
                Thread.CurrentThread.CurrentUICulture = ci;

                IMessageSinkController msc = (IMessageSinkController)sender;

                if (args.Result == ResultCode.Success)
                {
                    StringBuilder text = new StringBuilder();
                    text.AppendFormat(resourcesFormStrings.GetString("SentTo.Text"), Path.GetFileName(args.File), msc.GetName());

                    // but log it
                    DBG.VERBOSE("BMUClient::MessageSinkController_OnProcessingFinish() - " + text.ToString());
                }
                else if (args.Result == ResultCode.NothingToDo)
                {
                    DBG.VERBOSE("BMUClient::MessageSinkController_OnProcessingFinish() - Nothing to do for " + Path.GetFileName(args.File));
                }
                else
                {
                    StringBuilder text = new StringBuilder();
                    text.AppendFormat(resourcesFormStrings.GetString("BackUpFailed.Text"), Path.GetFileName(args.File), msc.GetName());

                    // but log it
                    DBG.VERBOSE("BMUClient::MessageSinkController_OnProcessingFinish() - " + text.ToString());
                }
            }
            catch (Exception e)
            {
                DBG.VERBOSE("BMUClient::MessageSinkController_OnProcessingFinish() - " + e.ToString());
            }
        }

        /// <summary>
        /// At any non-standard level, the controller's idle flag follows the Waiting bit of the new
        /// status. The steps after that run only at the PRO level.
        /// </summary>
        private void MessageSinkController_OnStatusChanged(object sender, EngineControllerStatusChangedEventArgs args)
        {
            IMessageSinkController msc = (IMessageSinkController)sender;

            if (mProductLevel != "0")
            {
                if ((args.Status & StatusCode.Waiting) != StatusCode.Waiting)
                {
                    msc.SetIdle(false);
                }
                else
                {
                    msc.SetIdle(true);
                }
            }

            if (mProductLevel != "33E4843A-9FFD-4696-B776-17479D844DC4")
            {
                return;
            }

            string name = msc.GetName();
            DBG.VERBOSE("BMUClient::MessageSinkController_OnStatusChanged() - Status = " + args.Status.ToString() + " for " + name);
        
            // Any status without the Waiting bit sets WasWaiting. The first Waiting status after
            // that is treated as the end of a backup run.
            if ((args.Status & StatusCode.Waiting) != StatusCode.Waiting)
            {
                msc.SetWasWaiting(true);
                DBG.VERBOSE("BMUClient::MessageSinkController_OnStatusChanged() - Set WasWaiting = true");
            }
            // Need to do special if was "waiting"
            // Check if backup all done
            // Pause if scheduled
            else if (msc.WasWaiting() && (args.Status & StatusCode.Waiting) == StatusCode.Waiting)
            {
                // let backup state propagate through threads before checking...
                Thread.Sleep(5000);

                msc.SetIdle(true);
                msc.SetWasWaiting(false);

                long pendingItems = 0;
                pendingItems = msc.GetPendingQueueStats().count;
                if( !msc.NeedsVerification() && pendingItems == 0 )
                {
                    DBG.INFO("BMUClient::MessageSinkController_OnStatusChanged() - Backup complete, check if need to pause backup for " + name);
                    CheckPause(msc, true);
                }
                else if( msc.GetPauseIndex() > 0 )
                {
                    // pausing always stops and pauses the provider...... need to force it to resume, too
                    msc.SetIdle(false);
                    msc.SetWasWaiting(true);
                    DBG.INFO("BMUClient::MessageSinkController_OnStatusChanged() - Need to pause backup for " + name);
                }
            }
        }

        /// <summary>
        /// Static helper that never lets a ReadXml failure escape. A missing file is logged as
        /// info, any other error as an error, and in both cases an empty or partly filled
        /// ProcessingRules is returned.
        /// </summary>
        public static ProcessingRules LoadUserProcessingRules()
        {
            ProcessingRules pr = new ProcessingRules();

            try
            {
                // Try to load user's custom rules
                pr.ReadXml(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
            }
            catch (System.Exception e)
            {
                if (e is System.IO.FileNotFoundException)
                {
                    DBG.INFO("BMUClient::LoadUserProcessingRules() - No backup rules found");
                 }
                 else
                 {
                    DBG.ERROR("### BMUClient::LoadUserProcessingRules() - " + e.ToString());
                 }
            }

            return pr;
        }

        public bool CheckForTaggingRules()
        {
            // Returns true at the first rule that has tags, and false for an empty rule set.
            foreach (ProcessingRules.ProcessingRuleRow rule in ProcessingRulesManager.Instance.Rules.ProcessingRule)
            {
                if (ProcessingRulesHelper.HasTags(rule))
                {
                    return true;
                }
            }

            return false;
        }

        public void StartTaggingEngine()
        {
            // Gives the singleton a snapshot of the current controllers before starting it;
            // OnMessageSinkAdded calls this again each time a sink is added while tagging rules
            // exist.
            TaggingEngine.Instance.MessageSinkControllers = this.mEngineController.EnumMessageSinkControllers();
            TaggingEngine.Instance.Start();
        }

        /// <summary>
        /// Does nothing if the controller has no resume time or the time is still in the future.
        /// Once the time is reached or passed and the sink is still paused, it starts the scheduled
        /// backup. A resume time of 02:00 seen at 02:05 on a paused sink triggers
        /// DoScheduledBackup. A malformed time string throws from DateTime.Parse.
        /// </summary>
        public void CheckScheduledTime(IMessageSinkController msc)
        {
            string timeToResume = msc.GetPauseUntilTime();
            if (timeToResume == String.Empty)
            {
                // something's wrong, do nothing
                DBG.INFO("BMUClient::CheckScheduledTime() - No Resume time found, do nothing");
                return;
            }

            DateTime dtScheduled = DateTime.Parse(timeToResume, CultureInfo.InvariantCulture);
            DateTime dt = DateTime.Now;
            
            // Check if passed scheduled resume time  and if still paused
            if( dtScheduled.CompareTo(dt) > 0 )
            {
                return;
            }

            if (msc.IsPaused())
            {
                DBG.INFO("BMUClient::CheckScheduledTime() - Scheduled time has passed and backup is still paused, perform backup now for " + msc.GetName());

                msc.DoScheduledBackup();
            }
        }

        /// <summary>
        /// Works only when the engine status is exactly Active; every exception is logged and
        /// swallowed. It also drives the pause scheduling for PRO sinks.
        /// </summary>
        private void UpdateStatus()
        {
            try
            {
                StatusCode code = mEngineController.GetStatus();

                // The engine's own status is expected to carry no pending bits; pending reasons
                // come only from the controllers merged in below.
                Trace.Assert((code & StatusCode.PendingMask) == 0);

                if (code == StatusCode.Active)
                {
                    // Do need second indirection layer so that complex
                    // returned data structures don't get corrupted across 
                    // process boundaries!
                    IMessageSinkController[] controllers = mEngineController.EnumMessageSinkControllers();
                    // A change from 1 to 2 controllers leaves the count at 1, because only the 0
                    // and 1 changes are recorded.
                    if (mLastControllerCount == 0 && controllers.Length == 1
                        || mLastControllerCount == 1 && controllers.Length == 0)
                    {
                        mLastControllerCount = controllers.Length;
                    }

                    foreach (IMessageSinkController controller in controllers)
                    {
                        bool bProcessMe = false;
                        StatusCode msc_code = controller.GetStatus();

                        //Check each backup plan to see if paused or not and why it paused if so
                        //We need to do it here, even if service is off
                        if (mProductLevel == "33E4843A-9FFD-4696-B776-17479D844DC4" && controller.GetPauseIndex() > 0)
                        {
                            bProcessMe = true;

                            if (controller.NeedsPauseTimer())
                            {
                                CheckPause(controller, true);
                            }

                            // This is here to resume scheduled backups if service is running
                            // If service isn't running, nothing will be checking for the scheduled resume time
                            if (msc_code == StatusCode.Disabled || msc_code == StatusCode.UserSuspended)
                            {
                                CheckScheduledTime(controller);
                            }
                        }

                        // Status map only tells us why we're paused from "this" controller, so ignore controllers that display a
                        // special paused state
                        if (!bProcessMe || !controller.IsPaused())
                        {
                            // status just needs first reason
                            if ((msc_code & (StatusCode.ActiveMask | StatusCode.QueuingDisabledMask)) > (code & (StatusCode.ActiveMask | StatusCode.QueuingDisabledMask)))
                            {
                                code &= StatusCode.PendingMask;
                                code |= (msc_code & (StatusCode.ActiveMask | StatusCode.QueuingDisabledMask));
                            }
                            if ((msc_code & StatusCode.PendingMask) > (code & StatusCode.PendingMask))
                            {
                                code &= (StatusCode.ActiveMask | StatusCode.QueuingDisabledMask);
                                code |= (msc_code & StatusCode.PendingMask);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("### BMUClient::UpdateStatus() - " + e.ToString());
            }
        }

        #endregion

        #region new provider
        public void ConfigNewProvider(bool firstTime)
        {
            // The preference counts as true only when it equals bool.TrueString exactly.
            bool bShowUserAppInPick = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.Config, "Behavior", "ShowUserAppsInQuickPickList", bool.FalseString) == bool.TrueString;

            ProcessingRules defaultRules = new ProcessingRules();
            // Loaded outside the try block, so a missing or unreadable DefaultRules.xml throws to
            // the caller instead of being logged.
            defaultRules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));
            ProcessingRulesHelper.UpdateFilterToProviderRule(defaultRules, true);

            bool ret = false;
            Hashtable configInfo = null;

            try
            {
                configInfo = new Hashtable();
                // The wizard gets New on first use and Add otherwise, and can write a different
                // task back into configInfo, which is read again after it returns.
                configInfo["task"] = (firstTime) ? RuleTask.New : RuleTask.Add;

                // config_ProviderCreated is also given to the wizard as its provider-created
                // callback, so the handler can run from inside the wizard as well as from the
                // explicit call below.
                ret = ConfigWizard.RunConfigWizard(
                    defaultRules,
                    configInfo,
                    firstTime,
                    bShowUserAppInPick,
                    new ConfigWizardProviderCreatedEventHandler(config_ProviderCreated),
                    null);

                if (ret)
                {
                    RuleTask task = (RuleTask)configInfo["task"];
                    // Reactivate and Exclude tasks create no instance, change no rules and raise
                    // no event.
                    if (task != RuleTask.Reactivate && task != RuleTask.Exclude)
                    {
                        // The new instance ID replaces the Guid.Empty provider ID in the default
                        // rules. Then virtual folders are resolved and the rules are merged into
                        // the manager's rule set before it is saved with SafeSave.
                        string newProviderID = ConfigLogic.CreateInstance(configInfo);
                        configInfo["provider_instance_id"] = newProviderID;

                        ProcessingRulesHelper.ReplaceProviderID(defaultRules, Guid.Empty.ToString(), newProviderID);
                        ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(defaultRules);

                        // Add everything to our processing rules
                        ProcessingRulesHelper.AddRules(ProcessingRulesManager.Instance.Rules, defaultRules);

                        // Save to disk
                        ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));

                        config_ProviderCreated(this, new ProviderCreatedEventArgs((string)configInfo["provider_instance_id"]));
                    }
                }
            }
            catch (System.Exception e)
            {
                DBG.ERROR("### MainForm::ConfigNewProvider() - " + e.ToString());
            }
            finally
            {
                // The default rules are disposed whether the wizard succeeded, was cancelled or
                // threw.
                if (defaultRules != null)
                {
                    defaultRules.Dispose();
                }
            }
        }

        /// <summary>
        /// No wizard is run and no rules are merged here; it only raises the created handler for
        /// the provider_instance_id in the builder's configInfo. A missing key gives null, and the
        /// handler ignores null.
        /// </summary>
        public void ConfigNewProvider(ConfigBuilder config)
        {
            config_ProviderCreated(this, new ProviderCreatedEventArgs((string)config.configInfo["provider_instance_id"]));
        }

        private void config_ProviderCreated(object sender, ProviderCreatedEventArgs e)
        {
            // A null ID ends the handler before the engine is touched.
            if (e.ProviderInstanceID == null)
            {
                return;
            }

            string instanceID = e.ProviderInstanceID;
            DBG.INFO("BMUClient::configWizard_ProviderCreated() - Backup plan created for " + instanceID);

            Guid mscId = new Guid(instanceID);
            // The engine configures the new sink before any pause decision; the ID must parse as a
            // GUID.
            mEngineController.ConfigMessageSink(mscId);

            // See if user selected scheduled backup, if so, don't pause it because user was just asked if they wanted to pause backup, force it to run now
            bool bScheduled = Convert.ToBoolean(InstanceManager.Instance.GetSettingStr(instanceID, "Instance", "ScheduledBackup", bool.FalseString));
            // A scheduled plan is never paused at creation.
            if (bScheduled)
            {
                return;
            }

            // Otherwise (non-scheduled), check the preference first to see if we pause or not
            if (mPauseInitialBackup == bool.FalseString)
            {
                DBG.INFO("BMUClient::configWizard_ProviderCreated() - User already selected to continue with the initial backup - Continuing");
                return;
            }
            else if (mPauseInitialBackup == bool.TrueString)
            {
                DBG.INFO("BMUClient::configWizard_ProviderCreated() - User already selected to pause until system idle - Pausing");
                DoInitialPause(instanceID);
            }
        }
        #endregion

        /// <param name="providerTypeId"></param>
        /// <returns></returns>
        public static bool ProviderRestoreEnabled(string providerTypeId)
        {
            // Reads EnableRestore for the provider type from RegisteredProviders.xml in the
            // providers config folder. A missing entry gives bool.TrueString, so restore is
            // enabled. A value that is not a boolean string makes Convert.ToBoolean throw
            // FormatException.
            bool bRet = true;
            string registeredProviders = Path.Combine(
                ConfigManager.Instance.PathToConfig("providers"),
                "RegisteredProviders.xml");

            XMLSettings.Settings settings = RegisteredProvider.LoadRegisteredProviderSettings(registeredProviders);
            bRet = Convert.ToBoolean(settings.GetSettingStr(providerTypeId, "EnableRestore", bool.TrueString));

            return bRet;
        }

        /**
         * Verifies that any provider that we're passing Restore information to
         * has "Restore" enabled...
         * This method simply returns null for a bad provider info, meaning we won't be verifying the provider
         * included in Rules...
         **/
        public static IProvider GetRestoreProvider(string providerName, string providerTypeId)
        {
            // Uses the same EnableRestore check as ProviderRestoreEnabled. Returns null when
            // restore is disabled, otherwise whatever CreateRestoreProvider builds.
            IProvider provider = null;

            string registeredProviders = Path.Combine(
                ConfigManager.Instance.PathToConfig("providers"),
                "RegisteredProviders.xml");

            XMLSettings.Settings settings = RegisteredProvider.LoadRegisteredProviderSettings(registeredProviders);
            if (Convert.ToBoolean(settings.GetSettingStr(providerTypeId, "EnableRestore", bool.TrueString)))
            {
                provider = CreateRestoreProvider(settings, providerName);
            }

            return provider;
        }

        /// <summary>
        /// Though general in appearance, this function provides a service specific
        /// to the RestoreWizard, which it uses to create a provider for validation
        /// purposes.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="providerName"></param>
        /// <returns></returns>
        public static IProvider CreateRestoreProvider(XMLSettings.Settings s, string providerName)
        {
            // Returns null when there are no settings. Otherwise it looks up the Backup provider
            // named by the settings' Instance/Name, falling back to providerName when that setting
            // is absent, and loads it from the providers config folder.
            IProvider provider = null;

            if (s != null)
            {
                // Note: Just passing a short name, no assembly name
                RegisteredProvider rp = RegisteredProvider.GetRegisteredProvider(
                    ConfigManager.Instance.PathToConfig("providers"),
                    s.GetSettingStr("Instance", "Name", providerName), 
                    "Backup");

                provider = RegisteredProvider.LoadProvider(
                    ConfigManager.Instance.PathToConfig("providers"),
                    rp);
            }

            return provider;
        }
    }
}
