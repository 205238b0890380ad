// Stand-in for the drive service that answers on the pipe COM.WDC.PRIDETECServicePipe: its start.
using System;

namespace PridetecService
{
    public static class Program
    {
        /// <summary>
        /// Serves the drives named in QUATELIX_DRIVES until the process is stopped.
        /// </summary>
        public static void Main()
        {
            DriveService service = new DriveService(Environment.GetEnvironmentVariable("QUATELIX_DRIVES"));
            Console.WriteLine("Drive service on pipe {0}, drives: {1}", DriveService.PipeName, Environment.GetEnvironmentVariable("QUATELIX_DRIVES"));
            service.Run();
        }
    }
}
