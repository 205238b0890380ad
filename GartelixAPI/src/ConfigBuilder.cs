/*
 * Collects the settings for one backup configuration (rules, name, destination folder, revision
 * options) and turns them into a committed hard-disk provider instance. Callers set the backup
 * path, name, revision values and optional rules or source specs first, because CreateConfig reads
 * them when Create runs. Create picks a rule set, has CreateConfig fill the ruleConfig hashtable
 * and a temporary settings file, and commits them through ProviderConfigPanelContainer. After a
 * successful commit it creates the instance and writes its ID into the rules. AddBackupRules then
 * merges the result into the global rule store, and CreateConfigReattach builds settings for an
 * instance from a supplied hashtable.
 */
using System;
using System.Configuration;
using System.Collections;
using Tanagra.Utility;
using System.IO;
using System.Runtime.Remoting;
using Tanagra.BMU;
using Tanagra.BMU.Configuration;
using Tanagra.Interop;
using Tanagra.DataClad;
using Tanagra.DataClad.UI;
using Tanagra.DataClad.Providers;
using Gartelix.API;


namespace Gartelix.API
{
    public class ConfigBuilder
    {
        /// <summary>
        /// Key/value bag passed to ConfigLogic and exposed as configInfo. CreateConfig fills keys
        /// such as "rules", "provider_type" and "provider_instance_settings".
        /// </summary>
        private Hashtable ruleConfig = null;
        /// <summary>
        /// Becomes true only at the end of CreateConfig, after CommitConfiguration has returned.
        /// </summary>
        private bool mCommitSuccess = false;
        private ProcessingRules customRules = null;

        private Tanagra.Utility.PathSpec[] sourceSpec = null;
        private string configName = null;
        private string backupPath = null;
        private int revisionCount;
        private bool revisionFlag;

        public Hashtable configInfo
        {
            get { return ruleConfig; }
        }

        public bool RevisionEnabled
        {
            get { return revisionFlag; }
            set { revisionFlag = value; }
        }

        public int RevisionCount
        {
            get { return revisionCount; }
            set { revisionCount = value; }
        }

        public ConfigBuilder()
        {
            this.ruleConfig = new Hashtable();
            // Every builder starts as a backup task; CreateConfig casts this entry back to
            // RuleTask when it commits.
            ruleConfig["task"] = RuleTask.Backup;
            revisionFlag = false;
            revisionCount = 1;
        }

        public void SetSourceSpec(string path, bool subFolder, string[] filters, string[] exceptions)
        {
            sourceSpec = new PathSpec[1];
            sourceSpec[0] = new PathSpec(path, subFolder, string.Empty, filters, exceptions);
        }

        public void SetSourceSpec(PathSpec[] paths)
        {
            // The array is kept as given. CreateConfig adds one Include rule per entry.
            sourceSpec = paths;
        }

        public void SetBackupPath(string path)
        {
            backupPath = path;

            // The destination folder is created right away, so it exists even if Create is never
            // called.
            if (!Directory.Exists(backupPath))
            {
                Directory.CreateDirectory(backupPath);
            }
        }

        public void SetName(string name)
        {
            configName = name;
        }

        public void SetCustomRules(ProcessingRules rules)
        {
            customRules = rules;
        }

        public ProcessingRules Create()
        {
            return Create(null);
        }

        /// <summary>
        /// Precedence is override rules, then rules from SetCustomRules, then a fresh load of
        /// DefaultRules.xml. The chosen object is changed in place and returned.
        /// </summary>
        public ProcessingRules Create(ProcessingRules overrideRules)
        {
            ProcessingRules rules;
            if (overrideRules != null)
            {
                rules = overrideRules;
            }
            else if (customRules != null)
            {
                rules = customRules;
            }
            else
            {
                rules = new ProcessingRules();
                rules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));
                ProcessingRulesHelper.UpdateFilterToProviderRule(rules, true);
            }

            try
            {
                CreateConfig(rules);

                // Creates the real instance, then replaces every empty-GUID provider ID in the
                // rules with the new instance ID and swaps virtual folders for real paths.
                if (mCommitSuccess)
                {
                    // The configuration was committed so we can now create an instance

                    string instance = ConfigLogic.CreateInstance(ruleConfig);
                    ruleConfig["provider_instance_id"] = instance;
                    ProcessingRulesHelper.ReplaceProviderID(rules, Guid.Empty.ToString(), instance);
                    ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(rules);
                }

            }
            catch (Exception e)
            {
                // Any failure in configuring or creating the instance is logged and Create returns
                // null instead of the rules.
                DBG.ERROR("### ConfigBuilder.Create() - " + e.ToString());
                rules = null;
            }

            return rules;
        }

        public void AddBackupRules(ProcessingRules rules)
        {
            try
            {
                // Adds the rules to the process-wide rule store and saves it to BackupRules.xml
                // under app data. A failure is only logged.
                ProcessingRulesHelper.AddRules(ProcessingRulesManager.Instance.Rules, rules);
                ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
            }
            catch (Exception e)
            {
                DBG.ERROR("### ConfigBuilder.Commit() - " + e.ToString());
            }
            finally
            {
                if (rules != null)
                {
                    // The passed rules are disposed even when the merge fails, so the caller must
                    // not use them afterwards.
                    rules.Dispose();
                }
            }
        }

        private void CreateConfig(ProcessingRules rules)
        {
            ruleConfig["rules"] = rules;

            //Step 1a - Get all provider settings (i.e. Destination, Security, AutoUpdate)
            ProviderConfigPanelContainer ctl = new ProviderConfigPanelContainer();

            // Takes a unique temp name and deletes the empty file it creates, leaving a free path
            // for the settings object.
            string path = Path.GetTempFileName();
            File.Delete(path);

            XMLSettings.Settings instanceSettings = new XMLSettings.Settings("", path);
            instanceSettings.SaveSettingStr("ProviderSettings", "dest", backupPath);
            instanceSettings.SaveSettingStr("ProviderSettings", "usermachine", configName);
            instanceSettings.SaveSettingStr("ProviderSettings", "secure", false.ToString());
            // Revision settings come from RevisionEnabled and RevisionCount, so they must be set
            // before Create.
            instanceSettings.SaveSettingStr("ProviderSettings", "revisions_enabled", revisionFlag.ToString());
            instanceSettings.SaveSettingInt("ProviderSettings", "revisions", revisionCount);
            instanceSettings.SaveSettingStr("ProviderSettings", "UserApplicationData", Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            instanceSettings.SaveSettingStr("ProviderSettings", "EnvUserName", Environment.UserName);
            instanceSettings.SaveSettingStr("ProviderSettings", "IsOneClickBackup", true.ToString());

            //Step 1b - Add the Source(s) to ruleConfig
            if (sourceSpec != null)
            {
                //to avoid modification of the original supplied sourceSpec 
                //we will do a quick copy.
                PathSpec[] newPathSpec = new PathSpec[1];
                string newPath;

                foreach (PathSpec path1 in sourceSpec)
                {
                    newPath = string.Copy(path1.Path);
                    // A trailing backslash is trimmed from the rule path, so "D:\Data\" becomes
                    // "D:\Data".
                    if (newPath[newPath.Length - 1] == '\\')
                    {
                        newPath = newPath.Substring(0, newPath.Length - 1);
                    }
                    // The single-slot array is reused on each pass and holds the current untrimmed
                    // spec; only the rule's path string is trimmed.
                    newPathSpec[0] = path1;
                    ProcessingRulesHelper.AddRuleWithFilters((ProcessingRules)ruleConfig["rules"],
                        Guid.NewGuid(),
                        true,
                        false,
                        AppSettingsManager.Instance.AppSettings["RuleType"],
                        newPath,
                        ProcessingRulesAction.Include.ToString(),
                        new Guid(),
                        newPathSpec);
                }
            }

            // Both keys point at the same ProcessingRules object, not a copy.
            ruleConfig["configured_rules"] = ruleConfig["rules"];
            ruleConfig["provider_instance_name"] = configName;

            //Step 2a - Setup and commit the configuration for the HardDisk Provider
            Guid guid = new Guid("52D09E46-4370-4106-87AC-5025ACFF808F");
            ruleConfig["provider_type"] = guid.ToString();
            ruleConfig["provider_name"] = "Tanagra.HardDisk";

            // The provider is the hard-disk type whose ID is set just above, with backupPath as
            // its target.
            ctl.SetProvider(guid, backupPath);

            // Set the Drives list - also sets the provider instanceID
            ProcessingRulesHelper.AddDrivesToRule((ProcessingRules)ruleConfig["rules"],
                 guid.ToString(), false, AppSettingsManager.Instance.AppSettings["RuleType"]);

            // A provisional instance ID is written into the settings before the commit; Create
            // later replaces the empty-GUID provider IDs with the final one.
            string tempInstance = ConfigLogic.AssignNewInstanceID(ruleConfig);
            ruleConfig["provider_instance_settings"] = instanceSettings;
            instanceSettings.SaveSettingStr("ProviderSettings", "InstanceID", tempInstance);

            ctl.CommitConfiguration(instanceSettings, (RuleTask)ruleConfig["task"], true);
            mCommitSuccess = true;
        }

        /// <summary>
        /// Writes the settings for an instance built from a caller-supplied hashtable. It reads
        /// "provider_instance_name", "provider_name", "provider_type" and "destinationFolder", and
        /// each must be a string or absent. It returns the new instance ID.
        /// </summary>
        public string CreateConfigReattach(Hashtable config)
        {
            string tempFile = Path.GetTempFileName();
            File.Delete(tempFile);

            XMLSettings.Settings instanceSettings = new XMLSettings.Settings(string.Empty, tempFile);

            String UniqueID = ConfigLogic.AssignNewInstanceID(config);
            // Plain concatenation: with ID "X" the folder is InstanceDir + "X" and the file is
            // that folder plus "\X.xml", so InstanceDir must already end with a separator.
            string configDir = ConfigManager.Instance.InstanceDir + UniqueID;
            if (!Directory.Exists(configDir))
            {
                IOPermissions.CreateDirectory(configDir);
            }
            string xmlFile = configDir + @"\" + UniqueID + ".xml";

            XMLSettings.Settings settings = new XMLSettings.Settings(string.Empty, xmlFile);

            instanceSettings.SaveSettingStr("Instance", "NewProvider", bool.TrueString);
            instanceSettings.SaveSettingStr("Instance", "User Name", (string)config["provider_instance_name"]);
            instanceSettings.SaveSettingStr("Instance", "Name", (string)config["provider_name"]);
            instanceSettings.SaveSettingStr("Instance", "ID", UniqueID);
            instanceSettings.SaveSettingStr("Instance", "Default", bool.TrueString);
            instanceSettings.SaveSettingStr("Instance", "ProviderTypeID", (string)config["provider_type"]);
            instanceSettings.SaveSettingStr("ProviderSettings", "dest", (string)config["destinationFolder"]);
            instanceSettings.SaveSettingStr("ProviderSettings", "usermachine", (string)config["provider_instance_name"]);
            instanceSettings.SaveSettingStr("ProviderSettings", "secure", false.ToString());
            instanceSettings.SaveSettingStr("ProviderSettings", "revisions_enabled", revisionFlag.ToString());
            instanceSettings.SaveSettingInt("ProviderSettings", "revisions", revisionCount);

            //disable proxy filecopy
            DBG.INFO("ConfigBuilder::CreateConfigReattach() - Backup Destination is a local volume");
            instanceSettings.SaveSettingStr("ProviderSettings", "proxy_filecopy", false.ToString());
            instanceSettings.SaveSettingStr("ProviderSettings", "InstanceID", UniqueID);

            //Copy the settings over
            File.Copy(instanceSettings.XMLFileName, xmlFile, true);
            // The settings were built in a temp file and copied over the instance's XML file with
            // overwrite, replacing any earlier file there.
            return UniqueID;
        }
    }
}
