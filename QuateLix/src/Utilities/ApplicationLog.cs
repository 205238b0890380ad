/*
 * Writes timestamped text entries and formatted exception reports to one log file, whose path is
 * fetched once when the lazily created singleton is built. Instance uses double-checked locking on
 * syncRoot, and LogEvent takes the same lock so concurrent appends don't interleave.
 */
#region Imported Namespaces

  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.IO;

#endregion

namespace QuateLix.Utilities
{
  public sealed class ApplicationLog
  {
    /// <summary>
    /// volatile, so a thread that skips the lock in Instance sees a fully built object; the second
    /// null check inside the lock stops two threads from both creating one.
    /// </summary>
    static volatile ApplicationLog _instance;
    static object syncRoot = new Object();
    string _filePath;

    ApplicationLog()
    {
		_filePath = FileTools.GetFrontParlorLogFile();
    }

    public static ApplicationLog Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (syncRoot)
          {
            if (_instance == null)
            {
              _instance = new ApplicationLog();
            }
          }
        }

        return _instance;
      }
    }

    public string LogFile
    {
      get { return _filePath; }
    }

    public void Truncate()
    {
      if (File.Exists(_filePath))
      {
        //This kills the file and keeps us from locking it
        FileStream fs = File.Create(_filePath);
        fs.Close();
      }
    }

    public void LogEvent(string eventToLog)
    {
        DateTime timeStamp = DateTime.Now;

        lock (syncRoot)
        {
            StreamWriter sw = File.AppendText(_filePath);

            // hh is the 12-hour clock with no AM/PM marker, and each entry is followed by a blank
            // line.
            String message = String.Format("{0}>> {1}", timeStamp.ToString("MM-dd-yyyy hh:mm:ss"), eventToLog);

            sw.WriteLine(message);
            sw.WriteLine(String.Empty);
            sw.Close();
        }
    }

    public void LogEvent(Exception excToLog)
    {
        StringBuilder sb = new StringBuilder();

        String border = new String('-', 80);

        sb.AppendLine(border);
        sb.AppendLine("Application exception:");
        sb.AppendLine(excToLog.Message);
        sb.AppendLine("Stack trace:");
        sb.AppendLine(excToLog.StackTrace);

        if (excToLog.InnerException != null)
        {
            sb.AppendLine("Inner exception:");
            // The recursive call writes the inner exception as its own complete entry first, so it
            // appears above the outer exception in the file.
            LogEvent(excToLog.InnerException);
        }

        sb.AppendLine(border);
        sb.AppendLine("");

        //Log to file
        LogEvent(sb.ToString());
    }
  }
}
