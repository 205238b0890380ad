using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gartelix.API;
using Tanagra.BMU;
using Tanagra.BMU.Configuration;
using Tanagra.DataClad;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.Utility;
using Tanagra.Utility;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The engine's data folder (ApplicationData\Tanagra\Gartelix: its plans, rules and log) in a folder of the
    /// class's own, through XDG_CONFIG_HOME; the category folders that a test sets (XDG_*_DIR) are set back too.
    /// </summary>
    public class EngineDataFolder : TestDataFolder
    {
        public EngineDataFolder()
        {
            Set("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            foreach (string folder in new[] { "PICTURES", "DESKTOP", "MUSIC", "VIDEOS" })
                Keep("XDG_" + folder + "_DIR");
        }

        public override void Dispose()
        {
            // Init sets the rules file to the one in the class's folder: it follows the data folder again.
            ProcessingRulesManager.PathToRules = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// Mono reads XDG_CONFIG_HOME and XDG_*_DIR at every GetFolderPath call of the process, so the engine's
    /// classes run one after another while no other class does.
    /// </summary>
    [CollectionDefinition("Tanagra engine", DisableParallelization = true)]
    public class TanagraEngineCollection
    {
    }

    /// <summary>
    /// Gartelix.API over the Tanagra stand-in. Under Mono, Init stops at the Windows account's SID, so the
    /// engine is started here as its own host would (BMUService) and the client attaches with InitRemote.
    /// </summary>
    [Collection("Tanagra engine")]
    public class GartelixApiTests : IClassFixture<EngineDataFolder>
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gartelix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string Folder(string parent, string name, params (string name, int bytes)[] files)
        {
            string dir = Path.Combine(parent, name);
            Directory.CreateDirectory(dir);
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file.name)));
                File.WriteAllBytes(Path.Combine(dir, file.name), new byte[file.bytes]);
            }
            return dir;
        }

        // The README's plan: a folder of one's own with its filters and exceptions, kept by the engine.
        private static IMessageSinkController CreatePlan(BMUClient client, string name, string backupPath,
            string source = @"C:\Users\me\Documents\", int revisions = 1)
        {
            ConfigBuilder builder = new ConfigBuilder();
            builder.SetSourceSpec(source, true, new[] { "*.doc" }, new[] { "~*.doc" });
            builder.SetBackupPath(backupPath);
            builder.SetName(name);
            builder.RevisionEnabled = revisions > 1;
            builder.RevisionCount = revisions;
            ProcessingRules rules = builder.Create();
            builder.AddBackupRules(rules);
            client.ConfigNewProvider(builder);
            return client.EngineController.GetMessageSinkControllerById(new Guid((string)builder.configInfo["provider_instance_id"]));
        }

        // A backup pass runs on a thread of the engine; the plan is Processing until it ends.
        private static void BackUp(IMessageSinkController plan)
        {
            plan.BackupNow();
            Assert.True(SpinWait.SpinUntil(() => plan.GetStatus() != StatusCode.Processing, 20000));
        }

        private static void WithEngine(Action<BMUClient> job)
        {
            BMUService engine = new BMUService();
            engine.DoOnStart();
            try
            {
                GartelixAPI api = new GartelixAPI();
                Assert.True(api.InitRemote("Contoso Backup"));
                job(api.GetClient());
            }
            finally
            {
                engine.DoOnStop();
            }
        }

        [Fact]
        public void InitMakesTheEngineFoldersThenStopsAtTheWindowsAccountUnderMono()
        {
            GartelixAPI api = new GartelixAPI();
            Assert.Null(api.GetClient());

            Exception e = Record.Exception(() => api.Init("Contoso Backup"));

            // InitializeRemoting needs the account's SID for the IPC channel: Mono has no WindowsIdentity.User.
            Assert.IsType<NotImplementedException>(e);
            Assert.Contains("WindowsIdentity", e.StackTrace);
            Assert.NotNull(api.GetClient());
            Assert.Equal("Contoso_Backup", RuleConfigInfo.GartelixFolder);
            Assert.Equal("Contoso_BackupCommon", RuleConfigInfo.GartelixCommonFolder);
            string data = Branding.GetProductDataPath();
            Assert.True(Directory.Exists(Path.Combine(data, "instances")));
            Assert.True(Directory.Exists(Path.Combine(data, "logs")));
        }

        [Fact]
        public void InitRemoteAnswersFalseUntilTheEngineUrlIsServedAndDeInitPausesThePlans()
        {
            GartelixAPI api = new GartelixAPI();
            Assert.False(api.InitRemote("Contoso Backup"));

            BMUService engine = new BMUService();
            engine.DoOnStart();
            try
            {
                Assert.True(api.InitRemote("Contoso Backup"));
                IMessageSinkController plan = CreatePlan(api.GetClient(), "Exit", NewDir());
                Assert.False(plan.IsPaused());

                api.DeInit();

                Assert.True(plan.IsPaused());
            }
            finally
            {
                engine.DoOnStop();
            }
            Assert.False(api.InitRemote("Contoso Backup"));
        }

        [Fact]
        public void CategoryListTalliesTheFilesOfEachCategoryAndStopAllTallyStopsTheRest()
        {
            string root = NewDir();
            string pictures = Folder(root, "Pictures", ("a.jpg", 10), ("sub/b.png", 20), ("Thumbs.db", 5), ("Desk/c.jpg", 40));
            Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", pictures);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(pictures, "Desk"));
            Environment.SetEnvironmentVariable("XDG_MUSIC_DIR", Folder(root, "Music", ("song.mp3", 30), ("notes.txt", 7)));
            Environment.SetEnvironmentVariable("XDG_VIDEOS_DIR", Folder(root, "Videos"));

            CategoryList categories = new CategoryList();
            Dictionary<string, CategoryItem> byName = categories.Cast<CategoryItem>().ToDictionary(item => item.GetFriendlyName(item.Row.ID));
            Assert.Equal(new[] { "MY_DOCUMENT", "MY_PICTURES", "DESKTOP", "MUSIC", "VIDEO" }, byName.Keys);

            Dictionary<string, ManualResetEvent> ended = byName.ToDictionary(pair => pair.Key, pair => new ManualResetEvent(false));
            foreach (var pair in byName)
            {
                ManualResetEvent end = ended[pair.Key];
                pair.Value.AddCompletedHandler((s, a) => end.Set());
                pair.Value.AddCancelledHandler((s, a) => end.Set());
            }
            // The desktop lies in the pictures folder: as an exclude item it drops out of the pictures tally.
            byName["MY_PICTURES"].TallyExcludeItems = new[] { byName["DESKTOP"] };

            categories.StartAllTally();
            Assert.True(WaitHandle.WaitAll(new WaitHandle[] { ended["MY_PICTURES"], ended["DESKTOP"], ended["MUSIC"] }, 20000));
            categories.StopAllTally();

            Assert.True(ended["MY_DOCUMENT"].WaitOne(20000));
            Assert.False(byName["MY_DOCUMENT"].Tallying);
            // Thumbs.db is blacklisted; Music counts its filters' extensions only.
            Assert.Equal(2, byName["MY_PICTURES"].TallyInfo.TotalFiles);
            Assert.Equal(30, byName["MY_PICTURES"].TallyInfo.TotalBytes);
            Assert.Equal(1, byName["DESKTOP"].TallyInfo.TotalFiles);
            Assert.Equal(1, byName["MUSIC"].TallyInfo.TotalFiles);
            Assert.Equal(30, byName["MUSIC"].TallyInfo.TotalBytes);
            Assert.False(byName["DESKTOP"].Row.Enabled);
            Assert.Equal("Include", byName["DESKTOP"].Row.Action);

            // A rule's two folders side by side, one's name beginning the other's, are both tallied.
            ProcessingRules rules = new ProcessingRules();
            rules.ReadXml(new StringReader("<ProcessingRules><ProcessingRule ID=\"Two\" Description=\"Two\" Action=\"Include\" Enabled=\"true\" Hidden=\"false\" RuleType=\"Backup\">"
                + "<Path SubFolders=\"true\" Filters=\"*.*\">" + Folder(root, "Photos", ("a.jpg", 1)) + "</Path>"
                + "<Path SubFolders=\"true\" Filters=\"*.*\">" + Folder(root, "Photos2", ("b.jpg", 1)) + "</Path></ProcessingRule></ProcessingRules>"));
            CategoryItem both = new CategoryItem(rules.ProcessingRule.Cast<ProcessingRules.ProcessingRuleRow>().Single(), root);
            ManualResetEvent tallied = new ManualResetEvent(false);
            both.AddCompletedHandler((s, a) => tallied.Set());
            both.StartTally(rules);
            Assert.True(tallied.WaitOne(20000));
            Assert.Equal(2, both.TallyInfo.TotalFiles);
        }

        [Fact]
        public void CreateConfigForItemGivesAPlanWithOnlyThatCategoryEnabled()
        {
            CategoryList categories = new CategoryList();
            CategoryItem music = categories.Cast<CategoryItem>().Single(item => item.GetFriendlyName(item.Row.ID) == "MUSIC");

            ConfigBuilder builder = categories.CreateConfigForItem(music, NewDir());
            ProcessingRules rules = builder.Create();

            string id = (string)builder.configInfo["provider_instance_id"];
            Assert.Equal("Music", InstanceManager.Instance.GetSettingStr(id, "ProviderSettings", "usermachine", null));
            ProcessingRules.ProcessingRuleRow[] enabled = rules.ProcessingRule.Cast<ProcessingRules.ProcessingRuleRow>().Where(row => row.Enabled).ToArray();
            Assert.Equal(music.Row.ID, Assert.Single(enabled).ID);
            Assert.Equal(id, enabled[0].ProviderID);
            Assert.False(music.Row.Enabled);
        }

        [Fact]
        public void ConfigNewProviderCreatesThePlanOfTheBuilderInTheEngine()
        {
            WithEngine(client =>
            {
                IMessageSinkController plan = CreatePlan(client, "Documents", NewDir());

                Assert.NotNull(plan);
                Assert.Equal("Documents", plan.GetName());
                Assert.Contains(plan.GetMessageSinkId(), client.EngineController.EnumMessageSinkControllers().Select(p => p.GetMessageSinkId()));
            });
        }

        [Fact]
        public void CreateMakesTheSourceAnIncludeRuleOfThePlanWithItsFiltersAndExceptions()
        {
            ConfigBuilder builder = new ConfigBuilder();
            builder.SetSourceSpec(@"C:\Users\me\Documents\", true, new[] { "*.doc", "*.txt" }, new[] { "~*.doc" });
            builder.SetBackupPath(NewDir());
            builder.SetName("Documents");

            ProcessingRules rules = builder.Create();

            string id = (string)builder.configInfo["provider_instance_id"];
            ProcessingRules.ProcessingRuleRow source = rules.ProcessingRule.Cast<ProcessingRules.ProcessingRuleRow>()
                .Single(row => row.Description == @"C:\Users\me\Documents");
            Assert.Equal("Include", source.Action);
            Assert.True(source.Enabled);
            Assert.False(source.Hidden);
            Assert.Equal(new[] { "*.doc", "*.txt" }, ProcessingRulesHelper.GetFilters(source));
            PathSpec path = Assert.Single(ProcessingRulesHelper.GetPathsForRule(source));
            Assert.Equal(@"C:\Users\me\Documents\", path.Path);
            Assert.Equal(new[] { "~*.doc" }, path.Exceptions);
            // The default rules come along; every rule now belongs to the new plan.
            Assert.True(rules.ProcessingRule.Count > 1);
            Assert.All(rules.ProcessingRule.Cast<ProcessingRules.ProcessingRuleRow>(), row => Assert.Equal(id, row.ProviderID));
        }

        [Fact]
        public void CreateGivesNullForAnEmptySourcePath()
        {
            ConfigBuilder builder = new ConfigBuilder();
            builder.SetSourceSpec(string.Empty, true, null, null);
            builder.SetBackupPath(NewDir());
            builder.SetName("Nothing");

            Assert.Null(builder.Create());
        }

        [Fact]
        public void SuspendUntilPausesAPlanAndDeletePauseInfoForgetsItsScheduleWhileCheckPauseStaysBehindTheProductLevel()
        {
            WithEngine(client =>
            {
                IMessageSinkController plan = CreatePlan(client, "Pictures", NewDir());
                string id = plan.GetMessageSinkId().ToString();
                InstanceManager.Instance.SaveSettingStr(id, "Instance", "PauseIndex", "1");
                InstanceManager.Instance.SaveSettingStr(id, "Instance", "PauseUntilTime", DateTime.Now.AddHours(1).ToString("G", System.Globalization.CultureInfo.InvariantCulture));

                Assert.Equal("0", client.GetProductLevel());
                client.CheckPause(plan, true);
                Assert.False(plan.IsPaused());
                Assert.Equal(0, plan.GetPauseIndex());

                client.DoSuspendBackupUntil(plan, DateTime.Now.AddHours(1));
                Assert.True(plan.IsPaused());

                client.DeletePauseInfo(plan);
                Assert.Equal(0, InstanceManager.Instance.GetSettingInt(id, "Instance", "PauseIndex", 0));
                Assert.Equal(string.Empty, InstanceManager.Instance.GetSettingStr(id, "Instance", "PauseUntilTime", string.Empty));

                IMessageSinkController other = CreatePlan(client, "Music", NewDir());
                client.DoSuspendAllBackups();
                Assert.True(other.IsPaused());
            });
        }

        [Fact]
        public void BackupNowCopiesTheFilesThePlanSelectsIntoItsFolderAndItsStoreRestoresThem()
        {
            string source = Folder(NewDir(), "Documents", ("a.doc", 10), ("sub/b.doc", 20), ("~a.doc", 5), ("c.txt", 7));
            string destination = NewDir();
            WithEngine(client =>
            {
                IMessageSinkController plan = CreatePlan(client, "Backed up", destination, source);

                BackUp(plan);

                // The filter takes the .doc files only, the exception leaves ~a.doc out.
                Assert.Equal(new[] { "a.doc;1", "b.doc;1", "DataClad.ProcessingRules.mda" },
                    Directory.GetFiles(Path.Combine(destination, "Contoso_Backup", "Backed up"), "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(2, plan.GetTotalTipNotDeletedCount());
                Assert.Equal(30, plan.GetTotalTipNotDeletedSpace());
                IBackupProvider store = (IBackupProvider)plan.GetProvider();
                Assert.Equal(new[] { "a.doc" }, store.EnumerateFiles(source));
                Assert.Equal(new[] { "sub" }, store.EnumerateFolders(source));
                string file = Path.Combine(source, "sub", "b.doc");
                FileInstance instance = Assert.Single(store.EnumerateInstances(file));

                string restored = NewDir();
                Assert.Equal(ResultCode.Success, store.Restore(file, instance, restored, new ArrayList()));

                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(restored, "b.doc")));
                Assert.Equal(File.GetLastWriteTimeUtc(file), File.GetLastWriteTimeUtc(Path.Combine(restored, "b.doc")), TimeSpan.FromSeconds(1));
            });
        }

        [Fact]
        public void AChangedFileKeepsOlderVersionsUpToThePlansRevisionsAndARestoreReplacesAFileThere()
        {
            string source = Folder(NewDir(), "Documents");
            string file = Path.Combine(source, "a.doc");
            WithEngine(client =>
            {
                IMessageSinkController plan = CreatePlan(client, "Versions", NewDir(), source, 2);
                IBackupProvider store = (IBackupProvider)plan.GetProvider();
                foreach (string text in new[] { "one", "two!", "three" })
                {
                    File.WriteAllText(file, text);
                    BackUp(plan);
                }
                Assert.Equal(new long[] { 3, 2 }, store.EnumerateInstances(file).Select(i => i.InstanceID));
                // An unchanged file makes no new version.
                BackUp(plan);

                FileInstance[] instances = store.EnumerateInstances(file);
                Assert.Equal(new long[] { 3, 2 }, instances.Select(i => i.InstanceID));

                string restored = NewDir();
                store.Restore(file, instances[0], restored, new ArrayList());
                Assert.Equal(ResultCode.Success, store.Restore(file, instances[1], restored, new ArrayList()));
                Assert.Equal("two!", File.ReadAllText(Path.Combine(restored, "a.doc")));
                // The first version is gone from the backup.
                FileInstance first = new FileInstance(file) { InstanceID = 1 };
                Assert.Equal(ResultCode.NothingToDo, store.Restore(file, first, restored, new ArrayList()));
            });
        }

        [Fact]
        public void CalculateResumeTimeGivesTheNextTimeOfThatClockTime()
        {
            BMUClient client = new BMUClient();
            DateTime now = DateTime.Now;
            TimeSpan soon = now.AddMinutes(2).TimeOfDay;
            TimeSpan gone = now.AddMinutes(-5).TimeOfDay;
            // Only the clock time counts, not the date.
            DateTime soonClock = new DateTime(2001, 1, 1, soon.Hours, soon.Minutes, soon.Seconds);
            DateTime goneClock = new DateTime(2001, 1, 1, gone.Hours, gone.Minutes, gone.Seconds);

            DateTime soonResume = client.CalculateResumeTime(soonClock);
            DateTime goneResume = client.CalculateResumeTime(goneClock);

            Assert.Equal(soonClock.TimeOfDay, soonResume.TimeOfDay);
            Assert.InRange(soonResume - now, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(3));
            Assert.Equal(goneClock.TimeOfDay, goneResume.TimeOfDay);
            Assert.InRange(goneResume - now, TimeSpan.FromHours(23), TimeSpan.FromDays(1));
        }
    }
}
