using System;
using System.IO;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Paths of the program's own files.
    /// </summary>
    public static class FileTools
    {
        /// <summary>
        /// The GUI log, %LOCALAPPDATA%\QuateLix\FrontParlor.log; the folder is created if needed.
        /// </summary>
        public static string GetFrontParlorLogFile()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuateLix");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "FrontParlor.log");
        }
    }
}
