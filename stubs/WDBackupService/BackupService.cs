// Stand-in for the backup service itself: while a plan is enabled in the rules service it copies the files that the plan
// selects into the destination's layout (StoreLayout.cs), and it reports the statistics of the subscribed pairs.
// Settings: WDBACKUP_INTERVAL (seconds between passes, default 60), WDBACKUPSERVICE_DATA (folder of its own data,
// default %LOCALAPPDATA%\WDBackupService).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using WDRulesService;
using VolumeInfo = WDIO.VolumeInfo;

namespace WDBackupService
{
    internal static class BackupService
    {
        private static readonly List<Tuple<BackupStatistics, string, string, string>> Subscriptions = new List<Tuple<BackupStatistics, string, string, string>>();
        private static Thread _thread;

        private static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("WDBACKUPSERVICE_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WDBackupService") : folder;
            }
        }

        public static void Subscribe(BackupStatistics owner, string user, string source, string destination)
        {
            lock (Subscriptions)
            {
                Subscriptions.Add(Tuple.Create(owner, user, source, destination));
                if (_thread == null)
                {
                    _thread = new Thread(Run);
                    _thread.IsBackground = true;
                    _thread.Start();
                }
            }
            RulesStore.Instance.Changed.Set();
        }

        private static void Run()
        {
            int seconds;
            if (!int.TryParse(Environment.GetEnvironmentVariable("WDBACKUP_INTERVAL"), out seconds) || seconds <= 0)
                seconds = 60;

            while (true)
            {
                List<string[]> plans = RulesStore.Instance.EnabledPlans();
                List<Tuple<BackupStatistics, string, string, string>> subscriptions;
                lock (Subscriptions)
                {
                    subscriptions = Subscriptions.ToList();
                }

                if (plans.Count > 0)
                    subscriptions.Select(s => s.Item1).Distinct().ToList().ForEach(s => s.RaiseActive(true));

                // Enabled plans are backed up; the other subscribed pairs are only counted.
                List<string[]> pairs = plans.Select(p => new string[] { p[0], p[1], p[2], "copy" }).ToList();
                pairs.AddRange(subscriptions.Where(s => !plans.Any(p => ItemRule.Same(p[0], s.Item2) && ItemRule.Same(p[1], s.Item3) && ItemRule.Same(p[2], s.Item4)))
                                            .Select(s => new string[] { s.Item2, s.Item3, s.Item4, null }));
                foreach (string[] pair in pairs)
                {
                    // A destination that is gone (an unplugged drive) or locked (its volume hidden) waits for the next pass.
                    if (!Directory.Exists(pair[2]) || WDDM.ValraVexCollection.IsLocked(pair[2]))
                        continue;
                    uint initial;
                    long[] statistics;
                    try
                    {
                        statistics = Pass(pair[0], pair[1], pair[2], pair[3] != null, out initial);
                    }
                    catch (Exception)
                    {
                        // The destination can't be written: the plan waits for the next pass.
                        continue;
                    }
                    foreach (var s in subscriptions.Where(s => ItemRule.Same(s.Item2, pair[0]) && ItemRule.Same(s.Item3, pair[1]) && ItemRule.Same(s.Item4, pair[2])))
                        s.Item1.RaiseStatistics(s.Item2, s.Item3, s.Item4, initial, statistics);
                }

                if (plans.Count > 0)
                    subscriptions.Select(s => s.Item1).Distinct().ToList().ForEach(s => s.RaiseActive(false));

                RulesStore.Instance.Changed.WaitOne(TimeSpan.FromSeconds(seconds));
            }
        }

        /// <summary>
        /// Visits the files below a folder, leaving out blacklisted ones, linked folders and the folders that skip names.
        /// Folders are passed with a trailing separator.
        /// </summary>
        public static void Walk(string root, Func<string, bool> skip, Func<bool> stop, Action<string, FileInfo> found)
        {
            Stack<string> folders = new Stack<string>();
            folders.Push(VolumeInfo.WithSeparator(root));
            while (folders.Count > 0 && !stop())
            {
                string folder = folders.Pop();
                if (RulesStore.Instance.IsBlacklisted(folder) || skip(folder))
                    continue;
                try
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        FileInfo info = new FileInfo(file);
                        if (info.Exists && !RulesStore.Instance.IsBlacklisted(file))
                            found(folder, info);
                    }
                    foreach (string sub in Directory.GetDirectories(folder))
                    {
                        if (0 == (File.GetAttributes(sub) & FileAttributes.ReparsePoint))
                            folders.Push(folder + Path.GetFileName(sub) + Path.DirectorySeparatorChar);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// The system folders of a category rule are left out, and below the Documents and Settings folder only the
        /// current user's and the public folder are read. A folder that holds the whole source doesn't count.
        /// </summary>
        public static bool IsExcluded(CategoryRule rule, string source, string folder)
        {
            Func<string, bool> isBelow = x => !string.IsNullOrEmpty(x) && VolumeInfo.WithSeparator(x).Length > VolumeInfo.WithSeparator(source).Length
                                              && folder.StartsWith(VolumeInfo.WithSeparator(x), StringComparison.OrdinalIgnoreCase);
            Func<string, bool> isOnPath = x => !string.IsNullOrEmpty(x) && (folder.StartsWith(VolumeInfo.WithSeparator(x), StringComparison.OrdinalIgnoreCase)
                                              || VolumeInfo.WithSeparator(x).StartsWith(folder, StringComparison.OrdinalIgnoreCase));
            return rule.Excluded.Any(isBelow)
                || (isBelow(rule.DocumentsFolder) && !ItemRule.Same(VolumeInfo.WithSeparator(rule.DocumentsFolder), folder) && !isOnPath(rule.UserFolder) && !isOnPath(rule.PublicFolder));
        }

        /// <summary>
        /// One pass over a plan (an empty source names the file/folder plan): selects its files, copies the changed ones
        /// if asked, marks stored files whose source is gone as deleted, and returns the statistics in the order of
        /// the OnStatistics event (file/folder, documents, mail, movies, music, other, pictures: bytes and files selected,
        /// bytes and files backed up; then error bytes and files), with the categories whose files are all backed up.
        /// </summary>
        public static long[] Pass(string user, string source, string destination, bool copy, out uint initial)
        {
            long[] s = new long[30];
            initial = 0;
            CategoryFlags[] categories = { CategoryFlags.None, CategoryFlags.Documents, CategoryFlags.Mail, CategoryFlags.Movies, CategoryFlags.Music, CategoryFlags.Other, CategoryFlags.Pictures };
            Dictionary<string, Tuple<string, FileInfo, CategoryFlags>> selected = new Dictionary<string, Tuple<string, FileInfo, CategoryFlags>>(StringComparer.OrdinalIgnoreCase);
            CategoryRule rule = null;
            // The volumes of the plan: a store whose selected files are all gone still gets them marked deleted.
            List<string> volumes = new List<string>();

            if (!string.IsNullOrEmpty(source))
            {
                bool isExplicit;
                rule = RulesStore.Instance.FindCategoryRule(user, source, destination, out isExplicit);
                if (rule != null)
                {
                    volumes.Add(source);
                    Walk(source, folder => IsExcluded(rule, source, folder), () => false, (folder, file) =>
                    {
                        CategoryFlags category = RulesStore.Category(file.Name);
                        if (0 != (rule.Categories & category))
                            selected[file.FullName] = Tuple.Create(folder, file, category);
                    });
                }
            }
            else
            {
                List<ItemRule> rules = RulesStore.Instance.ItemRules(user, destination, false);
                foreach (ItemRule item in rules.Where(r => r.Include))
                {
                    volumes.Add(VolumeInfo.RootFromPath(item.Path));
                    FileInfo single = string.IsNullOrEmpty(item.File) ? null : new FileInfo(StoreManifest.Join(item.Path, item.File));
                    if (single != null && single.Exists)
                        selected[single.FullName] = Tuple.Create(item.Path, single, CategoryFlags.None);
                    if (single != null)
                        continue;
                    Walk(item.Path, folder => false, () => false, (folder, file) =>
                    {
                        WorkflowResult result = RulesStore.IsIncluded(rules, folder, file.Name);
                        if (result == WorkflowResult.IncludedExplicit || result == WorkflowResult.IncludedImplicit)
                            selected[file.FullName] = Tuple.Create(folder, file, CategoryFlags.None);
                    });
                }
            }

            ILookup<string, Tuple<string, FileInfo, CategoryFlags>> byVolume = selected.Values.ToLookup(f => rule != null ? source : VolumeInfo.RootFromPath(f.Item1), StringComparer.OrdinalIgnoreCase);
            foreach (string key in byVolume.Select(v => v.Key).Union(volumes, StringComparer.OrdinalIgnoreCase))
            {
                var volume = byVolume[key];
                string storePath = StoreManifest.StorePathOf(destination, Environment.MachineName, key);
                if (!volume.Any() && !File.Exists(StoreManifest.ManifestPath(storePath)))
                    continue;
                lock (typeof(StoreManifest))
                {
                    StoreManifest manifest = StoreManifest.Load(storePath);
                    manifest.Volume = key;
                    manifest.DriveName = VolumeInfo.VolumeDriveLetter(key);
                    List<string> errors = new List<string>();

                    foreach (var f in volume)
                    {
                        int slot = 4 * Array.IndexOf(categories, f.Item3);
                        string folder = manifest.Relative(f.Item1);
                        s[slot] += f.Item2.Length;
                        s[slot + 1] += 1;
                        bool isBackedUp = manifest.IsBackedUp(folder, f.Item2);
                        if (!isBackedUp && copy)
                        {
                            try
                            {
                                manifest.Store(folder, f.Item2);
                                isBackedUp = true;
                            }
                            catch (Exception e)
                            {
                                errors.Add(string.Join("\t", DirectoryId(key, f.Item1), f.Item2.Name, f.Item2.Length,
                                    f.Item2.LastWriteTimeUtc.ToFileTimeUtc(), Marshal.GetHRForException(e)));
                                s[28] += f.Item2.Length;
                                s[29] += 1;
                            }
                        }
                        if (isBackedUp)
                        {
                            s[slot + 2] += f.Item2.Length;
                            s[slot + 3] += 1;
                        }
                    }

                    if (copy)
                    {
                        if (Directory.Exists(key))
                        {
                            foreach (BackupFile file in manifest.Files.Where(x => !x.IsDeleted && !File.Exists(StoreManifest.Join(key, x.Folder + x.Name))))
                                file.IsDeleted = true;
                        }
                        manifest.Save();
                        File.WriteAllLines(StoreManifest.ErrorsPath(storePath), errors);
                    }
                }
            }

            for (int i = 1; rule != null && i < categories.Length; i++)
            {
                if (0 != (rule.Categories & categories[i]) && s[4 * i + 1] == s[4 * i + 3])
                    initial |= (uint)categories[i];
            }
            return s;
        }

        /// <summary>The number of a source folder in the service's table of folders, added when new.</summary>
        private static long DirectoryId(string volume, string folder)
        {
            lock (Subscriptions)
            {
                string file = Path.Combine(DataFolder, "directories.txt");
                List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
                int index = lines.FindIndex(l => ItemRule.Same(l, volume + "\t" + folder));
                if (index < 0)
                {
                    Directory.CreateDirectory(DataFolder);
                    File.AppendAllText(file, volume + "\t" + folder + Environment.NewLine);
                    index = lines.Count;
                }
                return index + 1;
            }
        }

        /// <summary>The volume and folder that a directory number stands for, or null.</summary>
        public static string[] FolderOf(long directoryId)
        {
            lock (Subscriptions)
            {
                string file = Path.Combine(DataFolder, "directories.txt");
                string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                return directoryId > 0 && directoryId <= lines.Length ? lines[directoryId - 1].Split('\t') : null;
            }
        }
    }
}
