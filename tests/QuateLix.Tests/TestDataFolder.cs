using System;
using System.Collections.Generic;
using System.IO;

namespace QuateLix.Tests
{
    /// <summary>
    /// A temporary folder of one test class's own for the data that the code keeps in the user's folders, and the
    /// environment variables (read by the code already) that lead it there. A class fixture: when the class ends,
    /// Dispose sets the variables back as they were for the process and removes the folder.
    /// </summary>
    public abstract class TestDataFolder : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "quatelix-data-" + Guid.NewGuid().ToString("N"));

        private readonly Dictionary<string, string> _saved = new Dictionary<string, string>();

        protected TestDataFolder()
        {
            Directory.CreateDirectory(Root);
        }

        /// <summary>
        /// Keeps the variable's value to set back, then sets it for the process.
        /// </summary>
        protected void Set(string variable, string value)
        {
            Keep(variable);
            Environment.SetEnvironmentVariable(variable, value);
        }

        /// <summary>
        /// Keeps the variable's value to set back (for a variable that the class's tests set themselves).
        /// </summary>
        protected void Keep(string variable)
        {
            if (!_saved.ContainsKey(variable))
                _saved.Add(variable, Environment.GetEnvironmentVariable(variable));
        }

        public virtual void Dispose()
        {
            foreach (KeyValuePair<string, string> saved in _saved)
                Environment.SetEnvironmentVariable(saved.Key, saved.Value);
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
