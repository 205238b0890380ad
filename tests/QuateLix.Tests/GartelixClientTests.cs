using System;
using System.IO;
using System.Threading;
using QuateLix.Gartelix;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The Windows Forms program's own backup-client types (QuateLix.WinForms, namespace QuateLix.Gartelix).
    /// </summary>
    public class GartelixClientTests
    {
        private const string Pictures = "5DE283E7-7E31-4c19-800A-0EDF9CEE3664";

        // What the plans leave out is counted apart: the retrieve folder as Retrieved, the excluded folders (a
        // Temp folder of the drive) and the files that Other excludes (programs) as System.
        [Fact]
        public void TallyCountsADrivesFilesByCategoryOtherTakingTheRest()
        {
            string drive = Path.Combine(Path.GetTempPath(), "tally-" + Guid.NewGuid().ToString("N"));
            foreach (var file in new[] { ("a.doc", 10), ("sub/b.pdf", 20), ("c.jpg", 30), ("sub/deep/d.xyz", 40), ("Thumbs.db", 50),
                                         ("Retrieved/e.doc", 1), ("Temp/f.doc", 2), ("sub/setup.exe", 3) })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(drive, file.Item1)));
                File.WriteAllBytes(Path.Combine(drive, file.Item1), new byte[file.Item2]);
            }
            // The program's own settings (internal to it), as Settings > software sets the retrieve folder.
            var settings = (System.Configuration.ApplicationSettingsBase)typeof(BackupEngine).Assembly
                .GetType("QuateLix.Properties.Settings").GetProperty("Default").GetValue(null);
            object retrieveFolder = settings["DesiredRetrieveFolder"];
            settings["DesiredRetrieveFolder"] = Path.Combine(drive, "Retrieved");
            try
            {
                Tally(drive);
            }
            finally
            {
                settings["DesiredRetrieveFolder"] = retrieveFolder;
            }

            Assert.False(TallyManager.Instance.IsPerformingTally);
            long files, bytes;
            TallyManager.Instance.GetCategoryStats(drive + Path.DirectorySeparatorChar, BackupEngine.DOCUMENTS_ID, out files, out bytes);
            Assert.Equal((2L, 30L), (files, bytes));
            TallyManager.Instance.GetCategoryStats(drive, Pictures, out files, out bytes);
            Assert.Equal((1L, 30L), (files, bytes));
            // Thumbs.db is blacklisted.
            TallyManager.Instance.GetCategoryStats(drive, BackupEngine.OTHER_ID, out files, out bytes);
            Assert.Equal((1L, 40L), (files, bytes));
            TallyManager.Instance.GetCategoryStats(drive, CategoryConstants.RETRIEVED_ID, out files, out bytes);
            Assert.Equal((1L, 1L), (files, bytes));
            TallyManager.Instance.GetCategoryStats(drive, CategoryConstants.SYSTEM_FOLDER_ID, out files, out bytes);
            Assert.Equal((2L, 5L), (files, bytes));
            TallyManager.Instance.GetCategoryStats(drive + "-not-tallied", Pictures, out files, out bytes);
            Assert.Equal((0L, 0L), (files, bytes));
        }

        [Fact]
        public void PlanInfoReadsBackItsTextForm()
        {
            PlanInfo info = new PlanInfo { Volume = "Data <1> & \"more\" (D:)", Machine = "PC=1", Category = BackupEngine.OTHER_ID };

            PlanInfo read = PlanInfo.Deserialize(info.ToString());

            Assert.Equal(info.Volume, read.Volume);
            Assert.Equal(info.Machine, read.Machine);
            Assert.Equal(info.Category, read.Category);
        }

        /// <summary>
        /// BackupEngine as the started program has it. What a tally reads of it (the plans' exclusions, the
        /// retrieve folder) needs no engine, whose start needs Windows identity; an attached engine is kept.
        /// </summary>
        private class StartedEngine : BackupEngine
        {
            internal static void Ensure()
            {
                Interlocked.CompareExchange(ref _instance, new StartedEngine(), null);
            }
        }

        /// <summary>
        /// Tallies the folder as a drive and waits for the tally to end.
        /// </summary>
        internal static void Tally(string drive)
        {
            StartedEngine.Ensure();
            ManualResetEvent completed = new ManualResetEvent(false);
            EventHandler<EventArgs> onCompleted = (s, e) => completed.Set();
            TallyManager.Instance.TallyCompleted += onCompleted;
            try
            {
                TallyManager.Instance.Tally(drive);

                Assert.True(completed.WaitOne(20000));
            }
            finally
            {
                TallyManager.Instance.TallyCompleted -= onCompleted;
            }
        }
    }
}
