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

        [Fact]
        public void TallyCountsADrivesFilesByCategoryOtherTakingTheRest()
        {
            string drive = Path.Combine(Path.GetTempPath(), "tally-" + Guid.NewGuid().ToString("N"));
            foreach (var file in new[] { ("a.doc", 10), ("sub/b.pdf", 20), ("c.jpg", 30), ("sub/deep/d.xyz", 40), ("Thumbs.db", 50) })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(drive, file.Item1)));
                File.WriteAllBytes(Path.Combine(drive, file.Item1), new byte[file.Item2]);
            }
            Tally(drive);

            Assert.False(TallyManager.Instance.IsPerformingTally);
            long files, bytes;
            TallyManager.Instance.GetCategoryStats(drive + Path.DirectorySeparatorChar, BackupEngine.DOCUMENTS_ID, out files, out bytes);
            Assert.Equal((2L, 30L), (files, bytes));
            TallyManager.Instance.GetCategoryStats(drive, Pictures, out files, out bytes);
            Assert.Equal((1L, 30L), (files, bytes));
            // Thumbs.db is blacklisted.
            TallyManager.Instance.GetCategoryStats(drive, BackupEngine.OTHER_ID, out files, out bytes);
            Assert.Equal((1L, 40L), (files, bytes));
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
        /// Tallies the folder as a drive and waits for the tally to end.
        /// </summary>
        internal static void Tally(string drive)
        {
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
