using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using QuateLix.Backup;
using QuateLix.Collections;
using QuateLix.Utilities;
using QuateLix.XmlTools;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The rules service's file (WDRULES_FILE, read by its store only, once) in a folder of the class's own.
    /// </summary>
    public class RulesFileFolder : TestDataFolder
    {
        public RulesFileFolder()
        {
            Set("WDRULES_FILE", Path.Combine(Root, "rules.xml"));
        }
    }

    /// <summary>
    /// The backup rules go through RulesEngineProxy to the rules service and come back. Each test
    /// works for its own user, so the rules of one never meet those of another.
    /// </summary>
    public class RulesEngineProxyTests : IClassFixture<RulesFileFolder>
    {
        private const string Documents = "f3bc90b5-6f14-41d3-abab-35bd837b3b6b";
        private const string Mail = "64922e64-4c9a-45bc-bc84-b889fc50553c";
        private const string Music = "891fd160-92b3-4c13-bcdb-6688053906ff";
        private const string Pictures = "5de283e7-7e31-4c19-800a-0edf9cee3664";

        private readonly string _user = "test-" + Guid.NewGuid().ToString("N");
        private readonly RulesEngineProxy _proxy = new RulesEngineProxy();

        [Fact]
        public void CategoriesChosenForADestinationAreReadBackForThatDestinationOnly()
        {
            Dictionary<string, bool> chosen = new Dictionary<string, bool>();
            chosen.Add(Documents, true);
            chosen.Add(Music, true);
            chosen.Add(Mail, false);
            chosen.Add("not-a-category", true);

            Assert.True(_proxy.SetCategoryRules(_user, @"C:\", @"E:\", chosen));

            Dictionary<string, bool> selected = _proxy.GetSelectedCategories(_user, @"C:\", @"E:\");
            Assert.True(selected[Documents]);
            Assert.True(selected[Music]);
            Assert.False(selected[Mail]);
            Assert.False(selected[Pictures]);
            // The map's keys ignore case, as the category converter's do.
            Assert.True(selected[Documents.ToUpperInvariant()]);

            Assert.True(_proxy.HasCategoryBackupRules(_user, @"C:\", @"E:\"));
            Assert.False(_proxy.HasCategoryBackupRules(_user, @"C:\", @"F:\"));
        }

        [Fact]
        public void NoSourceNamesNoRule()
        {
            Assert.False(_proxy.SetCategoryRules(_user, string.Empty, @"E:\", new Dictionary<string, bool>()));
            Assert.False(_proxy.HasCategoryTallyRules(_user, null));
        }

        [Fact]
        public void TallyRuleSelectsAllCategoriesWithoutADestination()
        {
            Assert.False(_proxy.HasCategoryTallyRules(_user, @"D:\"));
            Assert.True(_proxy.SetCategoryTallyRules(_user, @"D:\"));
            Assert.True(_proxy.HasCategoryTallyRules(_user, @"D:\"));
            Assert.All(_proxy.GetSelectedCategories(_user, @"D:\", string.Empty).Values, Assert.True);
        }

        [Fact]
        public void BackupIsStartedAndStoppedByRule()
        {
            Assert.False(_proxy.IsBackupEnabled(_user, @"C:\", @"E:\"));

            Assert.True(_proxy.EnableBackup(_user, @"C:\", @"E:\", true));
            Assert.True(_proxy.IsBackupEnabled(_user, @"C:\", @"E:\"));
            // The file/folder plan of the destination (no source) is a plan of its own.
            Assert.False(_proxy.IsBackupEnabled(_user, null, @"E:\"));

            Assert.True(_proxy.EnableBackup(_user, @"C:\", @"E:\", false));
            Assert.False(_proxy.IsBackupEnabled(_user, @"C:\", @"E:\"));
        }

        [Fact]
        public void FileFolderChoicesWaitInTheCacheUntilApplied()
        {
            Assert.True(_proxy.SetFileFolderRule(_user, @"C:\Data\", string.Empty, @"E:\", true, true));
            Assert.True(_proxy.SetFileFolderRule(_user, @"C:\Data\", "skip.tmp", @"E:\", false, true));
            Assert.False(_proxy.IsFileFolderCacheEmpty());

            Assert.True(_proxy.ApplyFileFolderCache(_user));

            Assert.Null(_proxy.IsFileFolderIncluded(_user, @"C:\Data\", string.Empty, FileAttributes.Directory, @"E:\", false));
            Assert.True(_proxy.IsFileFolderIncluded(_user, @"C:\Data\", "keep.doc", FileAttributes.Normal, @"E:\", false));
            Assert.False(_proxy.IsFileFolderIncluded(_user, @"C:\Data\", "skip.tmp", FileAttributes.Normal, @"E:\", false));
            Assert.False(_proxy.IsFileFolderIncluded(_user, @"C:\Other\", "keep.doc", FileAttributes.Normal, @"E:\", false));
        }

        [Fact]
        public void RevertedCacheChangesNothing()
        {
            Assert.True(_proxy.SetFileFolderRule(_user, @"C:\Data\", string.Empty, @"E:\", true, true));
            Assert.True(_proxy.ClearFileFolderCache());

            Assert.True(_proxy.IsFileFolderCacheEmpty());
            Assert.True(_proxy.ApplyFileFolderCache(_user));
            Assert.False(_proxy.IsFileFolderIncluded(_user, @"C:\Data\", "keep.doc", FileAttributes.Normal, @"E:\", false));
        }

        [Fact]
        public void DeletedDestinationForgetsItsRules()
        {
            _proxy.EnableBackup(_user, @"C:\", @"G:\", true);
            _proxy.SetFileFolderRule(_user, @"C:\Data\", string.Empty, @"G:\", true, false);

            Assert.True(_proxy.DeleteDestinationRules(@"G:\"));

            Assert.False(_proxy.IsBackupEnabled(_user, @"C:\", @"G:\"));
            Assert.False(_proxy.IsFileFolderIncluded(_user, @"C:\Data\", "keep.doc", FileAttributes.Normal, @"G:\", false));
        }
    }

    public class SizeConverterTests
    {
        [Fact]
        public void BytesAreShownInTheLargestWholeUnit()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("0 bytes", SizeConverter.TotalString(0, "#0.00"));
                Assert.Equal("1023 bytes", SizeConverter.TotalString(1023, "#0.00"));
                Assert.Equal("1.00 KB", SizeConverter.TotalString(1024, "#0.00"));
                Assert.Equal("1.5 MB", SizeConverter.TotalString(3 * 512 * 1024, "#0.0"));
                Assert.Equal("2.00 TB", SizeConverter.BytesToString(2L << 40));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    public class SleeperTimeInfoCollectionTests
    {
        [Fact]
        public void TimesAreInTheDrivesUnitsOf600AMinute()
        {
            SleeperTimeInfoCollection times = new SleeperTimeInfoCollection();
            times.Load();

            Assert.Equal(new uint[] { 6000, 9000, 18000, 27000, 54000, uint.MaxValue }, times.ConvertAll(t => t.ActualTime).ToArray());
            // The values that the sleep timer page reads from the drive find their entries.
            Assert.Equal(1, times.FindItem(9000u));
            Assert.Equal(5, times.FindItem(uint.MaxValue));
            Assert.Equal(-1, times.FindItem(600u));
            Assert.Equal(4, times.FindItem(times[4].Description));
            Assert.Equal(-1, times.FindItem("no such text"));
        }
    }

    public class XmlContentReaderTests
    {
        private class Recorder : IXmlContentHandler
        {
            public readonly List<string> Events = new List<string>();

            public void HandleElementStart(XmlContentReader reader, string name, XmlAttributes attributes)
            {
                Events.Add("<" + name + (attributes.Count > 0 ? " " + attributes.Count : string.Empty));
            }

            public void HandleElementEnd(XmlContentReader reader, string name, string text)
            {
                Events.Add(name + ">" + text);
            }
        }

        [Fact]
        public void ElementsReachTheHandlerWithTheirOwnText()
        {
            string file = Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "<?xml version=\"1.0\"?><plan id=\"1\" name=\"a\">one<item/>two<sub>in</sub></plan>");
                Recorder recorder = new Recorder();

                new XmlContentReader(file).Read(recorder);

                Assert.Equal(new[] { "<plan 2", "<item", "item>", "<sub", "sub>in", "plan>onetwo" }, recorder.Events);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }

    public class PreferencesTests
    {
        [Fact]
        public void StatesAreFoundByPlanAndSinkAndSurviveASave()
        {
            Guid sink = Guid.NewGuid();
            Preferences preferences = new Preferences();
            Preferences.Preference kept = new Preferences.Preference("Plan-A");
            kept.SinkID = sink.ToString();
            kept.CategoryID = "cat";
            kept.Paused = false;
            preferences.SetPerferedState(kept);
            // No sink: kept in memory only, not saved.
            preferences.SetPerferedState(new Preferences.Preference("plan-b"));

            Assert.Same(kept, preferences.GetPreferedState("PLAN-A"));
            Assert.Same(kept, preferences.GetPreferedState(sink));
            Assert.NotNull(preferences.GetPreferedState("plan-b"));
            Assert.Null(preferences.GetPreferedState("plan-c"));
            Assert.Null(preferences.GetPreferedState(Guid.NewGuid()));

            string file = Path.GetTempFileName();
            try
            {
                Preferences.Serialize(preferences, file);
                Preferences read = Preferences.Deserialize(file);

                Preferences.Preference state = read.GetPreferedState(sink);
                Assert.Equal("Plan-A", state.PlanID);
                Assert.Equal("cat", state.CategoryID);
                Assert.False(state.Paused);
                Assert.Null(read.GetPreferedState("plan-b"));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
