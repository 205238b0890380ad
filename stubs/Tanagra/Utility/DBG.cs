// Stand-in for the outside engine Tanagra: DBG, the engine's log, written to <product data>\logs\<name>.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tanagra.Utility
{
    public static class DBG
    {
        private static readonly object sync = new object();
        private static string logFile;

        public static void AddListener(string logFileName)
        {
            string logDir = Path.Combine(Tanagra.BMU.Configuration.Branding.GetProductDataPath(), "logs");
            Directory.CreateDirectory(logDir);
            logFile = Path.Combine(logDir, logFileName);
        }

        public static bool PrintHeader
        {
            set
            {
                if (value)
                {
                    Write(TraceLevel.Info, "HEADER", "---- " + AppDomain.CurrentDomain.FriendlyName + " started " + DateTime.Now.ToString("G"));
                }
            }
        }

        /// <summary>
        /// Messages above this level are not written.
        /// </summary>
        public static TraceLevel Level { get; set; } = TraceLevel.Verbose;

        public static void ERROR(string message) { Write(TraceLevel.Error, "ERROR", message); }
        public static void WARNING(string message) { Write(TraceLevel.Warning, "WARNING", message); }
        public static void INFO(string message) { Write(TraceLevel.Info, "INFO", message); }
        public static void VERBOSE(string message) { Write(TraceLevel.Verbose, "VERBOSE", message); }

        private static void Write(TraceLevel messageLevel, string level, string message)
        {
            if (logFile == null || messageLevel > Level)
            {
                return;
            }
            lock (sync)
            {
                File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3}{4}",
                    DateTime.Now, Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), level, message, Environment.NewLine));
            }
        }
    }
}
