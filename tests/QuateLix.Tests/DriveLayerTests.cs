using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using PridetecService;
using QuateLix.Pridetec;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The drive service stand-in, served in this process for drive folders of the tests' own,
    /// and the one PridetecServer of the process connected to it.
    /// </summary>
    public class DriveServiceFixture : IDisposable
    {
        private static readonly string[] Attached = { "Security", "Tries", "Hint", "Display", "Standby", "VirtualCD", "Quick", "Extended", "Erase" };

        public readonly string Root = Path.Combine(Path.GetTempPath(), "quatelix-drives-" + Guid.NewGuid().ToString("N"));

        public DriveServiceFixture()
        {
            foreach (string name in Attached)
                Directory.CreateDirectory(Folder(name));

            string drives = string.Join(Path.PathSeparator.ToString(), Attached.Concat(new[] { "Listed" }).Select(Folder));
            Thread service = new Thread(new DriveService(drives).Run);
            service.IsBackground = true;
            service.Start();

            PridetecServer.CreateInstance();
        }

        public string Folder(string name)
        {
            return Path.Combine(Root, name);
        }

        public static string Id(string folder)
        {
            return PridetecService.Drive.UniqueId(folder);
        }

        /// <summary>
        /// The drive of the folder once PridetecServer lists it.
        /// </summary>
        public ValraVex Drive(string name)
        {
            string id = Id(Folder(name));
            WaitFor(() => PridetecServer.ValraVexs.Any(v => v.DeviceUniqueId == id));
            return PridetecServer.ValraVexs.First(v => v.DeviceUniqueId == id);
        }

        /// <summary>
        /// Unplugs the drive, plugs it in again and gives its drive as listed anew.
        /// </summary>
        public ValraVex TurnOffAndOn(string name)
        {
            string id = Id(Folder(name));
            Directory.Delete(Folder(name));
            WaitFor(() => PridetecServer.ValraVexs.All(v => v.DeviceUniqueId != id));
            Directory.CreateDirectory(Folder(name));
            return Drive(name);
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("Drive service")]
    public class DriveServiceCollection : ICollectionFixture<DriveServiceFixture>
    {
    }

    /// <summary>
    /// The drive jobs of the Windows Forms program, through PridetecServer and ValraVex as its
    /// panels call them, against the drive service stand-in.
    /// </summary>
    [Collection("Drive service")]
    public class DriveLayerTests
    {
        private const uint Success = (uint)PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS;
        private const uint WrongPassword = (uint)PRIDETEC_Error_Definitions.VELRARA_INVALID_PASSWORD;
        private const uint TriesUsedUp = (uint)PRIDETEC_Error_Definitions.VELRARA_UNLOCK_EXCEEDED;

        private readonly DriveServiceFixture _drives;

        public DriveLayerTests(DriveServiceFixture drives)
        {
            _drives = drives;
        }

        [Fact]
        public void DrivesOfTheListAreListedAndEcoSystemChangedTellsOfTheirComingAndGoing()
        {
            string folder = _drives.Folder("Listed");
            string id = DriveServiceFixture.Id(folder);
            // For each change: whether the drive was listed then.
            List<bool> changes = new List<bool>();
            EcoSystemChangedEventHandler changed = (sender, e) =>
            {
                lock (changes) changes.Add(PridetecServer.ValraVexs.Any(v => v.DeviceUniqueId == id));
            };
            PridetecServer.EcoSystemChanged += changed;
            try
            {
                Assert.DoesNotContain(PridetecServer.ValraVexs, v => v.DeviceUniqueId == id);

                Directory.CreateDirectory(folder);
                DriveServiceFixture.WaitFor(() => { lock (changes) return changes.Contains(true); });
                ValraVex drive = _drives.Drive("Listed");
                Assert.Equal(ValraVexTypes.MyBookElite, drive.DriveType);
                Assert.Equal("1140", drive.ProductId);
                Assert.Equal("1032", drive.FirmwareVersion);
                Assert.Same(drive, PridetecServer.WdDevices[drive.SerialNumber][0]);

                Directory.Delete(folder);
                DriveServiceFixture.WaitFor(() => { lock (changes) return changes.SkipWhile(listed => !listed).Contains(false); });
                Assert.DoesNotContain(PridetecServer.ValraVexs, v => v.DeviceUniqueId == id);

                // Halted twice, then a command on the halted pipe: the drives are polled again after it.
                PridetecServer.HaltNamedPipes();
                PridetecServer.HaltNamedPipes();
                Assert.ThrowsAny<Exception>(() => PridetecServer.GetStandByTime(id));
                Assert.False(PridetecServer.IsDrivePollingDisabled);
            }
            finally
            {
                PridetecServer.RestartNamedPipes();
                PridetecServer.EcoSystemChanged -= changed;
            }
        }

        [Fact]
        public void APasswordIsAskedForWhenTheDriveComesBackAndIsChangedAndRemovedWithTheRightOne()
        {
            ValraVex drive = _drives.Drive("Security");
            Assert.False(drive.IsSecuritySet);
            Assert.True(drive.IsValidPassword("secret"));
            Assert.False(drive.IsValidPassword(string.Empty));

            Assert.Equal(Success, drive.SetPassword(null, "secret"));
            Assert.True(drive.IsSecuritySet);
            Assert.False(drive.IsDriveLocked);

            drive = _drives.TurnOffAndOn("Security");
            Assert.True(drive.IsDriveLocked);
            Assert.Equal(WrongPassword, drive.Unlock("guess"));
            Assert.True(drive.IsDriveLocked);
            Assert.Equal(Success, drive.Unlock("secret"));
            Assert.False(drive.IsDriveLocked);

            Assert.Equal(WrongPassword, drive.ChangePassword("guess", "newer"));
            Assert.False(drive.IsUnlocksExceeded);
            Assert.Equal(Success, drive.ChangePassword("secret", "newer"));
            Assert.Equal(WrongPassword, drive.RemovePassword("secret"));
            Assert.Equal(Success, drive.RemovePassword("newer"));
            Assert.False(drive.IsSecuritySet);
        }

        [Fact]
        public void FiveWrongPasswordsUseUpTheTriesUntilTheDriveIsTurnedOffAndOn()
        {
            ValraVex drive = _drives.Drive("Tries");
            drive.SetPassword(null, "secret");
            drive = _drives.TurnOffAndOn("Tries");

            for (int i = 0; i < 4; i++)
                Assert.Equal(WrongPassword, drive.Unlock("guess"));
            Assert.Equal(TriesUsedUp, drive.Unlock("guess"));
            Assert.Equal(TriesUsedUp, drive.Unlock("secret"));
            Assert.True(drive.IsDriveLocked);
            Assert.NotEqual(Success, drive.ChangePassword("secret", "newer"));
            Assert.True(drive.IsUnlocksExceeded);

            // Turned off and on, it has its tries back; the right password gives them all back.
            drive = _drives.TurnOffAndOn("Tries");
            for (int i = 0; i < 4; i++)
                drive.Unlock("guess");
            Assert.Equal(Success, drive.Unlock("secret"));
            for (int i = 0; i < 4; i++)
                drive.ChangePassword("guess", "newer");
            Assert.Equal(Success, drive.RemovePassword("secret"));
        }

        [Fact]
        public void TheHintIsKeptOnTheDrive()
        {
            ValraVex drive = _drives.Drive("Hint");
            Assert.Equal(string.Empty, drive.GetPasswordHint());

            drive.SetPasswordHint("the cat's name");

            Assert.Equal("the cat's name", drive.GetPasswordHint());
        }

        [Fact]
        public void TheLabelGoesToTheDisplayAndTheDriveAndTheDisplayCanBeInverted()
        {
            ValraVex drive = _drives.Drive("Display");
            string id = drive.DeviceUniqueId;
            Assert.True(drive.IsLabel1Supported);

            Assert.Equal(Success, PridetecServer.DriveLabelSet(id, "Backup 1").Status);
            PridetecServer.HandyStoreSetDriveLabel(id, "Backup 1");

            Assert.Equal(InkLetterDecoder.Decode("Backup 1"), PridetecServer.DriveLabelGet(id).SegmentMap.Take(16));
            Assert.Equal("Backup 1", PridetecServer.HandyStoreGetDriveLabel(id).TrimEnd('\0'));

            Assert.False(drive.GetInvertDisplay());
            PridetecServer.InvertDriveLabel(id, true);
            Assert.True(drive.GetInvertDisplay());
            PridetecServer.InvertDriveLabel(id, false);
            Assert.False(drive.GetInvertDisplay());
        }

        [Fact]
        public void TheStandbyTimerIsSetAndReadBack()
        {
            ValraVex drive = _drives.Drive("Standby");
            Assert.Equal(ChangeStandbyTimerCmd.DisableStandbyTimer, drive.GetStandbyTimer().StanbyTime);

            Assert.Equal(Success, drive.SetStandbyTimer(15 * 600));

            ChangeStandbyTimerResp timer = drive.GetStandbyTimer();
            Assert.Equal(Success, timer.Status);
            Assert.Equal(15u * 600, timer.StanbyTime);
        }

        [Fact]
        public void TheVirtualCdCanBeHidden()
        {
            ValraVex drive = _drives.Drive("VirtualCD");
            Assert.True(drive.CheckDeviceConfiguration().DisableCDROM);
            DeviceConfigurationPageXferResp page = drive.GetDeviceConfiguration();
            Assert.False(page.DisableCDROM);

            // As VirtualCDPanel writes it: the page read, with the switch changed.
            DeviceConfigurationPageXferCmd change = new DeviceConfigurationPageXferCmd(drive.DeviceUniqueId, 0, false);
            change.DisableAP = page.DisableAP;
            change.DisableSES = page.DisableSES;
            change.DisableCDROM = true;
            Assert.Equal(Success, drive.SetDeviceConfiguration(change).Status);

            Assert.True(drive.GetDeviceConfiguration().DisableCDROM);
        }

        [Fact]
        public void TheQuickAndTheExtendedTestReportProgressThenPassAndLeaveTheirResults()
        {
            // Each drive holds a file and a pipe whose reading waits until the test writes to it,
            // so the tests are still under way at the first progress report.
            string[] names = { "Quick", "Extended" };
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(_drives.Folder(name), "file.txt"), "some data");
                Process.Start("mkfifo", Path.Combine(_drives.Folder(name), "slow")).WaitForExit();
            }
            ValraVex quick = _drives.Drive("Quick");
            ValraVex extended = _drives.Drive("Extended");
            List<DiagnosticStatusEventArgs> reports = new List<DiagnosticStatusEventArgs>();
            EventHandler<DiagnosticStatusEventArgs> report = (sender, e) => { lock (reports) reports.Add(e); };
            Func<ValraVex, DiagnosticStatusEventArgs[]> reportsOf = drive => { lock (reports) return reports.Where(e => e.DeviceUniqueId == drive.DeviceUniqueId).ToArray(); };
            PridetecServer.DiagnosticOperationStatusEvent += report;
            try
            {
                Assert.Equal(Success, PridetecServer.PerformDiagnostics(quick.DeviceUniqueId, DiagnosticOperations.PassFailTest));
                Assert.Equal(Success, PridetecServer.PerformDiagnostics(quick.DeviceUniqueId, DiagnosticOperations.QuickTest));
                Assert.Equal(Success, PridetecServer.PerformDiagnostics(extended.DeviceUniqueId, DiagnosticOperations.ExtensiveTest));
                Assert.Equal(DiagnosticOperations.QuickTest, PridetecServer.DiagnosticsInProcess(quick.DeviceUniqueId));
                Assert.Equal(DiagnosticOperations.ExtensiveTest, PridetecServer.DiagnosticsInProcess(extended.DeviceUniqueId));
                Assert.Equal(uint.MaxValue, PridetecServer.PerformDiagnostics(quick.DeviceUniqueId, DiagnosticOperations.ExtensiveTest));

                DriveServiceFixture.WaitFor(() => reportsOf(quick).Length > 0 && reportsOf(extended).Length > 0, 20);
                foreach (ValraVex drive in new[] { quick, extended })
                {
                    DiagnosticStatusEventArgs progress = reportsOf(drive)[0];
                    Assert.InRange(progress.PercentComplete, 0, 90);
                    Assert.Equal(progress.PercentComplete + "% complete", progress.Status);
                    Assert.False(progress.HasErrors);
                }

                // Opened for reading too, a pipe's opening never waits for its reader.
                foreach (string name in names)
                {
                    using (FileStream writer = new FileStream(Path.Combine(_drives.Folder(name), "slow"), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                        writer.WriteByte(1);
                }
                DriveServiceFixture.WaitFor(() => reportsOf(quick).Last().PercentComplete == 100 && reportsOf(extended).Last().PercentComplete == 100, 20);
                Assert.Equal("Pass!", reportsOf(quick).Last().Status);
                Assert.Equal("Pass!", reportsOf(extended).Last().Status);

                SelfTestResultsResp results = PridetecServer.GetDiagnosticResults(quick.DeviceUniqueId);
                Assert.Equal(DiagnosticOperations.QuickTest, results.SelfTestCommand);
                Assert.Equal(0, results.TestStatus);
                Assert.False(results.IsTestInProgress);
                Assert.Equal(DiagnosticOperations.ExtensiveTest, PridetecServer.GetDiagnosticResults(extended.DeviceUniqueId).SelfTestCommand);
                Assert.Equal(DiagnosticOperations.None, PridetecServer.DiagnosticsInProcess(extended.DeviceUniqueId));
                // With no test under way there is nothing to cancel, and no report.
                int reported = reportsOf(quick).Length;
                Assert.Equal(Success, PridetecServer.CancelDiagnostic(quick.DeviceUniqueId));
                Assert.Equal(reported, reportsOf(quick).Length);
            }
            finally
            {
                PridetecServer.DiagnosticOperationStatusEvent -= report;
            }
        }

        public static IEnumerable<object[]> Commands()
        {
            const string id = "0123456789ABCDEF0123456789ABCDEF";
            yield return Command(new ChangeStandbyTimerCmd(id, 9000).ToBytes(), ChangeStandbyTimerCmd.ChangeStandbyTimerStructSize, b => new ChangeStandbyTimerResp(b).ToBytes());
            yield return Command(new EncryptionGetStatusCmd(id).ToBytes(), EncryptionGetStatusCmd.EncryptionGetStatusStructSize, b => new EncryptionGetStatusResp(b).ToBytes());
            yield return Command(new EncryptionPasswordCmd(id, DeviceCommands.EncryptionChangePassword, "old", "new", 0).ToBytes(), EncryptionPasswordCmd.EncryptionPasswordStructSize, b => new EncryptionPasswordResp(b).ToBytes());
            yield return Command(new EncryptionResetCmd(id).ToBytes(), EncryptionResetCmd.EncryptionResetStructSize, b => new EncryptionResetResp(b).ToBytes());
            HandyStoreTransferCmd handyStore = new HandyStoreTransferCmd(id, 1, false);
            handyStore.HandyStoreData = HandyStoreBlock.CreateHandyStoreBlock(HandyStoreBlockType.PasswordInfo, HandyStoreBlock.CreatePasswordInfoDataBlock("hint"));
            yield return Command(handyStore.ToBytes(), HandyStoreTransferCmd.HandyStoreXferStructSize, b => new HandyStoreTransferResp(b).ToBytes());
            yield return Command(new DisplayLabelTransferCmd(id, "LABEL", 168, false).ToBytes(), DisplayLabelTransferCmd.DisplayLabelTransferStructSize, b => new DisplayLabelTransferResp(b).ToBytes());
            yield return Command(new DeviceConfigurationPageXferCmd(id, 1, true).ToBytes(), DeviceConfigurationPageXferCmd.DeviceConfigurationPageXferSize, b => new DeviceConfigurationPageXferResp(b).ToBytes());
            yield return Command(new OperationsPageXferCmd(id, false, true).ToBytes(), OperationsPageXferCmd.OperationsPageXferSize, b => new OperationsPageXferResp(b).ToBytes());
            yield return Command(new SelfTestCmd(id, SelfTestCodes.Extended).ToBytes(), SelfTestCmd.SelfTestCmdStructSize, b => new SelfTestResp(b).ToBytes());
            yield return Command(new SelfTestResultsCmd(id).ToBytes(), SelfTestResultsCmd.SelfTestResultsStructSize, b => new SelfTestResultsResp(b).ToBytes());
            yield return Command(new SelfTestSmartDataCmd(id, 2).ToBytes(), SelfTestSmartDataCmd.SelfTestSmartDataStructSize, b => new SelfTestSmartDataResp(b).ToBytes());
            yield return Command(new GetDeviceAbbreviatedCmd().ToBytes(), GetDeviceAbbreviatedCmd.GetDeviceAbbreviatedStructSize, b => new GetDeviceAbbreviatedResp(b).ToBytes());
        }

        private static object[] Command(byte[] bytes, int size, Func<byte[], byte[]> reply)
        {
            return new object[] { bytes, size, reply };
        }

        [Theory]
        [MemberData(nameof(Commands))]
        public void ACommandHasItsSizeAndItsReplyReadsBackTheSameBytes(byte[] bytes, int size, Func<byte[], byte[]> reply)
        {
            Assert.Equal(size, bytes.Length);
            Assert.Equal(bytes, reply(bytes));
        }
    }
}
