using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tanagra.DataClad;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;

namespace QuateLix.Gartelix
{
    /// <summary>
    /// Tallies a drive by the backup categories: the files under it whose names match a category's
    /// filters in config\DefaultRules.xml, Other counting those that match no other category, blacklisted
    /// names (config\blacklist.txt) left out. What the plans leave out is counted apart, as they leave it
    /// out: Retrieved is the retrieve folder, System the excluded folders and the files Other excludes.
    /// Each category is counted on a thread of its own; TallyProgress comes as they go, TallyStarted and
    /// TallyCompleted around the whole tally.
    /// </summary>
    public sealed class TallyManager
    {
        private static readonly string[] categories = new string[]
        {
            BackupEngine.DOCUMENTS_ID,
            "5DE283E7-7E31-4c19-800A-0EDF9CEE3664", // pictures
            "891FD160-92B3-4c13-BCDB-6688053906FF", // music
            "631E23D7-B381-44d5-8201-4204FE508CF3", // movies
            BackupEngine.ALL_MAIL_ID
        };

        private static readonly TallyManager _instance = new TallyManager();

        /// <summary>
        /// Per drive (with a trailing separator, case ignored) the tally of each category.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Tally>> _drives =
            new Dictionary<string, Dictionary<string, Tally>>(StringComparer.InvariantCultureIgnoreCase);
        private int _running = 0;

        public event EventHandler<EventArgs> TallyProgress;
        public event EventHandler<EventArgs> TallyStarted;
        public event EventHandler<EventArgs> TallyCompleted;

        private TallyManager()
        {
            Blacklist.Instance.Set(Blacklist.LoadFromFile(ConfigManager.Instance.PathToConfig(@"config\blacklist.txt")));
        }

        public static TallyManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool IsPerformingTally
        {
            get
            {
                return _running > 0;
            }
        }

        /// <summary>
        /// Starts a new tally of the drive; its counts replace the drive's earlier ones.
        /// </summary>
        public void Tally(string drive)
        {
            ProcessingRules rules = new ProcessingRules();

            rules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));

            Dictionary<string, Tally> tallies = new Dictionary<string, Tally>(StringComparer.InvariantCultureIgnoreCase);
            List<FSTally2Command> commands = new List<FSTally2Command>();
            List<string> categorized = new List<string>();

            List<PathSpec> exclusions = new List<PathSpec>();
            BackupEngine.Instance.Exclusions(ref exclusions, AsFolder(drive));
            List<string> system = exclusions.ConvertAll(spec => spec.Path);
            List<string> excluded = new List<string>(system);
            string retrieved = BackupEngine.Instance.RetrieveContentFolder;

            tallies[CategoryConstants.RETRIEVED_ID] = new Tally();
            if (PathSpec.PathContainsPath(drive, retrieved))
            {
                excluded.Add(retrieved);
                commands.Add(Command(new string[] { retrieved }, null, null, null, tallies[CategoryConstants.RETRIEVED_ID]));
            }
            tallies[CategoryConstants.SYSTEM_FOLDER_ID] = new Tally();
            commands.Add(Command(system.ToArray(), null, null, null, tallies[CategoryConstants.SYSTEM_FOLDER_ID]));
            commands.Add(Command(new string[] { drive }, BackupEngine.Instance.OtherExcluded, null, excluded, tallies[CategoryConstants.SYSTEM_FOLDER_ID]));

            foreach (string category in categories)
            {
                string[] filters = new string[] { };

                foreach (ProcessingRules.ProcessingRuleRow row in rules.ProcessingRule.Select(string.Format("ID='{0}'", category)))
                {
                    filters = ProcessingRulesHelper.GetFilters(row);
                }

                categorized.AddRange(filters);
                tallies[category] = new Tally();
                commands.Add(Command(new string[] { drive }, filters, null, excluded, tallies[category]));
            }

            categorized.AddRange(BackupEngine.Instance.OtherExcluded);
            tallies[BackupEngine.OTHER_ID] = new Tally();
            commands.Add(Command(new string[] { drive }, null, categorized.ToArray(), excluded, tallies[BackupEngine.OTHER_ID]));

            lock (_drives)
            {
                _drives[AsFolder(drive)] = tallies;
            }

            Interlocked.Add(ref _running, commands.Count);
            Raise(TallyStarted);

            foreach (FSTally2Command command in commands)
            {
                command.Start();
            }
        }

        /// <summary>
        /// The files and bytes of the category on the source drive so far; 0 for a drive not tallied or
        /// another category.
        /// </summary>
        public void GetCategoryStats(string source, string categoryId, out long files, out long bytes)
        {
            Dictionary<string, Tally> tallies;
            Tally tally = null;

            lock (_drives)
            {
                if (_drives.TryGetValue(AsFolder(source), out tallies))
                {
                    tallies.TryGetValue(categoryId, out tally);
                }
            }

            files = tally == null ? 0 : tally.Files;
            bytes = tally == null ? 0 : tally.Bytes;
        }

        public static ulong FileSize(string path)
        {
            return (ulong)new FileInfo(path).Length;
        }

        /// <summary>
        /// A command that adds what it counts to the tally (which more than one command may share).
        /// </summary>
        private FSTally2Command Command(string[] paths, string[] filters, string[] exceptions, List<string> excluded, Tally tally)
        {
            FSTally2Command command = new FSTally2Command(null, new FSTally2(true), paths, true, filters, exceptions,
                excluded == null ? null : excluded.ToArray(), Blacklist.Instance, true);
            long files = 0;
            long bytes = 0;

            command.Notify += delegate (object sender, FSTally2Command.Tally2ProgressEventArgs args)
            {
                tally.AddFiles(args.Tally.TotalFiles - files);
                tally.AddBytes(args.Tally.TotalBytes - bytes);
                files = args.Tally.TotalFiles;
                bytes = args.Tally.TotalBytes;
                Raise(TallyProgress);
            };
            command.Completed += OnEnded;
            command.Cancelled += OnEnded;

            return command;
        }

        private void OnEnded(object sender, EventArgs e)
        {
            if (Interlocked.Decrement(ref _running) == 0)
            {
                Raise(TallyCompleted);
            }
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static string AsFolder(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
