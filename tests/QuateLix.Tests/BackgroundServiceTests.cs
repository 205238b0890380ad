using System;
using System.IO;
using System.Runtime.Remoting;
using CyviZo;
using CyviZo.Logging;
using Xunit;

namespace QuateLix.Tests
{
    /// <summary>
    /// The service's log (LocalApplicationData\ServiceTest) in a folder of the class's own, through XDG_DATA_HOME.
    /// Mono reads that variable at every GetFolderPath call of the process, so the class runs while no other does.
    /// </summary>
    public class ServiceLogFolder : TestDataFolder
    {
        public ServiceLogFolder()
        {
            Set("XDG_DATA_HOME", Path.Combine(Root, "data"));
        }
    }

    [CollectionDefinition("Service log", DisableParallelization = true)]
    public class ServiceLogCollection
    {
    }

    [Collection("Service log")]
    public class BackgroundServiceTests : IClassFixture<ServiceLogFolder>
    {
        [Fact]
        public void StartValraVexInfoRunsTheProgramThroughTheServiceUrlAndWaitsForIt()
        {
            // The service publishes the object from the config that ships beside its exe.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuateLixBackgroundService.exe.config");
            RemotingConfiguration.Configure(config, false);
            var server = (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "ipc://QuateLixBackgroundService/RemoteServer");

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string output = Path.Combine(dir, "args.txt");
            string tool = Path.Combine(dir, "tool.sh");
            File.WriteAllText(tool, "#!/bin/sh\nsleep 1\necho \"$@\" > " + output + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();

            server.StartValraVexInfo(2, "-d E:", tool);

            Assert.Equal("3 -d E:", File.ReadAllText(output).Trim());
        }

        [Fact]
        public void LoggerWritesNothingBeforeInitAndStartsOverPastOneMegabyte()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ServiceTest", "QuateLixBackgroundService.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.WriteAllText(log, "old\n");

            Logger.LogInfo("before init");
            Assert.Equal("old\n", File.ReadAllText(log));

            File.WriteAllBytes(log, new byte[1048577]);
            Logger.InitializeLogger();
            Logger.LogError("after init");
            Logger.LoggerInitialized = false;

            Assert.True(new FileInfo(log).Length < 1000);
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("after init", reader.ReadToEnd());
        }
    }
}
