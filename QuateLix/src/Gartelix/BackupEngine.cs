/*
 * Runs one shared backup controller that starts a backup API client and pauses every engine sink
 * at start-up and each sink added later. Per-plan user preferences, kept in a plist file under
 * user data, then decide which sinks resume. To create a plan, it loads the default processing
 * rules and strips their include rules. It then adds include and exclude rules for the chosen
 * category or for the mail clients, hands the set to a config builder, and records the returned
 * sink ID against the plan. A counter raised by CreatePlan and lowered by the engine's sink-added
 * callback tells callers whether a plan creation is still pending. Other methods read plan facts
 * back from the rules file under a destination, read per-sink error databases, and pass restore
 * and browse calls to whichever store interface they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Gartelix.API;

using CyviZo.Utils;
using Preferences = QuateLix.Backup.Preferences;

using Tanagra.DataClad;
using Tanagra.Interop;
using Tanagra.Utility;
using Tanagra.BMU.Configuration;

using Finisar.SQLite;

using StatusCode = Tanagra.DataClad.Utility.StatusCode;
using ProcessingRulesAction = Tanagra.DataClad.UI.ProcessingRulesAction;

namespace QuateLix.Gartelix
{
    /// <summary>
    /// Reached through the static Instance property. The protected constructor leaves an object
    /// with no API client until CreateInstance runs Initialize. Release disposes it, so the next
    /// Instance access builds a fresh one with a new API client.
    /// </summary>
    public class BackupEngine : IDisposable
    {
        /// <summary>
        /// This section contains well known folder identifiers.
        /// </summary>
        public const string ALL_MAIL_ID = "64922E64-4C9A-45BC-BC84-B889FC50553C";
        /// <summary>
        /// Compared case-insensitively in CreatePlan and CreateNewPlan. A plan in this category
        /// gets a non-empty inclusion list, which makes CreateNewPlan exclude the patterns of every
        /// other rule row plus OtherExcluded.
        /// </summary>
        public const string OTHER_ID = "31E2B3F1-CE1B-47A5-A8FF-48D48B6EB3F6";
        public const string USED_SPACE = "51A74FE5-68A1-48D3-87A1-FC6C95465C42";
        public const string DOCUMENTS_ID = "F3BC90B5-6F14-41D3-ABAB-35BD837B3B6B";
        public const string TOTALS_ID = "34316E5D-D769-4F57-8FAF-DCA62429CF9F";
        public const string RETRIEVED_ID = "3240F0E8-632C-405A-B9E1-FF66E92A096A";
        public const string VERSIONS_ID = "3231EBCA-AF6D-49DB-A66E-8A065EB7AAD2";
        /// <summary>
        /// Matched by exact string in the switch in CreateMailPlan against rule row IDs, unlike
        /// OTHER_ID. A row ID therefore counts only when its letter case equals this literal.
        /// </summary>
        public const string THUNDERBIRD_ID = @"F911F225-F00A-44c2-B2E1-457F742FBEEF";

        /// <summary>
        /// This section contains static instance of this class.
        /// </summary>
        protected static BackupEngine _instance = null;

        /// <summary>
        /// This section contains private, protected and freindly fields..
        /// </summary>
        protected GartelixAPI _gartelixAPI = null;
        /// <summary>
        /// Guards Dispose so that DeInit runs at most once on this object, even when both an
        /// explicit Dispose and the finalizer reach it.
        /// </summary>
        protected bool disposed = false;
        /// <summary>
        /// Number of CreatePlan calls whose sink has not yet been reported to OnMessageSinkAdded.
        /// It is changed and read only through Interlocked calls, which CreatePlanPending relies
        /// on.
        /// </summary>
        private long _planCreateCount = 0;
        /// <summary>
        /// Static, so one view controller is shared by every engine object and outlives Release. It
        /// is created on first use by TallyTotalsController.
        /// </summary>
        private static GartelixViewController _tallyTotalsController;
        /// <summary>
        /// Starts as an empty collection so preference lookups work before LoadUserPreferences
        /// runs. It is replaced wholesale when a preferences file exists, so a reference kept from
        /// before loading no longer sees the live preferences.
        /// </summary>
        protected Preferences _userPreferences = new Preferences();


        /// <summary>
        /// The method constructs an instance of the class.
        /// </summary>
        protected BackupEngine()
        {
            // Leaves the API unset. Every engine-facing property dereferences _gartelixAPI, so
            // only preference lookups work until Initialize assigns it.
            _gartelixAPI = null;
        }

        ~BackupEngine()
        {
            // Runs Dispose during finalization and drops any exception, because an exception
            // escaping a finalizer ends the process.
            try
            {
                Dispose();
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            // Once the flag is set, later calls, including the one from the finalizer, return
            // without touching the API.
            if (!disposed)
            {
                if (_gartelixAPI != null)
                {
                    // Shuts the API down only when Initialize created it. An object that was never
                    // initialized goes straight to being marked disposed.
                    _gartelixAPI.DeInit();
                }

                _gartelixAPI = null;

                disposed = true;
            }
        }

        /// <summary>
        /// Order matters here. The engine and every existing sink are paused and the sinks are
        /// subscribed before preferences load. ResumeActivePlans then resumes only the sinks whose
        /// preference is not paused, and the sink-added handler is attached last.
        /// </summary>
        protected void Initialize()
        {
            _gartelixAPI = new GartelixAPI();

            _gartelixAPI.Init("Contoso Backup");

            IEngineController engine = EngineController;

            engine.Pause();
            // Back-off scan timing is copied from application settings into the shared BackedOff
            // object before any sink is resumed below.
            BackedOff backup = BackedOff.Instance;
            backup.BackOffScanDuration = QuateLix.Properties.Settings.Default.BackOffScanDuration;
            backup.BackOffScanInterval = QuateLix.Properties.Settings.Default.BackOffScanInterval;

            IMessageSinkController[] controllers = engine.EnumMessageSinkControllers();

            foreach (IMessageSinkController controller in controllers)
            {
                // Each existing sink is paused with the same (-1, true) arguments used by every
                // Pause call in this class. ResumeActivePlans can then resume just the sinks whose
                // preference allows it.
                controller.Pause(-1, true);

                // Subscribing here and in OnMessageSinkAdded sends destination up and down notices
                // from both old and new sinks to one handler, which keeps each plan's
                // VerifyRequired flag.
                controller.OnNotifyDestinationStatus += OnNotifyDestinationStatus;
            }

            // Must come before ResumeActivePlans, which decides each sink's state from the
            // preferences. If it came later, those lookups would run against the empty collection
            // the field starts with.
            LoadUserPreferences();

            ResumeActivePlans();

            // Attached only after start-up resumption, so the five-second wait and plan polling in
            // OnMessageSinkAdded apply to sinks added from here on.
            engine.OnMessageSinkAdded += OnMessageSinkAdded;
        }

        public void UpdatePlansOnDestination(string destination)
        {
        }

        /// <summary>
        /// Tracks whether a destination needs verifying after an outage. A DOWN notice while the
        /// sink reports DEGRADED or FAILED sets the plan's VerifyRequired flag. A later UP notice
        /// while the sink reports OK clears the flag, asks the engine to verify that sink and
        /// saves. Every other combination of status and notice changes nothing.
        /// </summary>
        protected void OnNotifyDestinationStatus(object sender, 
                                                 Tanagra.DataClad.Providers.NotifyDestinationStatusEventArgs args)
        {
            IMessageSinkController msc = sender as Tanagra.DataClad.IMessageSinkController;

            if (msc != null)
            {
                // The sink's own status is read here and combined with the UP or DOWN value in the
                // event; both must match a case for anything to change.
                StatusCode state = msc.GetStatus();

                switch (state)
                {
                    case StatusCode.RECONCILE_MANIFEST:
                        // These are transitional states in scan of backup
                        //  or verify.  This is where the system attempts
                        //  to verify the backup destination.
                        break;
                    case StatusCode.OK:
                        if (args.Status == global::Tanagra.DataClad.Providers.NotifyDestinationStatusEventArgs.State.UP)
                        {
                            // Preferences are looked up by the sink's Guid; a sink with no
                            // preference entry is ignored.
                            Preferences.Preference pref = _userPreferences.GetPreferedState(msc.GetMessageSinkId());

                            if (pref != null)
                            {
                                if (pref.VerifyRequired)
                                {
                                    // The flag is cleared before the verify is requested and saved
                                    // after it. A second UP notice while OK then finds the flag
                                    // false and does not verify again.
                                    pref.VerifyRequired = false;

                                    var engine = EngineController;

                                    engine.VerifyMessageSink(msc.GetMessageSinkId(), true);

                                    SaveUserPreferences();
                                }
                            }
                        }
                        break;
                    case StatusCode.DEGRADED:
                    case StatusCode.FAILED:
                        if (args.Status == global::Tanagra.DataClad.Providers.NotifyDestinationStatusEventArgs.State.DOWN)
                        {
                            Preferences.Preference pref = _userPreferences.GetPreferedState(msc.GetMessageSinkId());

                            // Only a change from false to true is saved, so repeated DOWN notices
                            // do not rewrite the preferences file.
                            if (pref != null && !pref.VerifyRequired)
                            {
                                pref.VerifyRequired = true;

                                SaveUserPreferences();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }    
        }

        /// <summary>
        /// The static instance of the class.
        /// </summary>
        public static BackupEngine Instance
        {
            get
            {
                // The first access creates and initializes the engine through CreateInstance;
                // later accesses return the same object until Release clears it.
                if (_instance == null)
                {
                    CreateInstance();
                }
                
                return _instance;
            }
        }

        public static void CreateInstance()
        {
            if (_instance == null)
            {
                // Raises the shared DBG trace level to Info when it is Off, Error or Warning. Info
                // and Verbose are left as they are.
                switch (Tanagra.Utility.DBG.Level)
                {
                    case TraceLevel.Off:
                    case TraceLevel.Error:
                    case TraceLevel.Warning:
                        Tanagra.Utility.DBG.Level = TraceLevel.Info;
                        break;
                    default:
                        break;
                }

                // The field is assigned before Initialize runs, so any code reached from
                // Initialize that reads Instance gets this object rather than starting a second
                // creation.
                _instance = new BackupEngine();

                _instance.Initialize();
            } 
        }

        /// <summary>
        /// Disposes the current engine and clears the field so the next Instance access builds a
        /// new one. It expects an instance to exist.
        /// </summary>
        public static void Release()
        {
            _instance.Dispose();
            _instance = null;    
        }

        public string RetrieveContentFolder
        {
            get
            {
                // The configured folder wins. An empty setting falls back to a folder named
                // Retrieved Contents under the user's Personal folder.
                string folder = Properties.Settings.Default.DesiredRetrieveFolder.ToString();

                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
                                          "Retrieved Contents");
                }

                // A trailing separator is added when missing, so D:\Restore becomes D:\Restore\
                // while D:\Restore\ is returned unchanged. Callers can then test containment and
                // append names directly.
                if (!folder.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    folder = string.Format("{0}{1}", folder, 
                                                global::System.IO.Path.DirectorySeparatorChar);
                }

                return folder;
            }
        }

        /// <summary>
        /// Handles sinks created by CreatePlan. It pauses the new sink, subscribes to its
        /// destination notices and waits, then checks up to five times, 10 ms apart, for the plan's
        /// rules file under the sink's destination. The pending-plan counter is decremented once
        /// per call whatever the outcome, which balances the increment in CreatePlan.
        /// </summary>
        private void OnMessageSinkAdded(object sender, MessageSinksChangedEventArgs e)
        {
            IEngineController engine = sender as IEngineController;

            if (engine != null)
            {
                // The event carries only the sink ID, so the controller is looked up from the
                // sending engine. A sender that is not an engine skips all the work below but
                // still decrements the counter.
                IMessageSinkController msc = engine.GetMessageSinkControllerById(e.MessageSinkId);

                if (msc != null)
                {
                    // New sinks start paused like those found at start-up; SetPaused or
                    // ResumeActivePlans decides later whether they run.
                    msc.Pause(-1, true);

                    msc.OnNotifyDestinationStatus += OnNotifyDestinationStatus;

                    // The engine requires a back off time from creating a plan.
                    // DO NOT REMOVE the sleep
                    System.Threading.Thread.Sleep(5000);

                    Tanagra.DataClad.Providers.IProvider provider = msc.GetProvider();

                    if (provider != null)
                    {
                        // The provider's config table is read for the destination path under the
                        // key dest. The sink's name then serves as the plan folder name passed to
                        // VerifyPlanCreated.
                        Hashtable config = provider.GetConfig();
                        string destination = (string)config["dest"];
                        string name = msc.GetName();

                        // We should have created the plan within a couple of seconds.  A plan is created
                        // when we can locate the providers processing rules on disk.  This
                        // means that if the providers settings were written to disk then
                        // it would be considered created even if the engine had not loaded
                        // the provider into memory.
                        for (int index = 5; index > 0; index--)
                        {
                            // Five checks 10 ms apart add about 50 ms after the five-second sleep.
                            // The loop ends early once VerifyPlanCreated finds the rules file with
                            // a readable PlanInfo row.
                            if (VerifyPlanCreated(destination, name))
                            {
                                break;
                            }

                            System.Threading.Thread.Sleep(10);
                        }
                    }
                }
            }

            // Reached on every path out of the method, including when the sender or the controller
            // is missing.
            Interlocked.Decrement(ref _planCreateCount);
        }

        public bool CreatePlanPending()
        {
            // Interlocked.Read reads the 64-bit count as one value. Any value above zero means a
            // CreatePlan call has not yet been matched by a sink-added event.
            long count = Interlocked.Read(ref _planCreateCount);

            return count > 0;
        }

        /// <summary>
        /// Builds a display label from the first two characters of source and, when DriveInfo
        /// accepts the path, its volume label. For C:\Users the result is (C:) on failure and, for
        /// a volume labelled Data, Data (C:) on success. Any exception from DriveInfo or its label
        /// keeps the shorter form.
        /// </summary>
        private string VolumeInformation(string source)
        {
            // Math.Min keeps Substring in range for one-character input; an empty source gives ().
            string volumeInfo = string.Format("({0})", source.Substring(0, 
                                                                        Math.Min(2, 
                                                                                 source.Length)));

            try
            {
                DriveInfo info = new DriveInfo(source);

                volumeInfo = string.Format("{0} ({1})", info.VolumeLabel, 
                                                        source.Substring(0, 
                                                                         Math.Min(2, 
                                                                                  source.Length)));
            }
            catch
            {

            }

            return volumeInfo;
        }

        /// <summary>
        /// planID becomes both the preference key and the builder's plan name, and categoryID
        /// selects either the mail path or a single rule row. The returned sink ID is the new
        /// provider instance ID, which is also stored on the preference.
        /// </summary>
        public string CreatePlan(string planID,
                                 string categoryID,
                                 string source,
                                 string destination,
                                 bool selected)
        {            
            Preferences.Preference pref = new Preferences.Preference(planID);

            // Raised before any rule work, so CreatePlanPending reports true from here until
            // OnMessageSinkAdded lowers the count.
            Interlocked.Increment(ref _planCreateCount);

            string sinkID = string.Empty;
            string volumeInfo = VolumeInformation(source);
            // PlanInfo records the volume label, machine name and category. It is serialized into
            // the description of the PlanInfo exclude rule, which Volume, CategoryID,
            // VerifyPlanCreated and VolumeInstances parse back.
            PlanInfo info = new PlanInfo();
            
            info.Volume = volumeInfo;
            info.Machine = Environment.MachineName;
            info.Category = categoryID;

            ProcessingRules rules = new ProcessingRules();

            // This copy of the default rules serves only to find the category row here and, for
            // mail, to gather the mail-client filters. Both plan builders load their own fresh
            // copy.
            rules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));

            ProcessingRulesHelper.UpdateFilterToProviderRule(rules, true);

            List<string> inclusionList = new List<string>();

            // ALL_MAIL_ID is compared case-insensitively and leads to CreateMailPlan. That method
            // builds one include rule per mail client instead of using a single category row.
            if (string.Compare(ALL_MAIL_ID, categoryID, true) == 0)
            {
                sinkID = CreateMailPlan(planID,
                                        rules,
                                        source,
                                        destination,
                                        inclusionList,
                                        info);
            }
            else
            {
                // Selects rows whose ID equals categoryID. Only the first match is used, so
                // categoryID must name an existing row in the default rules.
                ProcessingRules.ProcessingRuleRow[] rows = 
                    (ProcessingRules.ProcessingRuleRow[])rules.ProcessingRule.Select(string.Format("ID='{0}'", 
                                                                                                    categoryID));

                // Only the OTHER_ID category fills the inclusion list. For every other category
                // the list stays empty and CreateNewPlan skips the branch that widens its
                // blacklist.
                if (string.Compare(OTHER_ID, categoryID, true) == 0)
                {
                    inclusionList.Add(OTHER_ID);
                }

                sinkID = CreateNewPlan(planID,
                                       rows[0],
                                       source,
                                       destination,
                                       inclusionList,
                                       info);
            }

            pref.SinkID = sinkID;
            pref.CategoryID = categoryID;
            // A plan created unselected starts paused and a selected one starts unpaused.
            // CreatePlan only stores the preference and does not call SaveUserPreferences.
            pref.Selected = selected;
            pref.Paused = !selected;

            _userPreferences.SetPerferedState(pref);

            return sinkID;
        }

        /// <summary>
        /// Appends exclusion PathSpecs to the caller's list for folders that lie inside source.
        /// These are temp folders, application data folders of this software and of security tools,
        /// and folders beside the user and shared profile folders. Each candidate is added only
        /// when PathSpec.PathContainsPath reports that source contains it, so a source on an
        /// unrelated volume gains few entries.
        /// </summary>
        public void Exclusions(ref System.Collections.Generic.List<PathSpec> excludePaths, 
                               string source)
        {
            // Empty arrays shared by several PathSpecs. The system temp path and the
            // profile-sibling specs use excludeExt as their filter list, while most others use
            // *.*.
            string[] excludeExt = new string[] { };
            string[] excludeSubDir = new string[] { };

            string excludePath = Path.GetTempPath();

            // The system temp path is excluded only when it lies inside source; for example, a
            // source of C:\ contains a temp folder under C:\Users.
            if (PathSpec.PathContainsPath(source, excludePath))
            {
                // These are regenerated constantly
                excludePaths.Add(new PathSpec(excludePath, true, string.Empty, excludeExt, excludeSubDir));
            }

            excludePath = Path.Combine(source, @"Temp\");

            // A Temp folder directly under source is excluded only if it exists on disk; source
            // C:\ checks C:\Temp\.
            if (Directory.Exists(excludePath) && 
                PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath, 
                                              true,
                                              string.Empty, 
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            string programFilesPath = SpecialPaths.GetSpecialPath("[ProgramFilesx86]");

            if (!string.IsNullOrEmpty(programFilesPath) &&
                Directory.Exists(programFilesPath) &&
                PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(programFilesPath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            string localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // The three data folders get a trailing separator, so combining them with the relative
            // names below yields folder paths such as ...\AppData\Local\Microsoft\Windows\ that
            // end in a separator.
            if (!localAppDataFolder.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                localAppDataFolder = string.Format("{0}{1}", localAppDataFolder, Path.DirectorySeparatorChar);
            }

            if (!appDataFolder.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                appDataFolder = string.Format("{0}{1}", appDataFolder, Path.DirectorySeparatorChar);
            }

            if (!commonAppDataFolder.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                commonAppDataFolder = string.Format("{0}{1}", commonAppDataFolder, Path.DirectorySeparatorChar);
            }

            // Each block below repeats one pattern: build a folder path, then add a *.* exclusion
            // for it only when it lies inside source.
            excludePath = Path.Combine(localAppDataFolder, @"Microsoft\Windows\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath, 
                                              true, 
                                              string.Empty, 
                                              new string[] { "*.*" }, 
                                              excludeSubDir));
            }

            // The internet cache path comes straight from the platform, without the trailing
            // separator the combined paths around it carry.
            excludePath = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            // Both spellings of this folder name, with a space here and with an underscore next,
            // are checked under local application data as separate folders.
            excludePath = Path.Combine(localAppDataFolder, @"Contoso Storage\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(localAppDataFolder, @"Contoso_Storage\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            // Application data folders of this software are excluded from the roaming and common
            // data folders in the blocks that follow.
            excludePath = Path.Combine(appDataFolder, @"Gartelix\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(appDataFolder, @"Contoso Storage\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(commonAppDataFolder, @"GartelixCommon\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(commonAppDataFolder, @"Contoso_BackupCommon\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(appDataFolder, @"Microsoft\Clr Security Config\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            // Folders of security software under common application data are excluded by name, one
            // block each, with the same containment test.
            excludePath = Path.Combine(commonAppDataFolder, @"Symantec\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(commonAppDataFolder, @"Norton\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(commonAppDataFolder, @"McAfee\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            excludePath = Path.Combine(commonAppDataFolder, @"AVG\");

            if (PathSpec.PathContainsPath(source, excludePath))
            {
                excludePaths.Add(new PathSpec(excludePath,
                                              true,
                                              string.Empty,
                                              new string[] { "*.*" },
                                              excludeSubDir));
            }

            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string subDir = appDataDir.Substring(3);
            int pos = subDir.IndexOf(global::System.IO.Path.DirectorySeparatorChar.ToString());

            // A path with no separator after the root leaves appDataDir unchanged, so the folders
            // directly under it are the ones enumerated below.
            if (-1 < pos)
            {
                pos += 3;
                appDataDir = appDataDir.Substring(0, pos);
            }

            string userDir = SpecialPaths.GetSpecialPath("[CurrentUserFolder]");
            string allUserDir = SpecialPaths.GetSpecialPath("[AllUsersFolder]");

            // An all-users folder of three characters or fewer, such as C:\, is replaced by the
            // user folder. The tests below then do not protect a whole drive.
            if (allUserDir.Length <= 3)
            {
                allUserDir = userDir;
            }

            string controlPanelDir = SpecialPaths.GetSpecialPath(SpecialPaths.CSIDL.CSIDL_COMMON_DOCUMENTS);

            // Takes the parent of the shared documents folder. C:\Users\Public\Documents\ is
            // trimmed to C:\Users\Public\Documents, the last separator sits at 15, and the result
            // is C:\Users\Public.
            controlPanelDir = controlPanelDir.TrimEnd(global::System.IO.Path.DirectorySeparatorChar);
            pos = controlPanelDir.LastIndexOf(global::System.IO.Path.DirectorySeparatorChar.ToString());

            if (-1 < pos)
            {
                controlPanelDir = controlPanelDir.Substring(0, pos);
            }

            // An empty result, as when the only separator is the first character, falls back to
            // the user folder.
            if (string.IsNullOrEmpty(controlPanelDir))
            {
                controlPanelDir = userDir;
            }

            // These need to be post processed so that 
            // 
            // 1) we exclude sibling directories of controlPanelDir.
            // 2) we exclude sibling directories of allUserDir.
            // 3) we exclude sibling directories of userDir.
            //
            // These rules allow us to catch known problems but hopefully
            // be more dynamic in new versions of OS we do not know about.
            string[] appDataDirs = Directory.GetDirectories(appDataDir);

            foreach (string directory in appDataDirs)
            {
                // The parent directories of the home, controlpanel, and all users folder 
                // are known problems if they are included.  The OS uses these to open and close
                // all users overlapped network share for shared folders.  However, these
                // folders themselves have flakey files which are often read write locked and cannot be
                // backed up.  We exclude the folder sibblings to protect us in the future.
                if (!PathSpec.PathContainsPath(userDir, directory) &&
                    !PathSpec.PathContainsPath(allUserDir, directory) &&
                    !PathSpec.PathContainsPath(directory, allUserDir) &&
                    !PathSpec.PathContainsPath(controlPanelDir, directory) &&
                    !PathSpec.PathContainsPath(directory, controlPanelDir) &&
                    !PathSpec.PathContainsPath(directory, userDir) &&
                    PathSpec.PathContainsPath(source, excludePath))
                {
                    // Sibling folders are excluded whole, using the empty filter list rather than
                    // *.*.
                    excludePaths.Add(new PathSpec(directory, true, string.Empty, excludeExt, excludeSubDir));
                }
            }
        }
        
        /// <summary>
        /// Builds a plan that backs up mail stores. It gathers the filters of the visible
        /// mail-client rule rows and strips the include rules from a fresh copy of the defaults. It
        /// then adds one include rule per client plus the retrieved-content and PlanInfo
        /// exclusions, and registers the result through the backup client. The return value is the
        /// new provider instance ID.
        /// </summary>
        protected string CreateMailPlan(string name, 
                                        ProcessingRules rules,
                                        string source,
                                        string destination,
                                        List<string> inclusionList,
                                        PlanInfo info)
        {
            string sinkID = string.Empty;
            ConfigBuilder builder = new ConfigBuilder();
            string[] fileExcludeExt = new string[] { };
            List<string> outlookExt = new List<string>();
            List<string> outlookExpressExt = new List<string>();
            List<string> windowsMailExt = new List<string>();
            List<string> thunderbirdExt = new List<string>();
            List<string> filteredFiles = new List<string>();

            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                // Rows whose Hidden column is null count as visible; only rows explicitly marked
                // hidden are skipped.
                if (row.IsHiddenNull() || !row.Hidden)
                {
                    // Three cases match fixed ID literals and the fourth matches THUNDERBIRD_ID;
                    // rows with any other ID contribute nothing.
                    switch (row.ID)
                    {
                        case @"53626F3D-382A-4fbf-9B4E-D5161555E963": // outlook
                            outlookExt.AddRange(ProcessingRulesHelper.GetFilters(row));
                            break;
                        case @"24E2DABF-597E-42b1-8F35-29852558CA72": // outlook express
                            outlookExpressExt.AddRange(ProcessingRulesHelper.GetFilters(row));
                            break;
                        case @"8FA9D762-2301-4A4C-AB57-58CA500FB529": // windows mail
                            windowsMailExt.AddRange(ProcessingRulesHelper.GetFilters(row));
                            break;
                        case THUNDERBIRD_ID: // thunderbird
                            thunderbirdExt.AddRange(ProcessingRulesHelper.GetFilters(row));
                            break;
                    }
                }
            }

            // filteredFiles joins every client's filters in this order and may hold duplicates.
            // Each client rule below starts with a source-wide PathSpec that carries this whole
            // list.
            filteredFiles.AddRange(outlookExt);
            filteredFiles.AddRange(outlookExpressExt);
            filteredFiles.AddRange(windowsMailExt);
            filteredFiles.AddRange(thunderbirdExt);

            builder.SetName(name);
            builder.SetBackupPath(destination);
            // Revisions are enabled only when more than one version is kept: VersionsToKeep 1
            // gives RevisionEnabled false with count 1, while 3 gives true with count 3.
            builder.RevisionEnabled = QuateLix.Properties.Settings.Default.VersionsToKeep > 1;
            builder.RevisionCount = QuateLix.Properties.Settings.Default.VersionsToKeep;

            // An independent copy of the defaults is loaded because rows are deleted from it
            // below; the copy passed in from CreatePlan is left intact.
            ProcessingRules modified = new ProcessingRules();

            modified.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));

            ProcessingRulesHelper.UpdateFilterToProviderRule(modified, true);

            // The rule type comes from application settings and is passed to every
            // AddRuleWithFilters call in this method.
            string ruleType = AppSettingsManager.Instance.AppSettings["RuleType"];
            ProcessingRules newRules = new ProcessingRules();
            ProcessingRules.ProcessingRuleRow newRow = null;

            // Walks backwards so deleting a row does not shift the index of rows still to be
            // visited. The two IDs in the first case keep their rows. Every other row whose Action
            // matches Include case-insensitively is deleted, while Exclude rows stay.
            for (int index = modified.ProcessingRule.Count - 1; index >= 0; index--)
            {
                newRow = modified.ProcessingRule[index];

                switch (newRow.ID)
                {
                    case @"42C43D6A-8860-44DB-9936-C2714EE2FCE5": // Versions folder
                    case @"7CC3174C-AA95-4770-AD79-EE4339FDCF0C": // Retrieved folder
                        break;
                    default:
                        if (string.Compare(newRow.Action,
                                            ProcessingRulesAction.Include.ToString(),
                                            true) == 0)
                        {
                            newRow.Delete();
                        }
                        break;
                }
            }

            // AcceptChanges commits the deletions before Merge, so newRules receives only the rows
            // that survive rather than rows marked deleted.
            modified.AcceptChanges();
            newRules.Merge(modified);

            Win32Native.GetOSVersion();

            // Each client rule lists the whole source with the joined filters, plus that client's
            // own data folder with just its own filters when that folder lies inside source.
            List<PathSpec> pathSpecs = new List<PathSpec>(new PathSpec[] { new PathSpec(source,
                                                                       true,
                                                                       string.Empty,
                                                                       filteredFiles.ToArray(),
                                                                       fileExcludeExt) });
            
            // Built with a format string, so the local application data path is followed by a
            // backslash and the client's folder, ending in a separator as PathContainsPath is
            // given elsewhere.
            string outlookDataFolder = string.Format(@"{0}\Microsoft\Outlook\", 
                                             Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            
            if (PathSpec.PathContainsPath(source, outlookDataFolder))
            {
                pathSpecs.Add(new PathSpec(outlookDataFolder, 
                                            true,
                                            string.Empty,
                                            outlookExt.ToArray(),
                                            fileExcludeExt));
            }

            // Each call adds a rule with a fresh Guid, the rule type, the client description and
            // the Include action, passing Guid.Empty in the provider position.
            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        @"Outlook",
                                                        ProcessingRulesAction.Include.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            // A new list is built for each client, so every client rule starts from the same
            // source-wide spec without the previous client's folder.
            pathSpecs = new List<PathSpec>(new PathSpec[] { new PathSpec(source,
                                                            true,
                                                            string.Empty,
                                                            filteredFiles.ToArray(),
                                                            fileExcludeExt) });

            string thunderbirdProfileFolder = string.Format(@"{0}\Thunderbird\Profiles\",
                                                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));

            if (PathSpec.PathContainsPath(source, thunderbirdProfileFolder))
            {
                pathSpecs.Add(new PathSpec(thunderbirdProfileFolder,
                                            true,
                                            string.Empty,
                                            thunderbirdExt.ToArray(),
                                            fileExcludeExt));
            }

            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        @"Thunderbird",
                                                        ProcessingRulesAction.Include.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            pathSpecs = new List<PathSpec>(new PathSpec[] { new PathSpec(source,
                                                            true,
                                                            string.Empty,
                                                            filteredFiles.ToArray(),
                                                            fileExcludeExt) });

            string expressIdentitiesFolder = string.Format(@"{0}\Identities\", 
                                                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            if (PathSpec.PathContainsPath(source, expressIdentitiesFolder))
            {
                pathSpecs.Add(new PathSpec(expressIdentitiesFolder,
                                            true,
                                            string.Empty,
                                            outlookExpressExt.ToArray(),
                                            fileExcludeExt));
            }

            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        @"Outlook Express",
                                                        ProcessingRulesAction.Include.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            pathSpecs = new List<PathSpec>(new PathSpec[] { new PathSpec(source,
                                                            true,
                                                            string.Empty,
                                                            filteredFiles.ToArray(),
                                                            fileExcludeExt) });

            string windowsMailFolder = SpecialPaths.GetSpecialPath(@"[WindowsMailFolder]");

            if (PathSpec.PathContainsPath(source, windowsMailFolder))
            {
                pathSpecs.Add(new PathSpec(windowsMailFolder,
                                                true,
                                                string.Empty,
                                                windowsMailExt.ToArray(),
                                                fileExcludeExt));
            }

            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        @"Windows Mail",
                                                        ProcessingRulesAction.Include.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            pathSpecs = new List<PathSpec>();

            // The retrieve folder is excluded only when it lies inside source, so files written
            // there stay out of this plan. The property is recomputed on each read from the
            // current setting.
            if (PathSpec.PathContainsPath(source, RetrieveContentFolder))
            {
                pathSpecs.Add(new PathSpec(RetrieveContentFolder,
                                            true,
                                            string.Empty,
                                            new string[] { "*.*" },
                                            fileExcludeExt));

                ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                            Guid.NewGuid(),
                                            true,
                                            false,
                                            ruleType,
                                            @"RetrievedContents",
                                            ProcessingRulesAction.Exclude.ToString(), 
                                            Guid.Empty,
                                            pathSpecs.ToArray());
            }

            // We exclude this folder because we allow access on the volume root,
            // which then admits the system volume information folder.  This
            // folder is ACL locked and prevents VSS Shadow copies allowing
            // files in here to be backed up.  We want to register backup failure
            // for driver trouble.
            pathSpecs.Clear();

            // System Volume Information under the source root is the first entry of the PlanInfo
            // exclude rule; Exclusions then appends the folders that lie inside source.
            pathSpecs.Add(new PathSpec(Path.Combine(source, @"System Volume Information\"),
                                        true,
                                        string.Empty,
                                        new string[] { "*.*" }, fileExcludeExt));

            // Community requested these folders be excluded
            Exclusions(ref pathSpecs, source);

            // The description PlanInfo=<serialized info> is what readers later find with LIKE
            // 'PlanInfo=%' and split at the first '='. Changing this prefix changes what Volume,
            // CategoryID, VerifyPlanCreated and VolumeInstances find.
            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        string.Format("PlanInfo={0}", info.ToString()),
                                                        ProcessingRulesAction.Exclude.ToString(), 
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            List<string> rulesIDs = new List<string>();
            ProcessingRules.ProcessingRuleRow[] rows = 
                (ProcessingRules.ProcessingRuleRow[])(newRules.ProcessingRule.Select());

            foreach (ProcessingRules.ProcessingRuleRow row in rows)
            {
                // Builds a sorted list of every rule ID in newRules with no duplicates, by
                // binary-search insertion. With [A, C], searching B returns -2, whose complement 1
                // is where B goes, giving [A, B, C]. An ID already present returns a non-negative
                // index and is skipped.
                int ndx = rulesIDs.BinarySearch(row.ID);

                if (ndx < 0)
                {
                    // .Net adjusts the insertion point by -1; so we invert to make 
                    // ndx accurate.
                    rulesIDs.Insert(~ndx, row.ID);
                }
            }

            ProcessingRules configureRules = builder.Create(newRules);
            
            // Unmodify runs on the builder's output and disables any enabled Exclude rule there
            // whose ID is not among those collected from newRules.
            Unmodify(configureRules, rulesIDs);
            builder.AddBackupRules(configureRules);

            BackupClient.ConfigNewProvider(builder);

            // The instance ID is read from the builder after ConfigNewProvider. new Guid throws if
            // the entry is missing or not a GUID, and ToString returns it in the lowercase
            // hyphenated form.
            Guid id = new Guid((string)builder.configInfo["provider_instance_id"]);

            sinkID = id.ToString();

            return sinkID;
        }

        /// <summary>
        /// Changes modified in place: enabled Exclude rows whose ID is not found in IDs are
        /// disabled, then all changes are committed. IDs must be sorted with the default string
        /// comparer, as both callers build it, or BinarySearch can miss IDs that are present.
        /// </summary>
        protected void Unmodify(ProcessingRules modified, List<string> IDs)
        {
            // Only enabled Exclude rows are selected, so Include rows and rows already disabled
            // are never touched.
            ProcessingRules.ProcessingRuleRow[] rows = 
                (ProcessingRules.ProcessingRuleRow[])(modified.ProcessingRule.Select("Action = 'Exclude' and Enabled = True "));

            foreach (ProcessingRules.ProcessingRuleRow row in rows)
            {
                int ndx = IDs.BinarySearch(row.ID);

                // .NET does not find a match for exclude rules 
                // for folders we didn't include.  So we cannot naively
                // disable all the exclude rules we find.
                // so we use BinarySearch() to determine if the rule
                // folder row.ID is found; if not we need to disable
                // the exclude row.
                if (ndx < 0)
                {
                    row.Enabled = false;
                }
            }

            // Commits the Enabled changes so the rows carry no pending edits when AddBackupRules
            // receives them.
            modified.AcceptChanges();
        }

        /// <summary>
        /// Builds a single-category plan. It adds one include rule over the whole source with the
        /// category row's filters, a Blacklisted exclude rule for ignored patterns, and the
        /// retrieved-content and PlanInfo exclusions. It then registers the plan as CreateMailPlan
        /// does and returns the new provider instance ID. CreatePlan fills inclusionList only for
        /// the OTHER_ID category.
        /// </summary>
        protected string CreateNewPlan(string name, 
                                       ProcessingRules.ProcessingRuleRow row,
                                       string source,
                                       string destination,
                                       List<string> inclusionList,
                                       PlanInfo info)
        {
            string sinkID = string.Empty;
            ConfigBuilder builder = new ConfigBuilder();
            string[] fileExcludeExt = new string[] { };
            // ext holds the category's own file patterns. They form the include rule and, in the
            // inclusion branch, are removed from the ignored list.
            string[] ext = ProcessingRulesHelper.GetFilters(row);
            List<string> ignoredExt = new List<string>();

            builder.SetName(name);
            builder.SetBackupPath(destination);
            builder.RevisionEnabled = QuateLix.Properties.Settings.Default.VersionsToKeep > 1;
            builder.RevisionCount = QuateLix.Properties.Settings.Default.VersionsToKeep;

            ProcessingRules modified = new ProcessingRules();

            modified.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));

            ProcessingRulesHelper.UpdateFilterToProviderRule(modified, true);

            // add some wild cards to catch some system files
            ignoredExt.Add("THUMBS.DB");
            // These two names start every blacklist and remain in it unless the category's own
            // filters contain the same strings.
            ignoredExt.Add("NTUSER.DAT");

            // Only a non-empty inclusion list builds the wider blacklist; with an empty list the
            // blacklist holds just the two names above.
            if (0 < inclusionList.Count)
            {
                // Runs before the include rows are deleted below, so every default row is seen,
                // hidden ones included. Each row whose ID is not in the inclusion list adds its
                // patterns, so an OTHER_ID plan excludes the patterns of all other categories.
                foreach (ProcessingRules.ProcessingRuleRow iRow in modified.ProcessingRule)
                {
                    if (!inclusionList.Contains(iRow.ID))
                    {
                        // if we don't have our inclusions list than we 
                        // collect the extensions and add them to our 
                        // ignored extensions.
                        ignoredExt.AddRange(ProcessingRulesHelper.GetFilters(iRow));
                    }
                }

                // The other's list is essentially an addition to what we
                // have added from the well known bot list.
                if (string.Compare(OTHER_ID, row.ID, true) == 0)
                {
                    // The fixed OtherExcluded list is added only when the category row itself is
                    // OTHER_ID, compared case-insensitively.
                    ignoredExt.AddRange(OtherExcluded);
                }

                
                // Each of the category's own patterns is removed again and again until none
                // remains. With [THUMBS.DB, NTUSER.DAT, *.DOC, *.EXE, *.DOC] and ext [*.DOC], both
                // *.DOC entries go and three remain. Matching is exact and case-sensitive, so
                // *.doc would not remove *.DOC.
                foreach (string ignore in ext)
                {
                    // Remove every occurrence of the extension.
                    while (ignoredExt.Remove(ignore))
                    {
                    }
                }
            }

            // Every *.* entry is removed whichever branch ran above, so none reaches the
            // Blacklisted rule.
            while (ignoredExt.Remove("*.*"))
            {
            }

            string ruleType = AppSettingsManager.Instance.AppSettings["RuleType"];
            ProcessingRules newRules = new ProcessingRules();
            ProcessingRules.ProcessingRuleRow newRow = null;

            // The same backward deletion pass as in CreateMailPlan, walking from the end so
            // deleted rows do not shift unvisited indices.
            for (int index = modified.ProcessingRule.Count - 1; index >= 0; index--)
            {
                newRow = modified.ProcessingRule[index];

                switch (newRow.ID)
                {
                    case @"42C43D6A-8860-44DB-9936-C2714EE2FCE5": // Versions folder
                    case @"7CC3174C-AA95-4770-AD79-EE4339FDCF0C": // Retrieved folder
                        // We will always include the version and retrieve
                        // rules whether specified or not; so we use
                        // the rule from configuration.
                        break;
                    default:
                        // Delete all the rules I know about so that all I have 
                        // are the ones we are creating
                        if (string.Compare(newRow.Action,
                                            ProcessingRulesAction.Include.ToString(),
                                            true) == 0)
                        {
                            newRow.Delete();
                        }
                        break;
                }
            }

            // Committed before the merge so newRules gets only the surviving rows, as in
            // CreateMailPlan.
            modified.AcceptChanges();
            newRules.Merge(modified);

            // The include rule covers the whole source with the category's patterns and takes the
            // category row's Description as its own.
            List<PathSpec> pathSpecs = new List<PathSpec>(new PathSpec[] { new PathSpec(source,
                                                            true,
                                                            string.Empty,
                                                            ext,
                                                            fileExcludeExt) });

            // These rules are recorded incase we lose the users
            // backup definitions.
            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        row.Description,
                                                        ProcessingRulesAction.Include.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            // A new list holds the blacklist spec so the include rule's list is not reused; it is
            // cleared again right after.
            pathSpecs = new List<PathSpec>();

            // Community did not want .EXE files included
            if (0 < ignoredExt.Count)
            {
                // The blacklist spec applies across the whole source rather than to particular
                // folders.
                pathSpecs.Add(new PathSpec(source,
                                               true,
                                               string.Empty,
                                               ignoredExt.ToArray(),
                                               fileExcludeExt));

                ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        @"Blacklisted",
                                                        ProcessingRulesAction.Exclude.ToString(),
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());
            }

            pathSpecs.Clear();

            // As in the mail path, the retrieve folder is excluded only when it lies inside
            // source.
            if (PathSpec.PathContainsPath(source, RetrieveContentFolder))
            {
                pathSpecs.Add(new PathSpec(RetrieveContentFolder,
                                            true,
                                            string.Empty,
                                            new string[] { "*.*" },
                                            fileExcludeExt));

                ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                            Guid.NewGuid(),
                                                            true,
                                                            false,
                                                            ruleType,
                                                            @"RetrievedContents",
                                                            ProcessingRulesAction.Exclude.ToString(), Guid.Empty,
                                                            pathSpecs.ToArray());
            }

            // We exclude this folder because we allow access on the volume root,
            // which then admits the system volume information folder.  This
            // folder is ACL locked and prevents VSS Shadow copies allowing
            // files in here to be backed up.  We want to register backup failure
            // for driver trouble.
            pathSpecs.Clear();

            pathSpecs.Add(new PathSpec(Path.Combine(source, @"System Volume Information\"),
                                        true,
                                        string.Empty,
                                        new string[] { "*.*" },
                                        fileExcludeExt));

            Exclusions(ref pathSpecs, source);

            // The same PlanInfo rule as in CreateMailPlan, whose description the plan readers in
            // this class parse later.
            ProcessingRulesHelper.AddRuleWithFilters(newRules,
                                                        Guid.NewGuid(),
                                                        true,
                                                        false,
                                                        ruleType,
                                                        string.Format("PlanInfo={0}", info.ToString()),
                                                        ProcessingRulesAction.Exclude.ToString(), 
                                                        Guid.Empty,
                                                        pathSpecs.ToArray());

            // Collected into a sorted list and applied to the builder output exactly as in
            // CreateMailPlan.
            List<string> rulesIDs = new List<string>();
            ProcessingRules.ProcessingRuleRow[] rows = (ProcessingRules.ProcessingRuleRow[])(newRules.ProcessingRule.Select());

            foreach (ProcessingRules.ProcessingRuleRow drow in rows)
            {
                int ndx = rulesIDs.BinarySearch(drow.ID);

                if (ndx < 0)
                {
                    // .Net adjusts the insertion point by -1; so we invert to make 
                    // ndx accurate.
                    rulesIDs.Insert(~ndx, drow.ID);
                }
            }

            ProcessingRules configureRules = builder.Create(newRules);
            
            Unmodify(configureRules, rulesIDs);
            builder.AddBackupRules(configureRules);

            BackupClient.ConfigNewProvider(builder);

            Guid id = new Guid((string)builder.configInfo["provider_instance_id"]);

            sinkID = id.ToString();

            return sinkID;
        }

        /// <summary>
        /// Returns true as soon as one engine sink has a preference that is not paused. Sinks
        /// without a preference, and an engine with no sinks, give false.
        /// </summary>
        public bool ArePlansActive()
        {
            bool anyActive = false;
            IEngineController engine = EngineController;
            IMessageSinkController[] controllers = engine.EnumMessageSinkControllers();
            Preferences.Preference pref;

            foreach (IMessageSinkController msc in controllers)
            {
                pref = _userPreferences.GetPreferedState(msc.GetMessageSinkId());

                if (pref != null && !pref.Paused)
                {
                    anyActive = true;
                    
                    break;
                }
            }

            return anyActive;
        }

        /// <summary>
        /// Applies the stored state to each engine sink that has a preference. Paused ones are
        /// paused again, and the others are resumed and start a backup at once. Sinks with no
        /// preference keep the state they already had.
        /// </summary>
        public void ResumeActivePlans()
        {
            IEngineController engine = EngineController;
            IMessageSinkController[] controllers = engine.EnumMessageSinkControllers();
            Preferences.Preference pref;

            // Iterate over all plans
            foreach (IMessageSinkController msc in controllers)
            {
                pref = _userPreferences.GetPreferedState(msc.GetMessageSinkId());

                if (pref != null)
                {
                    if (pref.Paused)
                    {
                        msc.Pause(-1, true);
                    }
                    else
                    {
                        msc.Resume();
                        // BackupNow follows Resume so an active plan starts a backup right away.
                        msc.BackupNow();
                    }
                }
            }
        }

        public static GartelixViewController TallyTotalsController
        {
            get
            {
                if (_tallyTotalsController == null)
                {
                    _tallyTotalsController = new GartelixViewController();
                }

                return _tallyTotalsController;
            }
        }
        
        /// <summary>
        /// Reads preferences.plist from the user data folder. When the file is absent, the current
        /// collection, which is empty at start-up, is kept.
        /// </summary>
        protected void LoadUserPreferences()
        {
            string features = ConfigManager.Instance.PathToUserData("preferences.plist");

            if (File.Exists(features))
            {
                // load last save time.
                _userPreferences = Preferences.Deserialize(features);
            }
        }

        /// <summary>
        /// Serializes under a lock on the preferences object, so two saves cannot write the file at
        /// the same time. Any exception is caught and discarded, so a failed write reports nothing
        /// to the caller.
        /// </summary>
        public void SaveUserPreferences()
        {
            if (_userPreferences != null)
            {
                lock (_userPreferences)
                {
                    try
                    {
                        string features = ConfigManager.Instance.PathToUserData("preferences.plist");

                        Preferences.Serialize(_userPreferences, features);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gathers a plan's recorded backup errors from the sink's SQLite error database, retrying
        /// while the database cannot be read. An entry is kept only when its path still exists, as
        /// a file with its size or as a directory with size 0. An unknown plan or sink gives an
        /// empty array.
        /// </summary>
        public GartelixError[] Errors(string planID)
        {
            var engine = EngineController;
            List<GartelixError> errors = new List<GartelixError>();

            // Convert plan to sink
            string sinkID = Instance.GetSinkID(planID);

            // An empty sink ID means the plan has no preference or no sink yet. A non-empty ID
            // that is not a GUID makes new Guid throw.
            if (!string.IsNullOrEmpty(sinkID))
            {
                // Only a sink the engine currently lists is read; for a sink the engine no longer
                // lists, nothing is read even if its database remains.
                IMessageSinkController sink = engine.GetMessageSinkControllerById(new Guid(sinkID));

                if (sink != null)
                {
                    // The database sits at <app data>\instances\<sinkID>\<sinkID>-errors.db3,
                    // inside the instances folder that PlanOnSystem tests.
                    string databaseName = string.Format(@"{0}\instances\{1}\{1}-errors.db3", 
                                                        ConfigManager.Instance.AppDataPath(string.Empty), 
                                                        sinkID);
                    // Up to 30 attempts. Only an SQLiteException uses one up and waits about a
                    // second, so a database that keeps failing is retried for roughly 30 seconds
                    // before giving up.
                    int tryAgain = 30;

                    while (tryAgain > 0)
                    {
                        try
                        {
                            // A new reader is created on each attempt, so every retry reopens the
                            // database.
                            Tanagra.DataClad.Utility.SQLiteFileError list = new Tanagra.DataClad.Utility.SQLiteFileError(databaseName);
                            ArrayList items = list.GetAll();

                            foreach (Tanagra.DataClad.Utility.AutoBackupErrorItem item in items)
                            {
                                ulong cbSize = 0;
                                FileInfo file = new FileInfo(item.FileName);

                                if (file.Exists)
                                {
                                    try
                                    {
                                        // A size lookup that throws leaves cbSize at 0, and the
                                        // error is still reported.
                                        cbSize = TallyManager.FileSize(item.FileName);
                                    }
                                    catch
                                    {
                                    }

                                    errors.Add(new GartelixError(item, cbSize));
                                }
                                else
                                {
                                    // A path that is neither an existing file nor an existing
                                    // directory is left out of the result.
                                    DirectoryInfo directory = new DirectoryInfo(item.FileName);

                                    if (directory.Exists)
                                    {
                                        errors.Add(new GartelixError(item, cbSize));
                                    }
                                }
                            }

                            // If we make it all the way to here then we were 
                            // able to read the database successfully; thus exit even 
                            // if its empty.
                            tryAgain = 0;
                        }
                        catch (SQLiteException)
                        {
                            tryAgain--;

                            // The one-second wait spins on a Stopwatch while pumping window
                            // messages with Application.DoEvents. A UI caller keeps handling
                            // events, but this thread stays busy the whole time.
                            Stopwatch timer = new Stopwatch();

                            timer.Start();

                            TimeSpan delay = new TimeSpan(0, 0, 0, 1, 0);

                            while (timer.Elapsed < delay)
                            {
                                Application.DoEvents();                               
                            }

                            // continue returns to the loop test with the reduced count and skips
                            // the break below. Success and any other exception set tryAgain to 0
                            // and reach the break.
                            continue;
                        }
                        catch
                        {
                            // We had a failure, lets just exit
                            // and continue.
                            tryAgain = 0;
                        }

                        break;
                    }
                }
            }

            return errors.ToArray();
        }

        /// <summary>
        /// Joins the per-plan results in the order given. Each plan may wait through its own
        /// database retries, so waits add up across plans.
        /// </summary>
        public GartelixError[] Errors(string[] plans)
        {
            List<GartelixError> errors = new List<GartelixError>();

            foreach (string planID in plans)
            {
                errors.AddRange(Errors(planID));
            }

            return errors.ToArray();
        }

        public Preferences.Preference GetPreference(string planID)
        {
            return _userPreferences.GetPreferedState(planID);
        }

        /// <summary>
        /// Returns an empty string when the plan has no preference.
        /// </summary>
        public string GetCategory(string planID)
        {
            string category = string.Empty;
            Preferences.Preference preferenceRow = _userPreferences.GetPreferedState(planID);

            if (preferenceRow != null)
            {
                category = preferenceRow.CategoryID;
            }

            return category;
        }

        /// <summary>
        /// Creates and registers a preference for an unknown plan. The change is kept in memory and
        /// not saved here.
        /// </summary>
        public void SetCategory(string planID, string categoryID)
        {
            Preferences.Preference preferenceRow = _userPreferences.GetPreferedState(planID);

            if (preferenceRow == null)
            {
                preferenceRow = new Preferences.Preference(planID);

                _userPreferences.SetPerferedState(preferenceRow);
            }

            preferenceRow.CategoryID = categoryID;
        }

        /// <summary>
        /// An empty result means the plan has no preference. The stored SinkID may itself be empty
        /// for a preference created through SetCategory or SetSelected.
        /// </summary>
        public string GetSinkID(string planID)
        {
            string sinkID = string.Empty;
            Preferences.Preference preferenceRow =
                _userPreferences.GetPreferedState(planID);

            if (preferenceRow != null)
            {
                sinkID = preferenceRow.SinkID;
            }

            return sinkID;
        }

        /// <summary>
        /// Keyed by sink Guid rather than plan ID; a sink with no preference counts as selected.
        /// </summary>
        public bool GetSelected(Guid sinkID)
        {
            bool selected = true;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(sinkID);

            if (pref != null)
            {
                selected = pref.Selected;
            }

            return selected;
        }

        /// <summary>
        /// Defaults to true when the plan has no preference.
        /// </summary>
        public bool GetRevert(string planID)
        {
            bool revert = true;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                revert = pref.Revert;
            }

            return revert;
        }

        /// <summary>
        /// Ignores unknown plans and does not save; the change reaches disk only with the next
        /// SaveUserPreferences.
        /// </summary>
        public void SetRevert(string planID, bool value)
        {
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                pref.Revert = value;
            }
        }

        /// <summary>
        /// Plan-ID form of the Guid overload above, with the same default of true.
        /// </summary>
        public bool GetSelected(string planID)
        {
            bool selected = true;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                selected = pref.Selected;
            }

            return selected;
        }

        /// <summary>
        /// Creates the preference for an unknown plan but writes the file only when the preference
        /// already has a sink ID. A selection made before the plan's sink exists stays in memory
        /// until another save.
        /// </summary>
        public void SetSelected(string planID, bool value)
        {
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref == null)
            {
                pref = new Preferences.Preference(planID);

                _userPreferences.SetPerferedState(pref);
            }

            pref.Selected = value;

            if (!string.IsNullOrEmpty(pref.SinkID))
            {
                SaveUserPreferences();
            }
        }

        /// <summary>
        /// Unknown sinks count as paused, the opposite of the default in GetSelected.
        /// </summary>
        public bool GetPaused(Guid sinkID)
        {
            bool paused = true;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(sinkID);

            if (pref != null)
            {
                paused = pref.Paused;
            }

            return paused;
        }

        public bool GetPaused(string planID)
        {
            bool paused = true;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                paused = pref.Paused;
            }

            return paused;
        }

        /// <summary>
        /// True unless at least one listed plan has a preference that is not paused. An empty
        /// array, or only unknown plans, gives true.
        /// </summary>
        public bool GetPaused(string[] plans)
        {
            bool paused = true;
            Preferences.Preference pref;

            foreach (string plan in plans)
            {
                pref = _userPreferences.GetPreferedState(plan);

                if (pref != null && !pref.Paused)
                {
                    paused = false;

                    break;
                }
            }

            return paused;
        }

        /// <summary>
        /// Requests a verify for each listed plan whose sink the engine lists. Plans without a
        /// preference or sink ID, and plans whose sink the engine no longer lists, are skipped
        /// without notice.
        /// </summary>
        public void VerifyPlans(string[] plans)
        {
            IEngineController engine = EngineController;
            Preferences.Preference pref;
            string sinkID;
            IMessageSinkController msc;

            foreach (string plan in plans)
            {
                pref = _userPreferences.GetPreferedState(plan);

                if (pref != null)
                {
                    sinkID = pref.SinkID;

                    if (!string.IsNullOrEmpty(sinkID))
                    {
                        msc = engine.GetMessageSinkControllerById(new Guid(sinkID));

                        if (msc != null)
                        {
                            engine.VerifyMessageSink(msc.GetMessageSinkId(), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a selected plan can end up unpaused, because Paused is forced to true and takes
        /// value only when Selected is set. For example, an unselected plan given false stays
        /// paused and its sink is paused. The sink is driven and the file saved only when the
        /// preference has a sink ID; a sink the engine no longer lists still gets the save.
        /// </summary>
        public void SetPaused(string planID, bool value)
        {
            IEngineController engine = EngineController;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                pref.Paused = true;

                if (pref.Selected)
                {
                    pref.Paused = value;
                }

                if (!string.IsNullOrEmpty(pref.SinkID))
                {
                    IMessageSinkController msc =
                        engine.GetMessageSinkControllerById(new Guid(pref.SinkID));

                    if (msc != null)
                    {
                        if (pref.Paused)
                        {
                            msc.Pause(-1, true);
                        }
                        else
                        {
                            // Resume is called, pumping UI messages, if the sink reports it is paused,
                            // and once more below, since one call may not take effect at once. A
                            // sink that stays paused does not block this call.
                            if (msc.IsPaused())
                            {
                                msc.Resume();
                                Application.DoEvents();
                            }

                            msc.Resume();
                            msc.BackupNow();
                        }
                    }

                    SaveUserPreferences();
                }
            }
        }
        
        private void ReconfigureSink(string planID)
        {
            IEngineController engine = EngineController;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                IMessageSinkController msc =
                    engine.GetMessageSinkControllerById(new Guid(pref.SinkID));

                msc.Resume();

                // This causes a verify on the system, bad
                // when we are backing off constantly.
                engine.ConfigMessageSink(new Guid(pref.SinkID));

                if (pref.Paused)
                {
                    msc.Pause(-1, true);
                }

                // Wait while the sink copies or rebuilds its manifest.
                Thread.Sleep(1);

                while (msc.IsCopyingManifest() || msc.IsRebuildingManifest())
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// True only when the preference says paused and the live sink also reports paused. A plan
        /// marked active, or one whose sink the engine no longer lists, gives false.
        /// </summary>
        public bool IsSinkPaused(string planID)
        {
            bool sinkPaused = false;
            IEngineController engineController = EngineController;
            Preferences.Preference pref =
                _userPreferences.GetPreferedState(planID);

            if (pref != null)
            {
                if (pref.Paused)
                {
                    if (!string.IsNullOrEmpty(pref.SinkID))
                    {
                        IMessageSinkController msc =
                            engineController.GetMessageSinkControllerById(new Guid(pref.SinkID));

                        if (msc != null)
                        {
                            sinkPaused = msc.IsPaused();
                        }
                    }
                }
            }

            return sinkPaused;
        }

        /// <summary>
        /// This is the batch form of SetPaused: it resumes without the IsPaused check and
        /// without BackupNow, and saves once at the end if any plan with a sink changed.
        /// </summary>
        public void SetPaused(string[] plans, bool value)
        {
            IEngineController engine = EngineController;
            bool modified = false;
            Preferences.Preference pref;
            IMessageSinkController msc;

            foreach (string plan in plans)
            {
                pref = _userPreferences.GetPreferedState(plan);

                if (pref != null)
                {
                    // The same selected-only rule as the single-plan SetPaused: an unselected plan
                    // is forced paused whatever value is.
                    pref.Paused = true;

                    if (pref.Selected)
                    {
                        pref.Paused = value;
                    }

                    if (!string.IsNullOrEmpty(pref.SinkID))
                    {
                        msc = engine.GetMessageSinkControllerById(new Guid(pref.SinkID));

                        if (msc != null)
                        {
                            if (pref.Paused)
                            {
                                msc.Pause(-1, true);
                            }
                            else
                            {
                                msc.Resume();
                            }
                        }

                        // Set for any plan with a sink ID, even one the engine no longer lists, so
                        // one save at the end covers every change.
                        modified = true;
                    }
                }
            }

            if (modified)
            {
                SaveUserPreferences();
            }
        }

        /// <summary>
        /// Writes the revision depth and a derived enabled flag into the sink's instance settings.
        /// A depth of 1 gives revisions 1 and revisions_enabled False, while 5 gives 5 and True.
        /// The engine is not told here; the three-argument overload follows with ConfigMessageSink.
        /// </summary>
        protected void SetRevisions(int versionDepth, IMessageSinkController msc)
        {
            try
            {
                string instance = msc.GetMessageSinkId().ToString();
                bool revisionsEnabled = versionDepth > 1;

                Tanagra.Utility.InstanceManager.Instance.SaveSettingStr(instance,
                                                                 @"ProviderSettings",
                                                                 @"revisions",
                                                                 versionDepth.ToString());
                Tanagra.Utility.InstanceManager.Instance.SaveSettingStr(instance,
                                                                 @"ProviderSettings",
                                                                 "revisions_enabled",
                                                                 revisionsEnabled.ToString());
            }
            catch (ObjectDisposedException)
            {
                // Allow the object to remain disposed; the decision to 
                // not have a proper lifetime for object EngineController
                // prevents me from solving this issue correctly.
            }
        }

        /// <summary>
        /// ConfigMessageSink is called only after both settings are saved, and a disposed object
        /// ends this call quietly through the catch.
        /// </summary>
        protected void SetRevisions(int versionDepth, IEngineController engine, IMessageSinkController msc)
        {
            try
            {
                SetRevisions(versionDepth, msc);

                engine.ConfigMessageSink(msc.GetMessageSinkId());
            }
            catch (ObjectDisposedException)
            {
                // Allow the object to remain disposed; the decision to 
                // not have a proper lifetime for object EngineController
                // prevents me from solving this issue correctly.
            }
        }

        /// <summary>
        /// Applies the same depth to every sink the engine lists. A disposed object is caught
        /// inside the overloads, so the loop goes on.
        /// </summary>
        public void SetRevisions(int versionDepth)
        {
            IEngineController engine = EngineController;
            IMessageSinkController[] controllers = engine.EnumMessageSinkControllers();

            foreach (IMessageSinkController msc in controllers)
            {
                SetRevisions(versionDepth, engine, msc);
            }
        }

        /// <summary>
        /// The rules file path is
        /// &lt;destination&gt;\&lt;GartelixFolder&gt;\&lt;name&gt;\DataClad.ProcessingRules.mda. The
        /// ProviderID of the first include rule is returned, or an empty string.
        /// </summary>
        public string ProviderID(string destination, string name)
        {
            string providerID = string.Empty;

            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                // Separators are added only where missing, so a name given with or without a
                // trailing separator produces the same rules-file path.
                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, name);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, @"DataClad.ProcessingRules.mda");

                ProcessingRules filterRules = new ProcessingRules();

                if (File.Exists(planFolder))
                {
                    try
                    {
                        // load the default processing rules file
                        filterRules.ReadXml(planFolder);

                        // Find the first include rule
                        DataRow[] rows = filterRules.ProcessingRule.Select(@"Action = 'Include'");

                        // Returns the ProviderID column of the first selected row. Only
                        // IOException is caught, so a rules file that fails to parse throws to the
                        // caller.
                        if (0 < rows.Length)
                        {
                            // Get the new providerid
                            providerID = (string)rows[0]["ProviderID"];
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            return providerID;
        }

        /// <summary>
        /// Returns the volume label stored in the plan's PlanInfo rule. It returns an empty string
        /// when the destination is empty, the rules file is missing or no PlanInfo row exists.
        /// </summary>
        public string Volume(string destination, string name)
        {
            string volumeInfo = string.Empty;

            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, name);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, @"DataClad.ProcessingRules.mda");

                ProcessingRules filterRules = new ProcessingRules();

                if (File.Exists(planFolder))
                {
                    try
                    {
                        // load the default processing rules file
                        filterRules.ReadXml(planFolder);

                        // we must find a row with InstancePlanInfo in the description
                        ProcessingRules.ProcessingRuleRow[] rows = (ProcessingRules.ProcessingRuleRow[])(filterRules.ProcessingRule.Select(@"Description LIKE 'PlanInfo=%'"));

                        if (0 < rows.Length)
                        {
                            // The serialized PlanInfo starts after the first '='. For
                            // PlanInfo=<data> the mark is 8 and the text from index 9 is
                            // deserialized, so any later '=' inside the data is kept.
                            int mark = rows[0].Description.IndexOf('=');

                            if (-1 < mark)
                            {
                                PlanInfo instPlanInfo = PlanInfo.Deserialize(rows[0].Description.Substring(mark + 1));

                                volumeInfo = instPlanInfo.Volume;
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            return volumeInfo;
        }

        /// <summary>
        /// The same lookup as Volume, returning the stored category instead of the volume label.
        /// </summary>
        public string CategoryID(string destination, string name)
        {
            string category = string.Empty;

            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, name);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, @"DataClad.ProcessingRules.mda");

                ProcessingRules filterRules = new ProcessingRules();

                if (File.Exists(planFolder))
                {
                    try
                    {
                        // load the default processing rules file
                        filterRules.ReadXml(planFolder);

                        // we must find a row with InstancePlanInfo in the description
                        ProcessingRules.ProcessingRuleRow[] rows = 
                            (ProcessingRules.ProcessingRuleRow[])filterRules.ProcessingRule.Select(@"Description LIKE 'PlanInfo=%'");

                        if (0 < rows.Length)
                        {
                            int mark = rows[0].Description.IndexOf('=');

                            if (-1 < mark)
                            {
                                PlanInfo instPlanInfo = PlanInfo.Deserialize(rows[0].Description.Substring(mark + 1));

                                category = instPlanInfo.Category;
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            return category;
        }

        /// <summary>
        /// planID here is a plan folder name under the destination's plan folder;
        /// OnMessageSinkAdded passes the sink's name. The plan counts as created only when its
        /// rules file exists and holds a PlanInfo row whose data deserializes.
        /// </summary>
        public bool VerifyPlanCreated(string destination, string planID)
        {
            bool planExists = false;

            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                // Unlike the other readers, this one first checks that the destination's plan
                // folder exists.
                if (Directory.Exists(planFolder))
                {
                    string planFile = planID;

                    if (!planFile.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        planFile = string.Format("{0}{1}", planFile, Path.DirectorySeparatorChar);
                    }

                    planFile = string.Format("{0}{1}{2}", planFolder, planFile, @"DataClad.ProcessingRules.mda");

                    if (File.Exists(planFile))
                    {
                        ProcessingRules filterRules = new ProcessingRules();

                        try
                        {
                            // load the default processing rules file
                            filterRules.ReadXml(planFile);

                            // we must find a row with InstancePlanInfo in the description
                            ProcessingRules.ProcessingRuleRow[] rows = 
                                (ProcessingRules.ProcessingRuleRow[])(filterRules.ProcessingRule.Select(@"Description LIKE 'PlanInfo=%'"));

                            if (0 < rows.Length)
                            {
                                int mark = rows[0].Description.IndexOf('=');

                                if (-1 < mark)
                                {
                                    // Deserializing here only checks that the stored data can be
                                    // read. A failure other than IOException escapes to the
                                    // caller.
                                    PlanInfo.Deserialize(rows[0].Description.Substring(mark + 1));

                                    planExists = true;
                                }
                            }
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }

            return planExists;
        }

        /// <summary>
        /// Scans every plan folder under the destination and groups folder names by the machine and
        /// volume stored in each PlanInfo row. The caller's dictionary is added to rather than
        /// replaced, so calls for several destinations accumulate. Folders whose rules file fails
        /// to load are skipped.
        /// </summary>
        public void VolumeInstances(string destination, ref Dictionary<string, List<string>> volumeInstances)
        {
            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                if (Directory.Exists(planFolder))
                {
                    string[] directories = Directory.GetDirectories(planFolder);

                    foreach (string directory in directories)
                    {
                        string configInfo = directory;

                        if (!configInfo.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            configInfo = string.Format("{0}{1}", configInfo, Path.DirectorySeparatorChar);
                        }

                        configInfo = string.Format("{0}{1}", configInfo, @"DataClad.ProcessingRules.mda");

                        if (File.Exists(configInfo))
                        {
                            ProcessingRules filterRules = new ProcessingRules();

                            try
                            {
                                // load the default processing rules file
                                filterRules.ReadXml(configInfo);

                                // we must find a row with InstancePlanInfo in the description
                                ProcessingRules.ProcessingRuleRow[] rows = 
                                    (ProcessingRules.ProcessingRuleRow[])(filterRules.ProcessingRule.Select(@"Description LIKE 'PlanInfo=%'"));

                                if (0 < rows.Length)
                                {
                                    int mark = rows[0].Description.IndexOf('=');

                                    if (-1 < mark)
                                    {
                                        PlanInfo instPlanInfo = PlanInfo.Deserialize(rows[0].Description.Substring(mark + 1));

                                        // The key is the XML text of a Root element with Machine
                                        // and Volume children, such as
                                        // <Root><Machine>PC1</Machine><Volume>Data
                                        // (C:)</Volume></Root>. Plans share a key only when both
                                        // strings match.
                                        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                                        System.Xml.XmlElement node = document.CreateElement("Root");
                                        System.Xml.XmlElement machine = document.CreateElement("Machine");
                                        System.Xml.XmlElement volume = document.CreateElement("Volume");

                                        machine.InnerText = instPlanInfo.Machine;
                                        volume.InnerText = instPlanInfo.Volume;

                                        node.AppendChild(machine);
                                        node.AppendChild(volume);

                                        document.AppendChild(node);

                                        if (!volumeInstances.ContainsKey(document.InnerXml))
                                        {
                                            volumeInstances.Add(document.InnerXml, 
                                                                new List<string>());
                                        }

                                        // Stores the folder name relative to the plan folder: for
                                        // plan folder E:\P\ and directory E:\P\Docs the stored
                                        // name is Docs.
                                        volumeInstances[document.InnerXml].Add(directory.Remove(0, planFolder.Length));
                                    }
                                }
                            }
                            catch (IOException)
                            {
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct drive roots of the plan's enabled include rules, sorted
        /// case-insensitively. For rules on C:\Users\x and c:\Data, one entry remains, spelled as
        /// the first one found.
        /// </summary>
        public string[] Paths(string destination, string name)
        {
            List<string> sources = new List<string>();

            if (!string.IsNullOrEmpty(destination))
            {
                // Get the engine rules file for the plan
                string planFolder = Path.Combine(destination, RuleConfigInfo.GartelixFolder);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, name);

                if (!planFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    planFolder = string.Format("{0}{1}", planFolder, Path.DirectorySeparatorChar);
                }

                planFolder = string.Format("{0}{1}", planFolder, @"DataClad.ProcessingRules.mda");

                ProcessingRules filterRules = new ProcessingRules();

                // Unlike ProviderID and Volume, every exception is caught here, so a rules file
                // that fails to load yields the roots gathered so far, possibly none.
                if (File.Exists(planFolder))
                {
                    try
                    {
                        // load the default processing rules file
                        filterRules.ReadXml(planFolder);

                        // Find the include rules
                        DataRow[] rows = filterRules.ProcessingRule.Select(@"Action = 'Include'");

                        foreach (var item in rows)
                        {
                            ProcessingRules.ProcessingRuleRow rule = 
                                (ProcessingRules.ProcessingRuleRow)item;

                            if (rule.Enabled)
                            {
                                string path = ProcessingRulesHelper.GetLiteralPathForRow(rule);
                                // GetPathRoot keeps only the root, so several folders on one drive
                                // collapse into one entry.
                                string dir = Path.GetPathRoot(path);
                                int index = sources.BinarySearch(dir,
                                                                global::System.StringComparer.InvariantCultureIgnoreCase);

                                if (index < 0)
                                {
                                    sources.Insert(~index, dir);
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return sources.ToArray();
        }

        /// <summary>
        /// Restores one stored file version to restoreLocation through whichever interface store
        /// implements; the version is identified by instance ID, checksum and UTC times. A store
        /// implementing neither interface returns the default ResultCode.
        /// </summary>
        public Tanagra.DataClad.Providers.ResultCode RestoreFile(object store, 
                                                                 string restoreLocation, 
                                                                 string filePath, 
                                                                 long instanceID, 
                                                                 string Checksum, 
                                                                 DateTime CreationTimeUtc, 
                                                                 DateTime LastWriteTimeUtc)
        {
            Tanagra.DataClad.Providers.ResultCode rc = default(Tanagra.DataClad.Providers.ResultCode);

            // The users list passed to Restore holds an empty string and then a fixed string
            // literal.
            ArrayList users = new ArrayList();

            users.Add(string.Empty);
            users.Add("DUMMYAA000-0000-1111-2222-3333-4444");

            global::Tanagra.DataClad.DataAccess.FileInstance fileInstance = 
                new global::Tanagra.DataClad.DataAccess.FileInstance(filePath);

            fileInstance.InstanceID =  instanceID;
            fileInstance.Checksum = Checksum;
            fileInstance.CreationTimeUtc = CreationTimeUtc;
            fileInstance.LastWriteTimeUtc = LastWriteTimeUtc;

            // IBackupProvider is tried first, so a store implementing both interfaces uses the
            // provider's Restore.
            Tanagra.DataClad.Providers.IBackupProvider backupProvider = store as Tanagra.DataClad.Providers.IBackupProvider;

            if (backupProvider != null)
            {
                rc = backupProvider.Restore(filePath,
                                            fileInstance,
                                            restoreLocation,
                                            users);
            }
            else
            {
                Tanagra.DataClad.IFileStore2 fileStore = store as Tanagra.DataClad.IFileStore2;

                if (fileStore != null)
                {
                    rc = fileStore.Restore(filePath,
                                           fileInstance,
                                           restoreLocation,
                                           users);
                }
            }

            return rc;
        }

        /// <summary>
        /// Tests only whether the sink's instances folder exists under the application data path,
        /// the folder that also holds its error database.
        /// </summary>
        public bool PlanOnSystem(string instance)
        {
            string instanceBackupData = 
                string.Format(@"{0}\instances\{1}\",
                              ConfigManager.Instance.AppDataPath(string.Empty),
                              instance);
            return Directory.Exists(instanceBackupData);
        }

        /// <summary>
        /// A sink still loaded in the engine returns its live provider. Otherwise an FSFileStore2
        /// is built from the destination, plan name and instance ID. RestoreFile and the Enumerate
        /// methods test the result's type; new Guid throws if instance is not a GUID.
        /// </summary>
        public object GetFileStore(string destination, string name, string instance)
        {
            object store = null;
            IEngineController engineController = EngineController;
            IMessageSinkController msc = engineController.GetMessageSinkControllerById(new Guid(instance));

            if (msc != null)
            {
                store = msc.GetProvider();
            }
            else
            {
                store = new FSFileStore2(destination, name, instance);
            }

            return store;
        }

        /// <summary>
        /// Returns an empty array when store is neither type or the call fails. Provider failures
        /// are written to the console, while file-store failures are dropped.
        /// </summary>
        public global::Tanagra.DataClad.DataAccess.FileInstance[] EnumerateInstances(object store, 
                                                                                     string path)
        {
            global::Tanagra.DataClad.DataAccess.FileInstance[] instances = new global::Tanagra.DataClad.DataAccess.FileInstance[] { };
            Tanagra.DataClad.Providers.IBackupProvider backupProvider = 
                store as Tanagra.DataClad.Providers.IBackupProvider;

            if (backupProvider != null)
            {
                try
                {
                    instances = backupProvider.EnumerateInstances(path);
                }
                catch (Exception ex)
                {
                    global::System.Console.WriteLine(string.Format("IBackupProvider.EnumerateInstances {0}", ex.Message));
                }
            }
            else
            {
                Tanagra.DataClad.IFileStore2 fileStore = store as Tanagra.DataClad.IFileStore2;

                if (fileStore != null)
                {
                    try
                    {
                        instances = fileStore.EnumInstances(path);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return instances;
        }

        /// <summary>
        /// Same dispatch and failure handling as EnumerateInstances.
        /// </summary>
        public string[] EnumerateFiles(object store, string path)
        {
            string[] files = new string[] { };
            Tanagra.DataClad.Providers.IBackupProvider backupProvider = store as Tanagra.DataClad.Providers.IBackupProvider;

            if (backupProvider != null)
            {
                try
                {
                    files = backupProvider.EnumerateFiles(path);
                }
                catch (Exception ex)
                {
                    global::System.Console.WriteLine(string.Format("IBackupProvider.EnumerateFiles {0}", ex.Message));
                }
            }
            else
            {
                Tanagra.DataClad.IFileStore2 fileStore = store as Tanagra.DataClad.IFileStore2;

                if (fileStore != null)
                {
                    try
                    {
                        files = fileStore.EnumFiles(path);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Same dispatch, except the provider branch has no try, so an exception from
        /// EnumerateFolders reaches the caller; file-store failures still give an empty array.
        /// </summary>
        public string[] EnumeratePaths(object store, string path)
        {
            string[] paths = new string[] { };
            Tanagra.DataClad.Providers.IBackupProvider backupProvider = store as Tanagra.DataClad.Providers.IBackupProvider;

            if (backupProvider != null)
            {
                paths = backupProvider.EnumerateFolders(path);
            }
            else
            {
                Tanagra.DataClad.IFileStore2 fileStore = store as Tanagra.DataClad.IFileStore2;

                if (fileStore != null)
                {
                    try
                    {
                        paths = fileStore.EnumDirectories(path);
                    }
                    catch
                    {
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// Points every RetrievedContents rule in the shared rules manager at newPath, saves the
        /// rules file and reconfigures each sink. The filtered-rule cache is cleared and running
        /// verifies are cancelled first. ConfigMessageSink runs only after the save.
        /// </summary>
        public void BlackListPath(string newPath)
        {
            IEngineController engine = EngineController;
            IMessageSinkController[] controllers = engine.EnumMessageSinkControllers();

            Tanagra.DataClad.ProcessingRulesHelper.ClearFilteredRuleCache();

            foreach (IMessageSinkController msc in controllers)
            {
                // Stop constant Verify on the sink, to prevent blockage with the user.
                engine.CancelProviderVerify(msc.GetMessageSinkId());
            }

            // Retrieve content rules are always in the same place
            ProcessingRules.ProcessingRuleRow[] rows =
                (ProcessingRules.ProcessingRuleRow[])
                Tanagra.DataClad.ProcessingRulesManager.Instance.Rules.ProcessingRule.Select(@"Description='RetrievedContents'");

            // Matches the description RetrievedContents that CreateMailPlan and CreateNewPlan give
            // their retrieve-folder exclusion, so every such rule held by the manager is updated.
            foreach (ProcessingRules.ProcessingRuleRow rule in rows)
            {
                ProcessingRules.PathRow[] paths = rule.GetPathRows();

                foreach (ProcessingRules.PathRow path in paths)
                {
                    // Update each plan
                    path.Path_text = newPath;
                    // Each path row's edit is committed before FixupRules and SafeSave see the
                    // table.
                    path.AcceptChanges();
                }
            }

            Tanagra.DataClad.ProcessingRulesManager.Instance.FixupRules(
                                                Tanagra.DataClad.ProcessingRulesManager.Instance.Rules);

            Tanagra.DataClad.ProcessingRulesManager.Instance.SafeSave(
                                                ConfigManager.Instance.AppDataPath("BackupRules.xml"));

            foreach (IMessageSinkController msc in controllers)
            {
                engine.ConfigMessageSink(msc.GetMessageSinkId());
            }
        }
        
        /// <summary>
        /// Queries the engine on each access, so the array lists the sinks present at that moment.
        /// </summary>
        protected internal IMessageSinkController[] Controllers
        {
            get
            {
                return EngineController.EnumMessageSinkControllers();
            }
        }

        /// <summary>
        /// Reads the client from _gartelixAPI each time. That field is null before Initialize and
        /// after Dispose, so this property and EngineController throw NullReferenceException
        /// outside that window.
        /// </summary>
        protected internal BMUClient BackupClient
        {
            get
            {
                return _gartelixAPI.GetClient();
            }
        }

        /// <summary>
        /// Every engine call in this class goes through here, which asks the client each time
        /// instead of keeping the controller.
        /// </summary>
        protected internal IEngineController EngineController
        {
            get
            {
                return BackupClient.EngineController;
            }
        }

        /// <summary>
        /// Returns a new array on each call, so callers may change it. The patterns are upper case
        /// and CreateNewPlan removes category patterns by exact match, so a category pattern
        /// removes one of these only when its case matches.
        /// </summary>
        public string[] OtherExcluded
        {
            get
            {
                string[] excluded = new string[]
                {
                    "DATACLAD*.*",  // DataClad temporary files
                    "*.APP",        // Folder Marker
                    "*.BAT",        // Batch script
                    "*.CGI",        // a simple CGI program
                    "*.COM",        // Command File (executable)
                    "*.DCT",        // Template for Word
                    "*.EXE",        // Program
                    "*.DLL",        // Dynamic Link Library (Program)
                    "*.LOG",        // Log file text
                    "*.PIF",        // Window program information
                    "*.SCR",        // Screen saver
                    "*.TMP",        // Temporary
                    "*.VB",         // VB script
                    "*.VHD",        // Virtual Hard Disk
                    "*.VPC",        // Virtual PC
                    "*.WS",         // Windows script file
                    "*.DAT",        // Data file
                    "*.SYS",        // System File
                    "*.LNK",        // Shortcut File
                    "*.PART"        // Incomplete Download
                };

                return excluded;
            }
        }

        /// <summary>
        /// Registers a new provider instance from a rule set. Create writes provider settings to a
        /// temporary settings file, fills RuleConfig and creates the instance, then stamps its ID
        /// into the rules. It then merges them into the shared rules manager, saves, and asks the
        /// engine to configure the new sink. Name, BackupPath and RevisionCount should be set
        /// before Create.
        /// </summary>
        public class ConfigProvider
        {
            /// <summary>
            /// Key-value table handed to ConfigLogic. After Create it also holds the instance
            /// settings and provider_instance_id, and ConfigInfo returns this same table.
            /// </summary>
            protected Hashtable RuleConfig;

            public string Name
            {
                get;
                set;
            }

            public string BackupPath
            {
                get;
                set;
            }

            public int RevisionCount
            {
                get;
                set;
            }

            public ConfigProvider()
            {
                // With the default count of 1, revisions_enabled is written as False unless a
                // caller raises RevisionCount above 1.
                RevisionCount = 1;
                RuleConfig = new Hashtable();
                RuleConfig["task"] = Tanagra.DataClad.Providers.RuleTask.Backup;
            }

            public void Create(ProcessingRules rules)
            {
                RuleConfig["rules"] = rules;

                // GetTempFileName creates an empty file to reserve a unique name. Deleting it
                // leaves only the path, so XMLSettings starts with no file there.
                string settingsFile = Path.GetTempFileName();

                File.Delete(settingsFile);

                XMLSettings.Settings settings = new XMLSettings.Settings(string.Empty, settingsFile);

                settings.SaveSettingStr("ProviderSettings", "dest", BackupPath);
                settings.SaveSettingStr("ProviderSettings", "usermachine", Name);
                // Booleans are stored as their ToString text: secure is always False and
                // IsOneClickBackup always True for instances created here.
                settings.SaveSettingStr("ProviderSettings", "secure", false.ToString());
                settings.SaveSettingStr("ProviderSettings", "revisions_enabled", (RevisionCount > 1).ToString());
                settings.SaveSettingInt("ProviderSettings", "revisions", RevisionCount);
                settings.SaveSettingStr("ProviderSettings", "UserApplicationData", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                settings.SaveSettingStr("ProviderSettings", "EnvUserName", Environment.UserName);
                settings.SaveSettingStr("ProviderSettings", "IsOneClickBackup", true.ToString());

                // configured_rules refers to the same ProcessingRules object as rules, not a copy,
                // so the provider ID replacement below shows through both keys.
                RuleConfig["configured_rules"] = RuleConfig["rules"];
                RuleConfig["provider_instance_name"] = Name;
                RuleConfig["provider_type"] = new Guid("52D09E46-4370-4106-87AC-5025ACFF808F").ToString();
                RuleConfig["provider_name"] = "Tanagra.HardDisk";

                // AssignNewInstanceID runs before the settings object is added to RuleConfig. Its
                // result is then written into those settings as InstanceID, so CreateInstance
                // receives the completed table.
                string instanceID = ConfigLogic.AssignNewInstanceID(RuleConfig);

                RuleConfig["provider_instance_settings"] = settings;

                settings.SaveSettingStr("ProviderSettings", "InstanceID", instanceID);

                string providerInstanceID = ConfigLogic.CreateInstance(RuleConfig);

                // The ID returned by CreateInstance is stored back in RuleConfig, where readers of
                // ConfigInfo find it under provider_instance_id.
                RuleConfig["provider_instance_id"] = providerInstanceID;

                // Rules still carrying Guid.Empty as their provider ID are bound to the new
                // instance before they are merged into the shared rule set.
                ProcessingRulesHelper.ReplaceProviderID(rules, Guid.Empty.ToString(), providerInstanceID);
                ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(rules);
                ProcessingRulesHelper.AddRules(ProcessingRulesManager.Instance.Rules, rules);

                // The shared rules are saved to BackupRules.xml before the engine is asked to
                // configure the new sink.
                ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));

                // Reaches the engine through the singleton, so this creates and initializes
                // BackupEngine if no instance exists yet.
                BackupEngine.Instance.EngineController.ConfigMessageSink(new Guid(providerInstanceID));
            }

            /// <summary>
            /// Returns the live table rather than a copy, so changes made through it affect this
            /// provider object.
            /// </summary>
            public Hashtable ConfigInfo
            {
                get
                {
                    return RuleConfig;
                }
            }
        }
    }
}
