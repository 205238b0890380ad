using System.Collections.Generic;
using WDBackupService;

namespace QuateLix.Statistics
{
    public partial class GaugeStatistics
    {
        /// <summary>
        /// Creates the shared gauge list and the backup service's tally and statistics objects, and
        /// hooks their events. Called by SetBindings on first use.
        /// </summary>
        private static void Initialize()
        {
            _statistics = new List<GaugeStatistics>();

            QuickTally = new QuickTally();
            QuickTally.OnVolumeTallyActive += OnVolumeTallyActive;
            QuickTally.OnTally += OnTally;

            BackupStatistics = new BackupStatistics();
            BackupStatistics.OnActive += OnActive;
            BackupStatistics.OnStatistics += OnStatistics;
        }
    }
}
