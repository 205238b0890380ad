using System;
using System.IO;
using System.Xml.Serialization;
using QuateLix.Utilities;

namespace QuateLix
{
    /// <summary>
    /// The program's own settings, kept in AppSettings.xml under the user's local application
    /// data (QuateLix folder).
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// The program shows the drive settings only (express mode).
        /// </summary>
        public bool IsDriveSettingsOnly { get; set; }

        private static string FileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuateLix", "AppSettings.xml");
            }
        }

        /// <summary>
        /// Reads the saved settings; without a file (or with one that can't be read) the
        /// defaults stand.
        /// </summary>
        public static AppSettings Load()
        {
            try
            {
                if (File.Exists(FileName))
                {
                    using (FileStream stream = File.OpenRead(FileName))
                    {
                        return (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
            }
            return new AppSettings();
        }

        public void Serialize()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (FileStream stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(AppSettings)).Serialize(stream, this);
            }
        }
    }
}
