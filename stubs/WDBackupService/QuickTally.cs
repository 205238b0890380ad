// Stand-in for the WDBackupService COM library's QuickTally: counts the files and bytes of each category on a source volume.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using WDRulesService;

namespace WDBackupService
{
    public delegate void QuickTallyOnVolumeTallyActiveEventHandler(string bstrUser, string bstrVolume, bool isActive);
    public delegate void QuickTallyOnTallyEventHandler(string bstrUser, string bstrVolume, short dwFlags, long files, long bytes);

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class QuickTally
    {
        private static readonly CategoryFlags[] Categories = { CategoryFlags.Documents, CategoryFlags.Mail, CategoryFlags.Movies, CategoryFlags.Music, CategoryFlags.Other, CategoryFlags.Pictures };
        // user + "|" + volume -> files and bytes per category of the last tally; a running tally has no entry yet.
        private static readonly Dictionary<string, long[]> Totals = new Dictionary<string, long[]>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> Running = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static int _stopCount;

        // Events reach the thread that made the object, as a COM apartment would deliver them.
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public event QuickTallyOnVolumeTallyActiveEventHandler OnVolumeTallyActive;
        public event QuickTallyOnTallyEventHandler OnTally;

        /// <summary>Tallies the volume in the background with the user's tally rule (the category rule without destination).</summary>
        public void DoTally(string user, string sourceVolume)
        {
            string key = user + "|" + sourceVolume;
            lock (Totals)
            {
                if (!Running.Add(key))
                    return;
            }
            int stopCount = _stopCount;
            Thread thread = new Thread(() =>
            {
                Post(() => { if (OnVolumeTallyActive != null) OnVolumeTallyActive(user, sourceVolume, true); });
                long[] totals = new long[12];
                bool isExplicit;
                CategoryRule rule = RulesStore.Instance.FindCategoryRule(user, sourceVolume, string.Empty, out isExplicit);
                if (rule != null)
                {
                    BackupService.Walk(sourceVolume, folder => BackupService.IsExcluded(rule, sourceVolume, folder), () => stopCount != _stopCount, (folder, file) =>
                    {
                        CategoryFlags category = RulesStore.Category(file.Name);
                        if (0 != (rule.Categories & category))
                        {
                            int slot = 2 * Array.IndexOf(Categories, category);
                            totals[slot] += 1;
                            totals[slot + 1] += file.Length;
                        }
                    });
                }
                lock (Totals)
                {
                    Running.Remove(key);
                    if (stopCount == _stopCount)
                        Totals[key] = totals;
                }
                RaiseTallyEvents(user, sourceVolume);
                Post(() => { if (OnVolumeTallyActive != null) OnVolumeTallyActive(user, sourceVolume, false); });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void StopTallies()
        {
            Interlocked.Increment(ref _stopCount);
        }

        /// <summary>Sends the totals of the last tally of the volume again, one event per category.</summary>
        public void RaiseTallyEvents(string user, string sourceVolume)
        {
            long[] totals;
            lock (Totals)
            {
                if (!Totals.TryGetValue(user + "|" + sourceVolume, out totals))
                    return;
            }
            for (int i = 0; i < Categories.Length; i++)
            {
                short flags = (short)Categories[i];
                long files = totals[2 * i], bytes = totals[2 * i + 1];
                Post(() => { if (OnTally != null) OnTally(user, sourceVolume, flags, files, bytes); });
            }
        }

        private void Post(Action action)
        {
            if (_context != null)
                _context.Post(x => action(), null);
            else
                action();
        }
    }
}
