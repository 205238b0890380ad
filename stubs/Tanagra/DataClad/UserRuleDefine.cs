// Stand-in for the outside engine Tanagra: UserRuleDefine, the file types (extensions) that the user's rules filter on.
using System;
using System.Collections;

namespace Tanagra.DataClad
{
    [Serializable]
    public class ExtType
    {
        private readonly string extension;

        public ExtType(string extension)
        {
            this.extension = extension;
        }

        /// <summary>
        /// The extension without its dot, e.g. "mp3".
        /// </summary>
        public string Extension
        {
            get { return extension; }
        }
    }

    /// <summary>
    /// A rule's file types are the "*.ext" filters of its paths in the user's rules (BackupRules.xml);
    /// "*.*" names none. They are read from the rules each time they are asked for.
    /// </summary>
    public class UserRuleDefine
    {
        private static readonly UserRuleDefine instance = new UserRuleDefine();

        public static UserRuleDefine Instance
        {
            get { return instance; }
        }

        public bool HasFileTypeFilter(string ruleId)
        {
            return GetExtensions(ruleId).Count > 0;
        }

        /// <summary>
        /// ExtType values keyed by the extension in upper case.
        /// </summary>
        public Hashtable GetExtensions(string ruleId)
        {
            Hashtable extensions = new Hashtable();
            foreach (ProcessingRules.ProcessingRuleRow row in ProcessingRulesManager.Instance.Rules.ProcessingRule)
            {
                if (string.Compare(row.ID, ruleId, true) == 0)
                {
                    foreach (string filter in ProcessingRulesHelper.GetFilters(row))
                    {
                        if (filter.StartsWith("*.") && filter != "*.*")
                        {
                            extensions[filter.Substring(2).ToUpper()] = new ExtType(filter.Substring(2));
                        }
                    }
                }
            }
            return extensions;
        }

        /// <summary>
        /// Nothing to load: GetExtensions reads the rules when asked.
        /// </summary>
        public void GetFileTypeExtensions(string ruleId, bool refresh)
        {
        }
    }
}
