// Stand-in for the outside engine Tanagra: ProcessingRulesHelper, what the engine does to a ProcessingRules set.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Tanagra.Utility;

namespace Tanagra.DataClad
{
    public static class ProcessingRulesHelper
    {
        public static bool HasTags(ProcessingRules.ProcessingRuleRow row)
        {
            return !string.IsNullOrEmpty(row.Tags);
        }

        /// <summary>
        /// Makes the rules provider rules: each rule gets the placeholder provider Guid.Empty (every rule when
        /// overwrite is set, else those without a provider), which ReplaceProviderID later turns into a plan's id.
        /// </summary>
        public static void UpdateFilterToProviderRule(ProcessingRules rules, bool overwrite)
        {
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (overwrite || string.IsNullOrEmpty(row.ProviderID))
                {
                    row.ProviderID = Guid.Empty.ToString();
                }
            }
        }

        public static void ReplaceProviderID(ProcessingRules rules, string oldId, string newId)
        {
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (string.Compare(row.ProviderID, oldId, true) == 0)
                {
                    row.ProviderID = newId;
                }
            }
        }

        /// <summary>
        /// Paths that start with a [token] get the real folder; those that can't be resolved stay.
        /// </summary>
        public static void ReplaceVirtualDirsWithRealOnes(ProcessingRules rules)
        {
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                foreach (ProcessingRules.PathRow path in row.GetPathRows())
                {
                    try
                    {
                        path.Path_text = SpecialPaths.GetSpecialPath(path.Path_text);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Appends copies of the source's rules and their paths to the target.
        /// </summary>
        public static void AddRules(ProcessingRules target, ProcessingRules source)
        {
            foreach (ProcessingRules.ProcessingRuleRow row in source.ProcessingRule)
            {
                DataRow copy = target.ProcessingRule.NewRow();
                foreach (DataColumn column in source.ProcessingRule.Columns)
                {
                    if (column.ColumnMapping != MappingType.Hidden)
                    {
                        copy[column.ColumnName] = row[column];
                    }
                }
                target.ProcessingRule.Rows.Add(copy);
                foreach (ProcessingRules.PathRow path in row.GetPathRows())
                {
                    AddPath((ProcessingRules.ProcessingRuleRow)copy, path.Path_text, path.SubFolders, path.Filters, path.Exceptions);
                }
            }
        }

        public static ProcessingRules CopyHack(ProcessingRules rules)
        {
            ProcessingRules copy = new ProcessingRules();
            AddRules(copy, rules);
            return copy;
        }

        /// <summary>
        /// The extension filters of all the rule's paths, in order, without repeats.
        /// </summary>
        public static string[] GetFilters(ProcessingRules.ProcessingRuleRow row)
        {
            List<string> filters = new List<string>();
            foreach (ProcessingRules.PathRow path in row.GetPathRows())
            {
                foreach (string filter in Split(path.Filters))
                {
                    if (!filters.Contains(filter))
                    {
                        filters.Add(filter);
                    }
                }
            }
            return filters.ToArray();
        }

        public static PathSpec[] GetPathsForRule(ProcessingRules.ProcessingRuleRow row)
        {
            return Array.ConvertAll(row.GetPathRows(),
                path => new PathSpec(path.Path_text, path.SubFolders, string.Empty, Split(path.Filters), Split(path.Exceptions)));
        }

        /// <summary>
        /// The rule's paths with [token] paths made real; those that can't be resolved are left out.
        /// </summary>
        public static PathSpec[] GetActualPathsForRule(ProcessingRules.ProcessingRuleRow row)
        {
            List<PathSpec> paths = new List<PathSpec>();
            foreach (PathSpec path in GetPathsForRule(row))
            {
                try
                {
                    paths.Add(new PathSpec(SpecialPaths.GetSpecialPath(path.Path), path.SubFolders, string.Empty, path.Filters, path.Exceptions));
                }
                catch (ArgumentException)
                {
                }
            }
            return paths.ToArray();
        }

        /// <summary>
        /// The rule's first path as written, or null when it has none.
        /// </summary>
        public static string GetLiteralPathForRow(ProcessingRules.ProcessingRuleRow row)
        {
            ProcessingRules.PathRow[] paths = row.GetPathRows();
            return paths.Length == 0 ? null : paths[0].Path_text;
        }

        /// <summary>
        /// The stand-in keeps no cache of filtered rules: a plan reads its rules anew when it is configured.
        /// </summary>
        public static void ClearFilteredRuleCache()
        {
        }

        /// <summary>
        /// The real folders of the enabled Exclude rules.
        /// </summary>
        public static string[] ExclusionPathsForRules(ProcessingRules rules)
        {
            List<string> paths = new List<string>();
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (row.Enabled && row.Action == "Exclude")
                {
                    foreach (ProcessingRules.PathRow path in row.GetPathRows())
                    {
                        try
                        {
                            paths.Add(SpecialPaths.GetSpecialPath(path.Path_text));
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
            return paths.ToArray();
        }

        public static void AddRuleWithFilters(ProcessingRules rules, Guid ruleId, bool enabled, bool hidden, string ruleType,
            string description, string action, Guid providerId, PathSpec[] paths)
        {
            ProcessingRules.ProcessingRuleRow row = (ProcessingRules.ProcessingRuleRow)rules.ProcessingRule.NewRow();
            row.ID = ruleId.ToString().ToUpper();
            row.Enabled = enabled;
            row.Hidden = hidden;
            row.RuleType = ruleType;
            row.Description = description;
            row.Action = action;
            row.ProviderID = providerId.ToString();
            rules.ProcessingRule.Rows.Add(row);
            foreach (PathSpec path in paths)
            {
                AddPath(row, path.Path, path.SubFolders, Join(path.Filters), Join(path.Exceptions));
            }
        }

        /// <summary>
        /// Keeps one hidden Include rule, with the provider type as its id, whose paths are the roots of
        /// this computer's fixed drives.
        /// </summary>
        public static void AddDrivesToRule(ProcessingRules rules, string providerTypeId, bool enabled, string ruleType)
        {
            ProcessingRules.ProcessingRuleRow drives = null;
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (string.Compare(row.ID, providerTypeId, true) == 0)
                {
                    drives = row;
                }
            }
            if (drives == null)
            {
                AddRuleWithFilters(rules, new Guid(providerTypeId), enabled, true, ruleType, "Drives", "Include", Guid.Empty, new PathSpec[0]);
                drives = rules.ProcessingRule[rules.ProcessingRule.Count - 1];
            }
            foreach (ProcessingRules.PathRow path in drives.GetPathRows())
            {
                path.Delete();
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Fixed)
                {
                    AddPath(drives, drive.RootDirectory.FullName, false, null, null);
                }
            }
        }

        private static void AddPath(ProcessingRules.ProcessingRuleRow row, string text, bool subFolders, string filters, string exceptions)
        {
            DataTable table = row.Table.DataSet.Tables["Path"];
            ProcessingRules.PathRow path = (ProcessingRules.PathRow)table.NewRow();
            path.Path_text = text;
            path.SubFolders = subFolders;
            path.Filters = filters;
            path.Exceptions = exceptions;
            path.SetParentRow(row);
            table.Rows.Add(path);
        }

        private static string[] Split(string list)
        {
            return string.IsNullOrEmpty(list) ? new string[0] : list.Split(';');
        }

        private static string Join(string[] list)
        {
            return list == null || list.Length == 0 ? null : string.Join(";", list);
        }
    }
}
