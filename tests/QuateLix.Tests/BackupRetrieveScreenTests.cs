extern alias winforms;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Gartelix.API;
using QuateLix.Gartelix;
using Tanagra.BMU;
using Tanagra.DataClad.DataAccess;
using Xunit;
using BackupPanel = winforms::QuateLix.Backup.Backup;
using Selection = winforms::QuateLix.Retrieve.Selection;

namespace QuateLix.Tests
{
    /// <summary>
    /// The rules of the Windows Forms Backup and Retrieve screens, over BackupEngine attached to the Tanagra
    /// stand-in (its start needs Windows identity, so the engine's host runs here and BackupEngine attaches
    /// with InitRemote). Mono's Windows Forms need an X display: an Xvfb of their own when none is set.
    /// </summary>
    [Collection("Tanagra engine")]
    public class BackupRetrieveScreenTests
    {
        private static Process _xvfb;

        private static void Display()
        {
            lock (typeof(BackupRetrieveScreenTests))
            {
                if (Type.GetType("Mono.Runtime") == null || _xvfb != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                    return;
                string display = ":" + (200 + Process.GetCurrentProcess().Id % 500);
                _xvfb = Process.Start(new ProcessStartInfo("Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Thread.Sleep(1500);
                Environment.SetEnvironmentVariable("DISPLAY", display);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => _xvfb.Kill();
            }
        }

        private class AttachedEngine : BackupEngine
        {
            public AttachedEngine()
            {
                _gartelixAPI = new GartelixAPI();
                Assert.True(_gartelixAPI.InitRemote("Contoso Backup"));
                _instance = this;
            }
        }

        private class BackupStep : BackupPanel
        {
            public BackupStep(string source, string destination)
            {
                _source = source;
                _destination = destination;
                LoadPlans();
            }

            public Dictionary<string, string> Plans { get { return _plans; } }

            public CheckBox Category(string id) { return _boxes[id]; }
        }

        private class RetrievalStep : winforms::QuateLix.Retrieve.Retrieval
        {
            public string Next(string sourcePartition, string destination)
            {
                _sourcePartition = _newSource = sourcePartition;
                _destinationPartition = _newDestination = destination;
                CheckSourceAndDestinationFlow();
                return Tag.ToString();
            }

            public List<string> Instances { get { return _instances; } }
        }

        private class SelectionStep : Selection
        {
            public SelectionStep(string destination, string restoreLocation, string[] instances)
                : base(string.Empty, destination, restoreLocation, ComputerName, ' ', "Drive", instances)
            {
            }

            public bool Retrieve(string destination, string plan, string path, DialogResult forAll)
            {
                Entry file = new Entry(path, false);
                file.Stores.Add(BackupEngine.Instance.GetFileStore(destination, plan, BackupEngine.Instance.ProviderID(destination, plan)));
                _overwriteAll = forAll;
                return Retrieve(file);
            }
        }

        private static string ComputerName { get { return Environment.MachineName; } }

        private static string NewDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"), name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static void WithEngine(Action<BackupEngine> job)
        {
            Display();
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

        // A plan of the source's documents on the destination, backed up once.
        private static string BackedUpPlan(BackupEngine engine, string source, string destination)
        {
            string plan = Guid.NewGuid().ToString().ToUpper();
            engine.CreatePlan(plan, BackupEngine.DOCUMENTS_ID, source, destination, true);
            engine.SetPaused(plan, false);
            object store = engine.GetFileStore(destination, plan, engine.ProviderID(destination, plan));
            for (int wait = 0; wait < 100 && engine.EnumerateInstances(store, Path.Combine(source, "letter.doc")).Length == 0; wait++)
                Thread.Sleep(100);
            return plan;
        }

        [Fact]
        public void TickingACategoryCreatesItsPlanWhichThePartitionsBackupFindsAndClearingItPausesThePlan()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                string destination = NewDir("destination");

                BackupStep backup = new BackupStep(source, destination);
                backup.Category(BackupEngine.DOCUMENTS_ID).Checked = true;

                string plan = backup.Plans[BackupEngine.DOCUMENTS_ID];
                Assert.True(engine.VerifyPlanCreated(destination, plan));
                Assert.True(engine.GetSelected(plan));

                // The backup of the source's partition finds this computer's plan on the destination.
                BackupStep partition = new BackupStep(Path.GetPathRoot(source), destination);
                Assert.Equal(plan, partition.Plans[BackupEngine.DOCUMENTS_ID]);
                Assert.True(partition.Category(BackupEngine.DOCUMENTS_ID).Checked);
                Assert.False(partition.Category(BackupEngine.OTHER_ID).Checked);

                partition.Category(BackupEngine.DOCUMENTS_ID).Checked = false;
                Assert.False(engine.GetSelected(plan));
                Assert.True(engine.IsSinkPaused(plan));
            });
        }

        [Fact]
        public void RetrievalGoesToSelectDestinationWithThePlansOfThisSourceElseToTheBackedUpVolumes()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                File.WriteAllText(Path.Combine(source, "letter.doc"), "v1");
                string destination = NewDir("destination");
                string plan = BackedUpPlan(engine, source, destination);
                string partition = Path.GetPathRoot(source);

                RetrievalStep retrieval = new RetrievalStep();
                Assert.Equal("RTRV_3A", retrieval.Next(partition, destination));
                Assert.Equal(new[] { plan }, retrieval.Instances);

                // Another partition has no plan there: the user picks a backed up volume.
                Assert.Equal("RTRV_1A", retrieval.Next(Path.Combine(partition, "elsewhere") + Path.DirectorySeparatorChar, destination));
                Assert.Null(retrieval.Instances);
            });
        }

        [Fact]
        public void SelectionRetrievesTheNewestVersionAndKeepsOrSkipsAFileThatIsThereAsTheUserChose()
        {
            WithEngine(engine =>
            {
                string source = NewDir("source");
                string letter = Path.Combine(source, "letter.doc");
                File.WriteAllText(letter, "v1");
                string destination = NewDir("destination");
                string plan = BackedUpPlan(engine, source, destination);
                string retrieved = NewDir("retrieved");
                string target = Path.Combine(retrieved, letter.Replace(":", "_").TrimStart(Path.DirectorySeparatorChar));

                SelectionStep selection = new SelectionStep(destination, retrieved, new[] { plan });
                Assert.True(selection.Retrieve(destination, plan, letter, DialogResult.None));
                Assert.Equal("v1", File.ReadAllText(target));
                Assert.Equal(0, selection.ErrorCount);

                File.WriteAllText(target, "mine");
                Assert.True(selection.Retrieve(destination, plan, letter, DialogResult.No));
                Assert.Equal("mine", File.ReadAllText(target));
                Assert.True(selection.Retrieve(destination, plan, letter, DialogResult.Yes));
                Assert.Equal("v1", File.ReadAllText(target));

                // A file the store doesn't keep is an error, and the retrieve goes on.
                Assert.True(selection.Retrieve(destination, plan, Path.Combine(source, "gone.doc"), DialogResult.None));
                Assert.Equal(1, selection.ErrorCount);
            });
        }
    }
}
