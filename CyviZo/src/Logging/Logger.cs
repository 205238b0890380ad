using System;
using System.IO;
using System.Diagnostics;
using CyviZo.Properties;

namespace CyviZo.Logging
{
    public class Logger
    {
        private static bool loggerInitialized = false;
        private static object locker = new object();
        private static FileStream fileStream = null;
        private static TextWriterTraceListener listener = null;

        // You can change the switch value to Error, Warning, Info, or Verbose
        // to control the level of tracing using the config file.
        static TraceSwitch switch1 = new TraceSwitch("ServiceTestTraceSwitch", "Controls ServiceTest tracing levels.");

        public static bool LoggerInitialized
        {
            get { return Logger.loggerInitialized; }
            set { Logger.loggerInitialized = value; }
        }

        public Logger()
        {
        }

        ~Logger()
        {
            fileStream.Close();
            fileStream.Dispose();
        }

        public static void InitializeLogger()
        {
            try
            {
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ServiceTest"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ServiceTest");
                }

                fileStream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ServiceTest\\" + Resources.LogFileNameService, FileMode.Append);

                if (fileStream.Length > 1048576)
                {
                    fileStream.Close();
                    File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ServiceTest\\" + Resources.LogFileNameService);
                    fileStream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ServiceTest\\" + Resources.LogFileNameService, FileMode.OpenOrCreate);
                }
                listener = new TextWriterTraceListener(fileStream);
                Trace.Listeners.Add(listener);
                Trace.AutoFlush = true;

                if (switch1.Level == TraceLevel.Off)
                {
                    switch1.Level = TraceLevel.Info;
                }
                loggerInitialized = true;
            }
            catch(UnauthorizedAccessException)
            {
                // Subsequent Access to File System will throw UnauthorizedAccessException,
                // so ignoring all access exceptions, they will come some time.
            }
            catch (Exception)
            {
            }
        }

        public static void LogError(string message)
        { 
            lock (locker)
            {
                if(!LoggerInitialized)
                {
                    return;
                }
                try
                {
                    Trace.WriteLineIf(switch1.TraceError, DateTime.Now.ToString() + " : " + message);
                }
                catch(UnauthorizedAccessException)
                {
                    // Subsequent Access to File System will throw UnauthorizedAccessException,
                    // so ignoring all access exceptions, they will come some time.
                }
            } 
        }

        public static void LogWarning(string message)
        {
            lock (locker)
            {
                if (!LoggerInitialized)
                {
                    return;
                }
                try
                {
                    Trace.WriteLineIf(switch1.TraceWarning, DateTime.Now.ToString() + " : " + message);
                }
                catch(UnauthorizedAccessException)
                {
                    // Subsequent Access to File System will throw UnauthorizedAccessException,
                    // so ignoring all access exceptions, they will come some time.
                }
            } 
        }

        public static void LogInfo(string message)
        {
            lock (locker)
            {
                if (!LoggerInitialized)
                {
                    return;
                }
                try
                {
                    Trace.WriteLineIf(switch1.TraceInfo, DateTime.Now.ToString() + " : " + message);
                }
                catch(UnauthorizedAccessException)
                {
                    // Subsequent Access to File System will throw UnauthorizedAccessException,
                    // so ignoring all access exceptions, they will come some time.
                }
            } 
        }
    }
}
