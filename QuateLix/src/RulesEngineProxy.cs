/*
 * Wraps the IWDRules rules service behind simple bool-returning calls. Most methods take
 * objectLock, clear the one shared WDDictionary, fill it with named arguments, run a named rule
 * through ExecuteRule and map the WorkflowResult to a bool, or to a nullable bool for
 * IsFileFolderIncluded. Exceptions inside those calls are logged with ApplicationLog and leave the
 * default result, usually false. IsBlacklisted and ShouldTally call the service directly, without
 * the dictionary, the lock or a catch. Category choices are keyed by six fixed GUID strings and
 * are turned into CategoryFlags before they are passed to the rules.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WDCollections;
using WDIO;
using WDUtilities;
using WDRulesService;
using QuateLix.Utilities;
using QuateLix.Properties;


namespace QuateLix
{
    public class RulesEngineProxy
    {
        #region Protected Members
        /// <summary>
        /// Serializes use of _rulesDictionary, which every rule call clears and refills. Without
        /// the lock, two threads could mix each other's arguments into one call.
        /// </summary>
        private object objectLock = new object();
        /// <summary>
        /// Holds the instance returned by Singleton. The public constructor still allows separate
        /// instances, each with its own lock, dictionary and service object.
        /// </summary>
        protected static RulesEngineProxy _instance;
        /// <summary>
        /// Argument bag reused for every ExecuteRule call. Each method calls RemoveAll first, so no
        /// arguments carry over from an earlier call.
        /// </summary>
        private WDDictionary _rulesDictionary = new WDDictionary();
        private IWDRules _rulesService = new WDRules() as IWDRules;
        #endregion Protected Members

        #region Constructors

        /// <summary>
        /// Constructs this <see cref="RulesEngineProxy"/>.
        /// </summary>
        public RulesEngineProxy()
        {
        }

        #endregion Constructors

        #region Accessors

        /// <summary>
        /// Creates the instance on first read and returns the same one afterwards. The check and
        /// the assignment are not under any lock.
        /// </summary>
        public static RulesEngineProxy Singleton
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RulesEngineProxy();
                }

                return _instance;
            }
        }

        #endregion Accessors

        #region Protected Methods

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Asks the rules service to delete the rules for one destination, passing Category as
        /// CategoryFlags.Other. The return value is true only when the rule reports Success.
        /// </summary>
        public bool DeleteDestinationRules(string destination)
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("Destination", destination);
                    _rulesDictionary.Add("Category", CategoryFlags.Other);

                    result = _rulesService.ExecuteRule("DeleteDestinationRules", _rulesDictionary);
                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        public bool SetRetrieveContentsFolder()
        {
            WorkflowResult result;
            bool bResult = false;

            // When no retrieve folder is configured, it defaults to "Retrieved Contents" under the
            // user's Personal folder and is saved right away, so the setting is non-empty on later
            // calls. This happens before the lock is taken.
            if ( string.IsNullOrEmpty(Properties.Settings.Default.DesiredRetrieveFolder) )
            {
                Properties.Settings.Default.DesiredRetrieveFolder = System.IO.Path.Combine( Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Retrieved Contents" );
                Properties.Settings.Default.Save();
            }

            string source = VolumeInfo.PathAsVolume( Properties.Settings.Default.DesiredRetrieveFolder );
            // The rule receives a path ending in the separator. A converted path ending in
            // "Retrieved Contents" gets "\" appended, and one that already ends in the separator
            // is left as is.
            if (!source.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                source = string.Format("{0}{1}", 
                    source, 
                    Path.DirectorySeparatorChar);
            }

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", Environment.UserName);
                    _rulesDictionary.Add("Source Path", source);

                    result = _rulesService.ExecuteRule("SetRetrieveFolder", _rulesDictionary);
                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns false without calling the service when sourceVolume is null or empty. Otherwise
        /// it is true only when the Other category is explicitly included for the user and source;
        /// implicit inclusion does not count. No destination is given.
        /// </summary>
        public bool HasCategoryTallyRules(string userName, string sourceVolume )
        {
            WorkflowResult result;
            bool bResult = false;

            if ( !string.IsNullOrEmpty( sourceVolume ) )
            {
                lock (objectLock)
                {
                    try
                    {
                        _rulesDictionary.RemoveAll();
                        _rulesDictionary.Add("User", userName);
                        _rulesDictionary.Add("Source", sourceVolume);
                        _rulesDictionary.Add("Category", CategoryFlags.Other);

                        result = _rulesService.ExecuteRule("IsCategoryIncludedByUser", _rulesDictionary);

                        switch (result)
                        {
                            case WorkflowResult.IncludedExplicit:
                                bResult = true;
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ApplicationLog.Instance.LogEvent(ex.ToString());
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns true when the user has any explicit rule for the Other category on this source
        /// and destination, whether it includes or excludes. Implicit results and failures give
        /// false.
        /// </summary>
        public bool HasCategoryBackupRules(string userName, string sourceVolume, string destinationVolume)
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    _rulesDictionary.Add("Source", sourceVolume);
                    _rulesDictionary.Add("Destination", destinationVolume);
                    _rulesDictionary.Add("Category", CategoryFlags.Other);

                    result = _rulesService.ExecuteRule("IsCategoryIncludedByUser", _rulesDictionary);

                    switch (result)
                    {
                        case WorkflowResult.IncludedExplicit:
                        case WorkflowResult.ExcludedExplicit:
                            bResult = true;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Marks all six categories as selected and stores them for the source with an empty
        /// destination through SetCategoryRules. An empty sourceVolume makes SetCategoryRules
        /// return false.
        /// </summary>
        public bool SetCategoryTallyRules(string userName, string sourceVolume )
        {
            bool bResult = false;

            // SetCategoryRules takes objectLock again on the same thread. C# lock is re-entrant,
            // so this nesting does not deadlock.
            lock (objectLock)
            {
                try
                {
                    Dictionary<string, bool> values = new Dictionary<string, bool>();
                    values.Add("f3bc90b5-6f14-41d3-abab-35bd837b3b6b", true);
                    values.Add("64922e64-4c9a-45bc-bc84-b889fc50553c", true);
                    values.Add("631e23d7-b381-44d5-8201-4204fe508cf3", true);
                    values.Add("891fd160-92b3-4c13-bcdb-6688053906ff", true);
                    values.Add("31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6", true);
                    values.Add("5de283e7-7e31-4c19-800a-0edf9cee3664", true);
    
                    bResult = this.SetCategoryRules( userName, sourceVolume, string.Empty, values );
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// A null or empty sourceVolume leaves out the Source argument, so the rule is evaluated
        /// for the destination alone. The return value is true only when the rule reports Enabled.
        /// </summary>
        public bool IsBackupEnabled(string userName, string sourceVolume, string destinationVolume)
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    if (!string.IsNullOrEmpty(sourceVolume))
                    {
                        _rulesDictionary.Add("Source", sourceVolume);
                    }
                    _rulesDictionary.Add("Destination", destinationVolume);

                    result = _rulesService.ExecuteRule("IsBackupEnabledByUser", _rulesDictionary);
                    bResult = WorkflowResult.Enabled == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        public bool EnableBackup(string userName, string sourceVolume, string destinationVolume, bool bEnabled)
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    // Unlike IsBackupEnabled, only null leaves out Source; an empty string is
                    // passed to the rule as given.
                    if ( sourceVolume != null )
                    {
                        _rulesDictionary.Add("Source", sourceVolume);
                    }
                    _rulesDictionary.Add("Destination", destinationVolume);
                    _rulesDictionary.Add("Enabled", bEnabled);

                    result = _rulesService.ExecuteRule("EnableBackupByUser", _rulesDictionary);
                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Builds a case-insensitive map from each category GUID to whether that category is
        /// included, explicitly or implicitly, for the user, source and destination. Each entry is
        /// a separate CheckCategory call that takes the lock on its own, so the six answers are not
        /// read atomically. CheckCategory logs its own failures and reports false, so a failing
        /// lookup shows as unselected and the method still returns all six keys.
        /// </summary>
        public Dictionary<string, bool> GetSelectedCategories(string userName, string sourceVolume, string destinationVolume)
        {
            Dictionary<string, bool> SelectedCategories = null;

            try
            {
                SelectedCategories = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
                SelectedCategories.Add("f3bc90b5-6f14-41d3-abab-35bd837b3b6b", CheckCategory(1, sourceVolume, destinationVolume, userName));
                SelectedCategories.Add("64922e64-4c9a-45bc-bc84-b889fc50553c", CheckCategory(2, sourceVolume, destinationVolume, userName));
                SelectedCategories.Add("631e23d7-b381-44d5-8201-4204fe508cf3", CheckCategory(4, sourceVolume, destinationVolume, userName));
                SelectedCategories.Add("891fd160-92b3-4c13-bcdb-6688053906ff", CheckCategory(8, sourceVolume, destinationVolume, userName));
                SelectedCategories.Add("31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6", CheckCategory(16, sourceVolume, destinationVolume, userName));
                SelectedCategories.Add("5de283e7-7e31-4c19-800a-0edf9cee3664", CheckCategory(32, sourceVolume, destinationVolume, userName));
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
            }

            return SelectedCategories;
        }

        /// <summary>
        /// Tri-state answer: null when the item is included but has excluded children or excluded
        /// but has included children, true for an implicit or explicit include, and false for any
        /// other result or an exception.
        /// </summary>
        public bool? IsFileFolderIncluded(string userName, string sourcePath, string sourceFile, FileAttributes srcAttributes, string destination, bool bForCategoryBackup)
        {
            WorkflowResult result;
            bool? IsIncluded = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    _rulesDictionary.Add("Source Path", sourcePath);
                    // With a file name the rule checks that one file; without one, it is told to
                    // check the folder's children instead.
                    if (!string.IsNullOrEmpty(sourceFile) && !string.IsNullOrEmpty(sourceFile))
                    {
                        _rulesDictionary.Add("Source File", sourceFile);
                    }
                    else
                    {
                        _rulesDictionary.Add("Check Children", true);
                    }
                    _rulesDictionary.Add("Source Attributes", srcAttributes);
                    _rulesDictionary.Add("Destination", destination);
                    _rulesDictionary.Add("For Category Backup", bForCategoryBackup);
                    _rulesDictionary.Add("Check Enabled Only", false);

                    result = _rulesService.ExecuteRule("IsIncludedByUser", _rulesDictionary);

                    switch (result)
                    {
                        case WorkflowResult.IncludedWithChildrenExcluded:
                        case WorkflowResult.ExcludedWithChildrenIncluded:
                            IsIncluded = null;
                            break;
                        case WorkflowResult.IncludedImplicit:
                        case WorkflowResult.IncludedExplicit:
                            IsIncluded = true;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return IsIncluded;
         }

        /// <summary>
        /// Returns false without calling the service when sourcePath is null or empty. Otherwise it
        /// turns the selection map into CategoryFlags and sends them with a set of well-known
        /// folder paths to the "SetCategoryRule" rule.
        /// </summary>
        public bool SetCategoryRules(string userName, string sourcePath, string destination, Dictionary<string, bool> selectedCategories)
        {
            WorkflowResult result;
            CategoryFlags categories = CategoryFlags.None;
            bool bResult = false;

            if (!string.IsNullOrEmpty(sourcePath))
            {
                lock (objectLock)
                {
                    try
                    {
                        _rulesDictionary.RemoveAll();
                        _rulesDictionary.Add("User", userName);
                        _rulesDictionary.Add("Source Path", sourcePath);
                        _rulesDictionary.Add("Destination", destination);
                        _rulesDictionary.Add("Include", true);
                        _rulesDictionary.Add("Include Sub-Directories", true);

                        // Keys are matched exactly and with case, so they must be the lowercase
                        // GUID text; unknown keys and false values add nothing. For example
                        // {Documents: true, Mail: false, Music: true} gives Documents | Music.
                        foreach (KeyValuePair<string,bool> category in selectedCategories)
                        {
                            switch (category.Key)
                            {
                                case "f3bc90b5-6f14-41d3-abab-35bd837b3b6b":
                                    if ( category.Value )
                                        categories |= CategoryFlags.Documents;
                                    break;
                                case "64922e64-4c9a-45bc-bc84-b889fc50553c":
                                    if (category.Value)
                                        categories |= CategoryFlags.Mail;
                                    break;
                                case "631e23d7-b381-44d5-8201-4204fe508cf3":
                                    if (category.Value)
                                        categories |= CategoryFlags.Movies;
                                    break;
                                case "891fd160-92b3-4c13-bcdb-6688053906ff":
                                    if (category.Value)
                                        categories |= CategoryFlags.Music;
                                    break;
                                case "31e2b3f1-ce1b-47a5-a8ff-48d48b6eb3f6":
                                    if (category.Value)
                                        categories |= CategoryFlags.Other;
                                    break;
                                case "5de283e7-7e31-4c19-800a-0edf9cee3664":
                                    if (category.Value)
                                        categories |= CategoryFlags.Pictures;
                                    break;
                                default:
                                    break;
                            }
                        } 

                        _rulesDictionary.Add("Included Categories", categories);
                        _rulesDictionary.Add("Current User Folder",             VolumeInfo.PathAsVolume(SpecialFolderPath.CurrentUser()));
                        // GetFolderPath returns paths without a trailing backslash, so one is
                        // added before volume conversion to match the other folder values.
                        _rulesDictionary.Add("Application Data Folder",         VolumeInfo.PathAsVolume(string.Format("{0}\\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))));
                        _rulesDictionary.Add("Local Application Data Folder",   VolumeInfo.PathAsVolume(string.Format("{0}\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))));

                        _rulesDictionary.Add("Program Files Folder",            VolumeInfo.PathAsVolume(SpecialFolderPath.ProgramFiles()));
                        // The x86 key is always supplied. When the ProgramFiles(x86) variable is
                        // absent, it gets the same path as Program Files.
                        if (Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null)
                        {
                            _rulesDictionary.Add("Program Files (x86) Folder", VolumeInfo.PathAsVolume(SpecialFolderPath.ProgramFilesx86()));
                        }
                        else
                        {
                            _rulesDictionary.Add("Program Files (x86) Folder", VolumeInfo.PathAsVolume(SpecialFolderPath.ProgramFiles()));
                        }
                        _rulesDictionary.Add("System Root Folder",              VolumeInfo.PathAsVolume(SpecialFolderPath.SystemRoot()));
                        _rulesDictionary.Add("Documents & Settings Folder",     VolumeInfo.PathAsVolume(SpecialFolderPath.DocumentsAndSettings()));
                        _rulesDictionary.Add("Internet Cache Folder",           VolumeInfo.PathAsVolume(string.Format("{0}\\", Environment.GetFolderPath(Environment.SpecialFolder.InternetCache))));
                        _rulesDictionary.Add("Local Temp Folder",               VolumeInfo.PathAsVolume(Path.GetTempPath()));
                        // Built from sourcePath directly without volume conversion; a sourcePath
                        // of "D:\" gives "D:\Temp\".
                        _rulesDictionary.Add("Root Temp Folder",                Path.Combine(sourcePath, "Temp\\"));
                        _rulesDictionary.Add("Program Data Folder",             VolumeInfo.PathAsVolume(SpecialFolderPath.ProgramData()));
                        _rulesDictionary.Add("Public Folder Folder",            VolumeInfo.PathAsVolume(SpecialFolderPath.PublicFolder()));

                        result = _rulesService.ExecuteRule("SetCategoryRule", _rulesDictionary);
                        bResult = WorkflowResult.Success == result;
                    }
                    catch (Exception ex)
                    {
                        ApplicationLog.Instance.LogEvent(ex.ToString());
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// bUseCache chooses between the "CacheSetFileFolderRule" and "SetFileFolderRule" rule
        /// names. ApplyFileFolderCache and ClearFileFolderCache run the matching cache apply and
        /// revert rules. No categories are attached to the rule.
        /// </summary>
        public bool SetFileFolderRule(string userName, string sourcePath, string sourceFile, string destination, bool bInclude, bool bUseCache )
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    _rulesDictionary.Add("Source Path", sourcePath);
                    _rulesDictionary.Add("Source File", sourceFile);
                    _rulesDictionary.Add("Destination", destination);
                    _rulesDictionary.Add( "Include", bInclude );
                    _rulesDictionary.Add("Included Categories", WDRulesService.CategoryFlags.None);

                    result = _rulesService.ExecuteRule(bUseCache ? "CacheSetFileFolderRule" : "SetFileFolderRule", 
                        _rulesDictionary);
                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Runs "CacheFileFolderApply" for the user and returns true only on Success.
        /// </summary>
        public bool ApplyFileFolderCache(string userName)
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);

                    result = _rulesService.ExecuteRule("CacheFileFolderApply", 
                        _rulesDictionary);

                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Runs "CacheFileFolderRevert" with no arguments, so it is not limited to one user.
        /// </summary>
        public bool ClearFileFolderCache()
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();

                    result = _rulesService.ExecuteRule("CacheFileFolderRevert",
                        _rulesDictionary);
                    bResult = WorkflowResult.Success == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// A Disabled result from "CanFileFolderApplyOrRevert" means there is nothing to apply or
        /// revert, reported as empty. Any other result or an exception gives false.
        /// </summary>
        public bool IsFileFolderCacheEmpty()
        {
            WorkflowResult result;
            bool bResult = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    result = _rulesService.ExecuteRule("CanFileFolderApplyOrRevert",
                        _rulesDictionary);
                    bResult = WorkflowResult.Disabled == result;
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Normalizes the path to its volume form with a trailing separator, then asks the service
        /// directly. Exceptions from the conversion or the service are not caught here and reach
        /// the caller.
        /// </summary>
        public bool IsBlacklisted(string sourcePath, string sourceFile, UInt32 attrib)
        {
            bool blacklist = false;

            sourcePath = VolumeInfo.PathAsVolume(sourcePath);
            if (!sourcePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sourcePath = string.Format("{0}{1}",
                    sourcePath,
                    Path.DirectorySeparatorChar);
            }

            if ( _rulesService.IsBlacklisted(sourcePath, sourceFile, attrib) == WorkflowResult.Enabled )
            {
                blacklist = true;
            }

            return blacklist;
        }

        /// <summary>
        /// Returns true only when the source has none of the six category flags included. If
        /// GetIncludedCategories returns Music, the AND with the mask is non-zero and the result is
        /// false; flags outside the mask do not affect the answer.
        /// </summary>
        public bool ShouldTally(string source)
        {
            source = VolumeInfo.PathAsVolume(source);
            if (!source.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                source = string.Format("{0}{1}",
                    source,
                    Path.DirectorySeparatorChar);
            }

            WDRulesService.CategoryFlags categoryFlags = _rulesService.GetIncludedCategories(source);

            return (int)CategoryFlags.None == (((int)CategoryFlags.Documents |
                                               (int)CategoryFlags.Mail |
                                               (int)CategoryFlags.Movies |
                                               (int)CategoryFlags.Music |
                                               (int)CategoryFlags.Other |
                                               (int)CategoryFlags.Pictures) & (int)categoryFlags);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Asks whether one category, given by the integer supplied from GetSelectedCategories, is
        /// included for the user, source and destination. An explicit or implicit include gives
        /// true; anything else, including a logged exception, gives false.
        /// </summary>
        private bool CheckCategory(int categoryType, string sourceVolume, string destinationVolume, string userName)
        {
            WorkflowResult result;
            bool radioButton = false;

            lock (objectLock)
            {
                try
                {
                    _rulesDictionary.RemoveAll();
                    _rulesDictionary.Add("User", userName);
                    _rulesDictionary.Add("Source", sourceVolume);
                    _rulesDictionary.Add("Destination", destinationVolume);
                    _rulesDictionary.Add("Category", categoryType);

                    result = _rulesService.ExecuteRule("IsCategoryIncludedByUser", _rulesDictionary);
                    radioButton = (WorkflowResult.IncludedExplicit == result || WorkflowResult.IncludedImplicit == result);
                }
                catch (Exception ex)
                {
                    ApplicationLog.Instance.LogEvent(ex.ToString());
                }
            }

            return radioButton;
        }

        #endregion Private Methods
    }
}
