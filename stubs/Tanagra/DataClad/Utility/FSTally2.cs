// Stand-in for the outside engine Tanagra: the tally, which counts the files and bytes under a rule's folders on a thread.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Tanagra.Utility;

namespace Tanagra.DataClad.Utility
{
    public class FSTally2Info
    {
        public FSTally2Info(long files, long bytes)
        {
            TotalFiles = files;
            TotalBytes = bytes;
        }

        public long TotalFiles { get; set; }
        public long TotalBytes { get; set; }
    }

    public class FSTally2Node
    {
        public delegate void FileInfoDelegate(FileInfo fi);
    }

    public class FSTally2
    {
        private FSTally2Node.FileInfoDelegate fileTallied;
        internal FSTally2Info Totals = new FSTally2Info(0, 0);

        public FSTally2(bool init)
        {
        }

        /// <summary>
        /// The delegate is called with each file counted.
        /// </summary>
        public void OnFileTallied(FSTally2Node.FileInfoDelegate fileInfo)
        {
            fileTallied += fileInfo;
        }

        internal void Add(FileInfo fi)
        {
            Totals.TotalFiles++;
            Totals.TotalBytes += fi.Length;
            if (fileTallied != null)
            {
                fileTallied(fi);
            }
        }
    }

    /// <summary>
    /// Counts every file under the paths (their sub-folders too when asked) whose name matches a filter
    /// (none = all), matches no exception, is not blacklisted and lies in no excluded folder. Notify comes
    /// after each folder and once more at the end, then Completed; or Cancelled after Cancel.
    /// </summary>
    public class FSTally2Command
    {
        public delegate void Tally2ProgressEventHandler(object sender, Tally2ProgressEventArgs args);

        public class Tally2ProgressEventArgs : EventArgs
        {
            private readonly FSTally2Info tally;

            public Tally2ProgressEventArgs(FSTally2Info tally)
            {
                this.tally = tally;
            }

            public FSTally2Info Tally
            {
                get { return tally; }
            }
        }

        public event Tally2ProgressEventHandler Notify;
        public event EventHandler Completed;
        public event EventHandler Cancelled;

        private readonly FSTally2 tally;
        private readonly string[] paths;
        private readonly bool subFolders;
        private readonly Regex[] filters;
        private readonly Regex[] exceptions;
        private readonly string[] exclusionPaths;
        private readonly Blacklist blacklist;
        private readonly bool init;
        private volatile bool cancel;

        public FSTally2Command(object owner, FSTally2 tally, string[] paths, bool subFolders, string[] filters, string[] exceptions,
            string[] exclusionPaths, Blacklist blacklist, bool init)
        {
            this.tally = tally;
            this.paths = Array.ConvertAll(paths, ConfigManager.Local);
            this.subFolders = subFolders;
            this.filters = Patterns(filters);
            this.exceptions = Patterns(exceptions);
            this.exclusionPaths = Array.ConvertAll(exclusionPaths ?? new string[0], ConfigManager.Local);
            this.blacklist = blacklist;
            this.init = init;
        }

        public void Start()
        {
            if (init)
            {
                tally.Totals = new FSTally2Info(0, 0);
            }
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Cancel()
        {
            cancel = true;
        }

        internal void Run()
        {
            foreach (string path in paths)
            {
                Walk(new DirectoryInfo(path));
            }
            if (cancel)
            {
                Raise(Cancelled);
                return;
            }
            RaiseNotify();
            Raise(Completed);
        }

        private void Walk(DirectoryInfo dir)
        {
            if (cancel || IsExcluded(dir.FullName) || (blacklist != null && blacklist.Contains(dir.Name)))
            {
                return;
            }
            FileInfo[] files;
            DirectoryInfo[] dirs;
            try
            {
                files = dir.GetFiles();
                dirs = subFolders ? dir.GetDirectories() : new DirectoryInfo[0];
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }
            catch (IOException)
            {
                return;
            }
            foreach (FileInfo file in files)
            {
                if (cancel)
                {
                    return;
                }
                if ((filters.Length == 0 || Matches(filters, file.Name)) && !Matches(exceptions, file.Name)
                    && (blacklist == null || !blacklist.Contains(file.Name)))
                {
                    tally.Add(file);
                }
            }
            RaiseNotify();
            foreach (DirectoryInfo sub in dirs)
            {
                if ((sub.Attributes & FileAttributes.ReparsePoint) == 0)
                {
                    Walk(sub);
                }
            }
        }

        private bool IsExcluded(string path)
        {
            foreach (string excluded in exclusionPaths)
            {
                string root = excluded.TrimEnd(Path.DirectorySeparatorChar);
                if (string.Compare(path, root, true) == 0 || path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool Matches(Regex[] patterns, string name)
        {
            foreach (Regex pattern in patterns)
            {
                if (pattern.IsMatch(name))
                {
                    return true;
                }
            }
            return false;
        }

        internal static Regex[] Patterns(string[] list)
        {
            return list == null ? new Regex[0] : Array.ConvertAll(list, Blacklist.Wildcard);
        }

        private void RaiseNotify()
        {
            Tally2ProgressEventHandler handler = Notify;
            if (handler != null)
            {
                handler(this, new Tally2ProgressEventArgs(new FSTally2Info(tally.Totals.TotalFiles, tally.Totals.TotalBytes)));
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
