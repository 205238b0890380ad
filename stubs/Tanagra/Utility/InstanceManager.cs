// Stand-in for the outside engine Tanagra: InstanceManager, the settings file <InstanceDir>\<id>\<id>.xml of each plan.
using System.IO;

namespace Tanagra.Utility
{
    public class InstanceManager
    {
        private static readonly InstanceManager instance = new InstanceManager();

        public static InstanceManager Instance
        {
            get { return instance; }
        }

        public static XMLSettings.Settings SettingsOf(string id)
        {
            return new XMLSettings.Settings(string.Empty, Path.Combine(ConfigManager.Instance.InstanceDir, id, id + ".xml"));
        }

        public int GetSettingInt(string id, string section, string key, int def)
        {
            int value;
            return int.TryParse(GetSettingStr(id, section, key, def.ToString()), out value) ? value : def;
        }

        public string GetSettingStr(string id, string section, string key, string def)
        {
            return SettingsOf(id).GetSettingStr(section, key, def);
        }

        public void SaveSettingStr(string id, string section, string key, string value)
        {
            SettingsOf(id).SaveSettingStr(section, key, value);
        }

        public void DeleteKey(string id, string section, string key)
        {
            SettingsOf(id).DeleteKey(section, key);
        }
    }
}
