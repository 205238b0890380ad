using System;
using System.Diagnostics;
using System.IO;
using QuateLix.Panels;
using QuateLix.Pridetec;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The rules of the Windows Forms program's panels that run without a window: the welcome animation's calls
    /// (WelcomePanel1.OnFlashCall), and the erase of a drive whose tries are used up (UnlockDlg's Abort, then
    /// EraseDriveDlg running EraseDrive.exe) against the drive service stand-in.
    /// </summary>
    [Collection("Drive service")]
    public class StartAndPanelsTests
    {
        private readonly DriveServiceFixture _drives;

        public StartAndPanelsTests(DriveServiceFixture drives)
        {
            _drives = drives;
        }

        [Fact]
        public void TheWelcomeAnimationsCallsAreReadAndAnsweredInItsExternalInterfaceForm()
        {
            FlashFunction call = FlashFunction.Deserialize(
                "<invoke name=\"getLocalizedStringForFlash\" returntype=\"xml\"><arguments><string>setText</string>" +
                "<string>WELCOME_BUTTON_BACKUP</string><number>3</number><true/></arguments></invoke>");
            Assert.Equal("getLocalizedStringForFlash", call.Name);
            Assert.Equal(new[] { "setText", "WELCOME_BUTTON_BACKUP", "3", "true" }, call.Arguments);

            // The reply names the movie's function; a drive model it doesn't know goes as null.
            FlashFunction reply = new FlashFunction(call.Arguments[0]);
            reply.Arguments = new[] { "1", null, "a < b" };
            Assert.Equal("<invoke name=\"setText\" returntype=\"xml\"><arguments><string>1</string><null />" +
                "<string>a &lt; b</string></arguments></invoke>", reply.ToString());
            Assert.Equal(reply.Arguments, FlashFunction.Deserialize(reply.ToString()).Arguments);
        }

        [Fact]
        public void ADriveWhoseTriesAreUsedUpIsErasedByEraseDriveAndTakesAPasswordAgain()
        {
            ValraVex drive = _drives.Drive("Erase");
            drive.SetPassword(null, "secret");
            drive = _drives.TurnOffAndOn("Erase");
            File.WriteAllText(Path.Combine(_drives.Folder("Erase"), "letter.txt"), "dear drive");
            // As UnlockDlg unlocks: its Abort comes from the drive's tries being used up.
            for (int i = 0; i < 5; i++)
                drive.Unlock("guess");
            Assert.True(drive.IsUnlocksExceeded);

            // As EraseDriveDlg runs it: from the program's folder, with the drive's id and volume.
            string eraseDrive = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EraseDrive.exe");
            string arguments = "\"" + drive.DeviceUniqueIdTrimmed + "\" \"" + drive.ToShortString() + "\"";
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : eraseDrive, mono ? "\"" + eraseDrive + "\" " + arguments : arguments);
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                bool exited = process.WaitForExit(59000);
                if (!exited)
                    process.Kill();
                Assert.True(exited);
                Assert.Equal(0, process.ExitCode);
            }

            Assert.Empty(Directory.GetFileSystemEntries(_drives.Folder("Erase")));
            Assert.False(drive.IsDriveLocked);
            Assert.False(drive.IsSecuritySet);
            Assert.Equal((uint)PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS, drive.SetPassword(null, "newer"));
        }
    }
}
