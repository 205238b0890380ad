// Stand-in for the outside engine Tanagra: ProcessingRulesManager, the user's rules of all plans (BackupRules.xml).
using System.IO;
using Tanagra.Utility;

namespace Tanagra.DataClad
{
    public class ProcessingRulesManager
    {
        private static ProcessingRulesManager instance;
        private static string pathToRules;
        private ProcessingRules rules = new ProcessingRules();

        /// <summary>
        /// The rules file; AppDataPath("BackupRules.xml") until set.
        /// </summary>
        public static string PathToRules
        {
            get { return pathToRules ?? ConfigManager.Instance.AppDataPath("BackupRules.xml"); }
            set { pathToRules = value; }
        }

        /// <summary>
        /// Made on first use with the rules file loaded.
        /// </summary>
        public static ProcessingRulesManager Instance
        {
            get
            {
                lock (typeof(ProcessingRulesManager))
                {
                    if (instance == null)
                    {
                        instance = new ProcessingRulesManager();
                        instance.LoadRules();
                    }
                    return instance;
                }
            }
        }

        public ProcessingRules Rules
        {
            get { return rules; }
        }

        public void LoadRules()
        {
            ProcessingRules loaded = new ProcessingRules();
            if (File.Exists(PathToRules))
            {
                loaded.ReadXml(PathToRules);
            }
            rules = loaded;
        }

        /// <summary>
        /// Makes the [token] paths of the rules real and commits their changes.
        /// </summary>
        public void FixupRules(ProcessingRules rules)
        {
            ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(rules);
            rules.AcceptChanges();
        }

        /// <summary>
        /// Writes a new file beside the old one, then puts it in the old one's place.
        /// </summary>
        public void SafeSave(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".new";
            rules.WriteXml(temp);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(temp, path);
        }
    }
}
