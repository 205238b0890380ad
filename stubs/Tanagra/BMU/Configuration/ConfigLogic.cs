// Stand-in for the outside engine Tanagra: ConfigLogic, the instance id of a new plan and its settings file.
using System;
using System.Collections;
using System.IO;
using Tanagra.Utility;

namespace Tanagra.BMU.Configuration
{
    public static class ConfigLogic
    {
        public static string AssignNewInstanceID(Hashtable ruleConfig)
        {
            string id = Guid.NewGuid().ToString();
            ruleConfig["provider_instance_id"] = id;
            return id;
        }

        /// <summary>
        /// Writes &lt;InstanceDir&gt;\&lt;id&gt;\&lt;id&gt;.xml from the committed provider settings
        /// (ruleConfig["provider_instance_settings"]) and the [Instance] keys, and returns the id.
        /// </summary>
        public static string CreateInstance(Hashtable ruleConfig)
        {
            string id = (string)ruleConfig["provider_instance_id"] ?? AssignNewInstanceID(ruleConfig);
            XMLSettings.Settings settings = InstanceManager.SettingsOf(id);
            Directory.CreateDirectory(Path.GetDirectoryName(settings.XMLFileName));

            XMLSettings.Settings committed = ruleConfig["provider_instance_settings"] as XMLSettings.Settings;
            if (committed != null && File.Exists(committed.XMLFileName))
            {
                File.Copy(committed.XMLFileName, settings.XMLFileName, true);
            }
            settings.SaveSettingStr("Instance", "NewProvider", bool.TrueString);
            settings.SaveSettingStr("Instance", "User Name", (string)ruleConfig["provider_instance_name"]);
            settings.SaveSettingStr("Instance", "Name", (string)ruleConfig["provider_name"]);
            settings.SaveSettingStr("Instance", "ID", id);
            settings.SaveSettingStr("Instance", "ProviderTypeID", (string)ruleConfig["provider_type"]);
            return id;
        }
    }
}
