using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Gartelix.API;
using QuateLix.Gartelix;
using QuateLix.Retrieve;
using Tanagra.BMU;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;
using Tanagra.Utility;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The Windows Forms Backup and Retrieve jobs below their screens (whose buttons call Win32 and can't be
    /// made under Mono): BackupEngine's plan and file-store work, as Backup and Retrieval/Selection call it.
    /// BackupEngine's start needs Windows identity, so the engine's host runs here and BackupEngine attaches
    /// to it with InitRemote.
    /// </summary>
    [Collection("Tanagra engine")]
    public class BackupRetrieveScreenTests : IClassFixture<EngineDataFolder>
    {
        private class AttachedEngine : BackupEngine
        {
            public AttachedEngine()
            {
                _gartelixAPI = new GartelixAPI();
                Assert.True(_gartelixAPI.InitRemote("Contoso Backup"));
                _instance = this;
            }
        }

        private static string NewDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"), name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static void WithEngine(Action<BackupEngine> job)
        {
            BMUService host = new BMUService();
            host.DoOnStart();
            try
            {
                job(new AttachedEngine());
            }
            finally
            {
                host.DoOnStop();
            }
        }

        // Start Backup (SetPaused) until the store keeps that many versions of the file.
        private static FileInstance[] BackUp(BackupEngine engine, string plan, object store, string file, int count)
        {
            FileInstance[] instances = engine.EnumerateInstances(store, file);
            for (int wait = 0; wait < 100 && instances.Length < count; wait++)
            {
                engine.SetPaused(plan, false);
                Thread.Sleep(100);
                instances = engine.EnumerateInstances(store, file);
            }
            return instances;
        }

        // Backup: ticking Documents creates its plan, Start Backup resumes it (SetPaused), clearing it unselects it.
        [Fact]
        public void ACategorysPlanIsFoundOnTheDriveBacksUpItsFilesAndStaysPausedOnceUnselected()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                File.WriteAllText(Path.Combine(source, "letter.doc"), "v1");
                File.WriteAllText(Path.Combine(source, "song.mp3"), "la");
                string destination = NewDir("destination");
                string plan = Guid.NewGuid().ToString().ToUpper();

                engine.CreatePlan(plan, BackupEngine.DOCUMENTS_ID, source, destination, true);
                object store = engine.GetFileStore(destination, plan, engine.ProviderID(destination, plan));
                Assert.NotEmpty(BackUp(engine, plan, store, Path.Combine(source, "letter.doc"), 1));

                // What Backup reads back from the drive: this computer's plan, of the source's partition and its category.
                Dictionary<string, List<string>> volumes = new Dictionary<string, List<string>>();
                engine.VolumeInstances(destination, ref volumes);
                KeyValuePair<string, List<string>> volume = Assert.Single(volumes);
                Assert.Contains("<Machine>" + Environment.MachineName + "</Machine>", volume.Key);
                Assert.Equal(new[] { plan }, volume.Value);
                Assert.True(engine.PlanOnSystem(engine.ProviderID(destination, plan)));
                Assert.Equal(BackupEngine.DOCUMENTS_ID, engine.CategoryID(destination, plan), true);
                Assert.Contains(engine.Paths(destination, plan), path => PathSpec.PathContainsPath(Path.GetPathRoot(source), path));
                Assert.True(engine.GetSelected(plan));
                Assert.False(engine.GetPaused(new[] { plan }));

                Assert.Equal(new[] { "letter.doc" }, engine.EnumerateFiles(store, source));

                // An unselected plan is paused, whatever is asked of it.
                engine.SetSelected(plan, false);
                engine.SetPaused(plan, false);
                Assert.True(engine.IsSinkPaused(plan));
            });
        }

        // Retrieve: the partition's plans lead to Select Files, whose tree is read from the plan's store down to
        // a file, and the chosen version is written into the retrieve folder.
        [Fact]
        public void AChosenVersionOfABackedUpFileIsRestoredFromThePlansFileStore()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                string letter = Path.Combine(source, "letter.doc");
                File.WriteAllText(letter, "v1");
                string destination = NewDir("destination");
                string plan = Guid.NewGuid().ToString().ToUpper();
                engine.CreatePlan(plan, BackupEngine.DOCUMENTS_ID, source, destination, true);
                object store = engine.GetFileStore(destination, plan, engine.ProviderID(destination, plan));
                Assert.Single(BackUp(engine, plan, store, letter, 1));

                File.WriteAllText(letter, "v2");
                File.SetLastWriteTimeUtc(letter, DateTime.UtcNow.AddMinutes(1));
                FileInstance[] versions = BackUp(engine, plan, store, letter, 2);
                Assert.Equal(2, versions.Length);

                // Selection's tree: from the root the plan backs up, folder by folder, to the file.
                string folder = Assert.Single(engine.Paths(destination, plan));
                foreach (string name in source.Substring(folder.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Assert.Contains(name, engine.EnumeratePaths(store, folder));
                    folder = Path.Combine(folder, name);
                }
                Assert.Equal(new[] { "letter.doc" }, engine.EnumerateFiles(store, folder));

                string retrieved = NewDir("retrieved");
                FileInstance newest = versions.OrderBy(version => version.InstanceID).Last();
                FileInstance older = versions.OrderBy(version => version.InstanceID).First();
                Assert.Equal(ResultCode.Success, engine.RestoreFile(store, retrieved, letter, newest.InstanceID, newest.Checksum,
                                                                    newest.CreationTimeUtc, newest.LastWriteTimeUtc));
                Assert.Equal("v2", File.ReadAllText(Path.Combine(retrieved, "letter.doc")));
                Assert.Equal(ResultCode.Success, engine.RestoreFile(store, retrieved, letter, older.InstanceID, older.Checksum,
                                                                    older.CreationTimeUtc, older.LastWriteTimeUtc));
                Assert.Equal("v1", File.ReadAllText(Path.Combine(retrieved, "letter.doc")));
            });
        }

        // Retrieve through Select Backup (BackupVolumes): the files of a volume of this computer may go back to their
        // place, another computer's go to the retrieve folder, whatever the automatic path chose before.
        [Fact]
        public void AVolumeChosenInSelectBackupGoesBackToItsPlaceOnlyWhenItIsThisComputers()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                string destination = NewDir("destination");
                string plan = Guid.NewGuid().ToString().ToUpper();
                engine.CreatePlan(plan, BackupEngine.DOCUMENTS_ID, source, destination, true);
                Dictionary<string, List<string>> volumes = new Dictionary<string, List<string>>();
                engine.VolumeInstances(destination, ref volumes);
                KeyValuePair<string, List<string>> ours = Assert.Single(volumes);
                List<string> others = new List<string> { Guid.NewGuid().ToString().ToUpper() };
                volumes[ours.Key.Replace("<Machine>" + Environment.MachineName, "<Machine>OTHER-PC")] = others;

                // Retrieval's window can't be made here (its buttons measure their text through gdi32): its flow alone,
                // left by the automatic path with this computer's name.
                Retrieval retrieval = (Retrieval)FormatterServices.GetUninitializedObject(typeof(Retrieval));
                Func<string, FieldInfo> field = name => typeof(Retrieval).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                field("btnFlowNext").SetValue(retrieval, new QuateLix.Controls.PrimaryButton());
                field("_volumeInstances").SetValue(retrieval, volumes);
                field("_restoreComputerName").SetValue(retrieval, Environment.MachineName);
                MethodInfo volumeSelected = typeof(Retrieval).GetMethod("OnVolumeSelected", BindingFlags.Instance | BindingFlags.NonPublic);

                volumeSelected.Invoke(retrieval, new object[] { null, new RestoreMachineVolumeEventArgs(others) });
                Assert.Equal(string.Empty, field("_restoreComputerName").GetValue(retrieval));

                volumeSelected.Invoke(retrieval, new object[] { null, new RestoreMachineVolumeEventArgs(ours.Value) });
                Assert.Equal(Environment.MachineName, field("_restoreComputerName").GetValue(retrieval));
            });
        }
    }
}
