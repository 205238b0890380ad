extern alias winforms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuateLix.Controls;
using QuateLix.Gartelix;
using QuateLix.Utilities;
using Xunit;
// The WPF controls library holds classes of the same names.
using DiskGauge = winforms::QuateLix.Controls.DiskGauge;
using DiskGaugeContent = winforms::QuateLix.Controls.DiskGaugeContent;

namespace QuateLix.Tests
{
    /// <summary>
    /// The Windows Forms controls as the older program's windows use them (no drawing). They need
    /// a display: the tests run under xvfb-run.
    /// </summary>
    public class WinFormsControlsTests
    {
        [Fact]
        public void AScreensTextsComeFromTheLocaleTable()
        {
            using (Form form = new Form())
            using (LocaleMgrExtender locale = new LocaleMgrExtender())
            {
                RadioButton tab = new RadioButton();
                tab.Text = "designer text";
                locale.SetLocaleID(tab, "GENERIC_TAB_RETRIEVE");
                form.Controls.Add(tab);
                form.Show();
                Assert.Equal("Retrieve", tab.Text);
            }

            Assert.Equal("Total: 1.5 GB", LocaleMgr.LookupStringResource("GENERIC_LABEL_TOTAL", "1.5 GB"));
            Assert.Equal("NOT_A_KEY", LocaleMgr.LookupStringResource("NOT_A_KEY"));
            // The default font set is chosen for the table's culture.
            Assert.Equal("en_US.lproj", LocaleMgr.CultureName);
            Assert.True(FontMgr.RetrieveFont(FontMgr.FontHeaderStandard).Bold);
        }

        [Fact]
        public void CaptionButtonsTellTheWindowWhichWasClicked()
        {
            using (Form form = new Form())
            {
                AppControlButtons buttons = new AppControlButtons();
                buttons.MaximizeButtonEnable = false;
                form.Controls.Add(buttons);
                form.Show();
                AppControlButtonType? clicked = null;
                buttons.RaiseClickEvent += (s, e) => clicked = e.Button;

                CloseButton close = null;
                MinimizeButton minimize = null;
                foreach (Control control in buttons.Controls)
                {
                    close = close ?? control as CloseButton;
                    minimize = minimize ?? control as MinimizeButton;
                }

                // A mouse click lands on the picture the button shows.
                Click(minimize.Controls[0]);
                Assert.Equal(AppControlButtonType.Minimize, clicked);
                Click(close.Controls[0]);
                Assert.Equal(AppControlButtonType.Close, clicked);

                // Esc on a dialog clicks its cancel button.
                clicked = null;
                close.PerformClick();
                Assert.Equal(AppControlButtonType.Close, clicked);
            }
        }

        [Fact]
        public void CheckingATabUnchecksTheOthers()
        {
            using (Form form = new Form())
            {
                TabButton home = new TabButton();
                TabButton backup = new TabButton();
                TabButton retrieve = new TabButton();
                form.Controls.AddRange(new Control[] { home, backup, retrieve });
                form.Show();
                int changes = 0;
                backup.CheckedChanged += (s, e) => changes++;

                home.Checked = true;
                backup.Checked = true;

                Assert.False(home.Checked);
                Assert.True(backup.Checked);
                Assert.False(retrieve.Checked);

                retrieve.Checked = true;
                Assert.False(backup.Checked);
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void TheDriveStripPagesOneDriveAtATime()
        {
            using (Form form = new Form())
            {
                EcoSystemPanel strip = new EcoSystemPanel();
                strip.Size = new System.Drawing.Size(334, 100);
                form.Controls.Add(strip);
                form.Show();
                // As Home adds the drives' cards: docked left, each brought to the front.
                for (int i = 0; i < 3; i++)
                {
                    Panel card = new Panel();
                    card.Width = 167;
                    card.Dock = DockStyle.Left;
                    strip.Controls.Add(card);
                    card.BringToFront();
                }

                Assert.False(strip.CanScrollLeft);
                Assert.True(strip.CanScrollRight);

                strip.ScrollRight();
                Assert.True(strip.CanScrollLeft);
                Assert.False(strip.CanScrollRight);

                strip.ScrollLeft();
                Assert.False(strip.CanScrollLeft);
                Assert.True(strip.CanScrollRight);
            }
        }

        [Fact]
        public void AGaugeSharesTheDriveAmongTheTalliedCategoriesSqueezingThemToFit()
        {
            string drive = Path.Combine(Path.GetTempPath(), "gauge-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(drive);
            File.WriteAllBytes(Path.Combine(drive, "a.doc"), new byte[700]);
            File.WriteAllBytes(Path.Combine(drive, "b.jpg"), new byte[300]);
            File.WriteAllBytes(Path.Combine(drive, "c.xyz"), new byte[5]);
            GartelixClientTests.Tally(drive);
            const string Pictures = "5DE283E7-7E31-4c19-800A-0EDF9CEE3664", Music = "891FD160-92B3-4c13-BCDB-6688053906FF";

            using (GartelixViewController controller = new GartelixViewController())
            using (Form form = new Form())
            {
                DriveGauge card = new DriveGauge();
                form.Controls.Add(card);
                form.Show();
                // As Home fills the computer's gauge.
                DiskGauge gauge = card.Gauge;
                gauge.AddContent("3240F0E8-632C-405A-B9E1-FF66E92A096A", "Retrieved", DiskGaugeContent.DiskGaugeContentStyle.ExcludeFromBackup);
                gauge.AddSpacer();
                DiskGaugeContent pictures = gauge.AddContent(Pictures, "Pictures", DiskGaugeContent.DiskGaugeContentStyle.SourceContent);
                DiskGaugeContent other = gauge.AddContent(BackupEngine.OTHER_ID, "Other", DiskGaugeContent.DiskGaugeContentStyle.SourceContent);
                DiskGaugeContent music = gauge.AddContent(Music, "Music", DiskGaugeContent.DiskGaugeContentStyle.SourceContent);
                DiskGaugeContent documents = gauge.AddContent(BackupEngine.DOCUMENTS_ID, "Documents", DiskGaugeContent.DiskGaugeContentStyle.SourceContent);
                gauge.Controller = controller;
                gauge.TotalCapacity = 2000;
                gauge.SourceDevice = drive;
                gauge.UpdateTotals();

                // Each band is its share of the drive's interior, a small one no less than the minimum.
                int interior = documents.DiskContentHeight;
                Assert.Equal((int)(700.0 / 2000 * interior), documents.Height);
                Assert.Equal((int)(300.0 / 2000 * interior), pictures.Height);
                Assert.Equal(DiskGaugeContent.MinimumContentHeight, other.Height);
                Assert.Equal(0, music.Height);

                // On a drive half the size the shares and the minimum overflow the interior: the
                // large bands give way, keeping their proportion, and the minimum stays.
                gauge.TotalCapacity = 1000;
                int stacked = documents.Height + pictures.Height + other.Height + 1; // and the spacer
                Assert.InRange(stacked, interior - 2, interior);
                Assert.Equal(7.0 / 3, (double)documents.Height / pictures.Height, 1);
                Assert.Equal(DiskGaugeContent.MinimumContentHeight, other.Height);

                // A category is added once; a second one under its key is refused.
                Assert.Null(gauge.AddContent(Pictures, "Again", DiskGaugeContent.DiskGaugeContentStyle.SourceContent));
                Assert.Same(pictures, gauge[Pictures]);
                Assert.Equal(5, gauge.Contents.Length);
            }
        }

        [Fact]
        public void ChoosingAPartitionGivesTheGaugeItsCapacityAndTellsThePanel()
        {
            using (Form form = new Form())
            {
                DriveGauge card = new DriveGauge();
                form.Controls.Add(card);
                form.Show();
                List<string> chosen = new List<string>();
                card.PartitionChanged += (s, e) => chosen.Add(e.Name);
                // Under Mono every path is on the one drive "/".
                DriveInfo partition = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));

                // A drive without partitions has nothing to choose or tell.
                card.SelectFirstPartition();
                card.OnPartitionChanged();
                Assert.Empty(chosen);

                // As Home adds a drive: the list selects nothing until a partition is named.
                card.Partitions = new[] { partition };
                Assert.Equal(string.Empty, card.Partition);
                card.Partition = partition.Name;
                Assert.Equal(new[] { partition.Name }, chosen);
                Assert.Equal(partition.TotalSize, card.Gauge.TotalCapacity);
                Assert.Equal(partition.Name, card.Gauge.Partition);

                // As Home selects a drive whose list was read again: the first partition is chosen.
                card.Gauge.TotalCapacity = 0;
                card.Partitions = new[] { partition };
                card.SelectFirstPartition();
                Assert.Equal(2, chosen.Count);
                Assert.Equal(partition.TotalSize, card.Gauge.TotalCapacity);
            }
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
