// Stand-in for the outside engine Tanagra: the files that a plan's rules select for backup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;

namespace Tanagra.DataClad
{
    /// <summary>
    /// A file is selected when a path of an enabled Include rule takes it: the file lies in that folder
    /// (or a sub-folder of it, when the path takes sub-folders) and its name matches the path's filters
    /// (none or "*.*": all) and none of its exceptions. A path of an enabled Exclude rule that takes the
    /// file the same way leaves it out, and so does the blacklist, for the file's name or a folder's.
    /// The folder that holds the backups is never entered.
    /// </summary>
    internal static class BackupSelection
    {
        private class Spec
        {
            internal readonly string Path;
            internal readonly bool SubFolders;
            internal readonly string[] Filters;
            internal readonly string[] Exceptions;
            private readonly Regex[] filters;
            private readonly Regex[] exceptions;

            internal Spec(PathSpec spec)
            {
                Path = ConfigManager.Local(spec.Path);
                SubFolders = spec.SubFolders;
                Filters = Array.IndexOf(spec.Filters ?? new string[0], "*.*") < 0 ? spec.Filters : null;
                Exceptions = spec.Exceptions;
                filters = FSTally2Command.Patterns(Filters);
                exceptions = FSTally2Command.Patterns(Exceptions);
            }

            internal bool Takes(string folder, string name)
            {
                return PathSpec.PathContainsPath(Path, folder) && (SubFolders || PathSpec.PathContainsPath(folder, Path))
                    && (filters.Length == 0 || FSTally2Command.Matches(filters, name)) && !FSTally2Command.Matches(exceptions, name);
            }
        }

        /// <summary>
        /// Each include path is walked by the engine's tally, with the backups folder as its excluded one.
        /// </summary>
        internal static List<string> Select(ProcessingRules rules, string backups)
        {
            List<Spec> excludes = Specs(rules, "Exclude");
            SortedSet<string> files = new SortedSet<string>(StringComparer.Ordinal);
            foreach (Spec include in Specs(rules, "Include"))
            {
                FSTally2 tally = new FSTally2(true);
                tally.OnFileTallied(delegate (FileInfo file)
                {
                    if (!excludes.Exists(exclude => exclude.Takes(file.DirectoryName, file.Name)))
                    {
                        files.Add(file.FullName);
                    }
                });
                new FSTally2Command(null, tally, new string[] { include.Path }, include.SubFolders, include.Filters, include.Exceptions,
                    new string[] { backups }, Blacklist.Instance, true).Run();
            }
            return new List<string>(files);
        }

        private static List<Spec> Specs(ProcessingRules rules, string action)
        {
            List<Spec> specs = new List<Spec>();
            foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule)
            {
                if (row.Enabled && row.Action == action)
                {
                    foreach (PathSpec path in ProcessingRulesHelper.GetActualPathsForRule(row))
                    {
                        specs.Add(new Spec(path));
                    }
                }
            }
            return specs;
        }
    }
}
