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
            private readonly Regex[] filters;
            private readonly Regex[] exceptions;

            internal Spec(PathSpec spec)
            {
                Path = ConfigManager.Local(spec.Path);
                SubFolders = spec.SubFolders;
                filters = Array.IndexOf(spec.Filters ?? new string[0], "*.*") < 0 ? Patterns(spec.Filters) : new Regex[0];
                exceptions = Patterns(spec.Exceptions);
            }

            internal bool Matches(string name)
            {
                return (filters.Length == 0 || Any(filters, name)) && !Any(exceptions, name);
            }

            internal bool Takes(string folder, string name)
            {
                return PathSpec.PathContainsPath(Path, folder) && (SubFolders || PathSpec.PathContainsPath(folder, Path)) && Matches(name);
            }
        }

        internal static List<string> Select(ProcessingRules rules, string backups)
        {
            List<Spec> excludes = Specs(rules, "Exclude");
            SortedSet<string> files = new SortedSet<string>(StringComparer.Ordinal);
            foreach (Spec include in Specs(rules, "Include"))
            {
                Walk(new DirectoryInfo(include.Path), include, excludes, backups, files);
            }
            return new List<string>(files);
        }

        private static void Walk(DirectoryInfo dir, Spec include, List<Spec> excludes, string backups, SortedSet<string> files)
        {
            if (PathSpec.PathContainsPath(backups, dir.FullName) || Blacklist.Instance.Contains(dir.Name))
            {
                return;
            }
            FileInfo[] found;
            DirectoryInfo[] subs;
            try
            {
                found = dir.GetFiles();
                subs = include.SubFolders ? dir.GetDirectories() : new DirectoryInfo[0];
            }
            catch (IOException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }
            foreach (FileInfo file in found)
            {
                if (include.Matches(file.Name) && !Blacklist.Instance.Contains(file.Name)
                    && !excludes.Exists(exclude => exclude.Takes(dir.FullName, file.Name)))
                {
                    files.Add(file.FullName);
                }
            }
            foreach (DirectoryInfo sub in subs)
            {
                if ((sub.Attributes & FileAttributes.ReparsePoint) == 0)
                {
                    Walk(sub, include, excludes, backups, files);
                }
            }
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

        private static Regex[] Patterns(string[] list)
        {
            return list == null ? new Regex[0] : Array.ConvertAll(list, Blacklist.Wildcard);
        }

        private static bool Any(Regex[] patterns, string name)
        {
            return Array.Exists(patterns, pattern => pattern.IsMatch(name));
        }
    }
}
