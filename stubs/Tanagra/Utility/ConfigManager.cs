// Stand-in for the outside engine Tanagra: ConfigManager, the engine's folders and its two settings files.
using System;
using System.IO;
using Tanagra.BMU.Configuration;

namespace Tanagra.Utility
{
    /// <summary>
    /// Install files (PathToConfig) lie beside the running program; user files (AppDataPath, PathToUserData,
    /// InstanceDir) in Branding's product data folder. The Config file is config\config.xml of the install,
    /// the Preferences file the rssuserprefs.xml that BMUClient copies into the product data folder.
    /// </summary>
    public class ConfigManager
    {
        public enum ConfigFile
        {
            Config,
            Preferences
        }

        private static readonly ConfigManager instance = new ConfigManager();

        public static ConfigManager Instance
        {
            get { return instance; }
        }

        public string GetSettingStr(ConfigFile file, string section, string key, string def)
        {
            return Settings(file).GetSettingStr(section, key, def);
        }

        public void SaveSettingStr(ConfigFile file, string section, string key, string value)
        {
            Settings(file).SaveSettingStr(section, key, value);
        }

        public void DeleteKey(ConfigFile file, string section, string key)
        {
            Settings(file).DeleteKey(section, key);
        }

        public string AppDataPath(string fileName)
        {
            return Path.Combine(Branding.GetProductDataPath(), Local(fileName));
        }

        public string PathToConfig(string relativePath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Local(relativePath));
        }

        public string PathToUserData(string fileName)
        {
            return AppDataPath(fileName ?? string.Empty);
        }

        public string InstanceDir
        {
            get { return AppDataPath("instances") + Path.DirectorySeparatorChar; }
        }

        public string GetAppDataSubDir()
        {
            return Path.Combine(Branding.Instance.GetName(Branding.NameType.Company), Branding.Instance.GetName(Branding.NameType.Product));
        }

        private XMLSettings.Settings Settings(ConfigFile file)
        {
            return new XMLSettings.Settings(string.Empty,
                file == ConfigFile.Config ? PathToConfig(@"config\config.xml") : AppDataPath("rssuserprefs.xml"));
        }

        internal static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
