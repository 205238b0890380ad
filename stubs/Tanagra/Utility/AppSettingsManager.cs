// Stand-in for the outside engine Tanagra: AppSettingsManager, the appSettings of ConfigManager.xml beside the program.
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Tanagra.Utility
{
    public class AppSettingsManager
    {
        private static AppSettingsManager instance;
        private readonly NameValueCollection appSettings = new NameValueCollection();

        private AppSettingsManager()
        {
            string file = ConfigManager.Instance.PathToConfig("ConfigManager.xml");
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
                {
                    appSettings[add.GetAttribute("key")] = add.GetAttribute("value");
                }
            }
        }

        public static AppSettingsManager Instance
        {
            get
            {
                lock (typeof(AppSettingsManager))
                {
                    if (instance == null)
                    {
                        instance = new AppSettingsManager();
                    }
                    return instance;
                }
            }
        }

        public NameValueCollection AppSettings
        {
            get { return appSettings; }
        }
    }
}
