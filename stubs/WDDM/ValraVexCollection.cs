// Stand-in for the outside device library WDDM (also written PRIDETEC): the drives attached to this machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using WDIO;
using WDUtilities;

namespace WDDM
{
    /// <summary>
    /// The drives at hand. The folders that stand for drives are listed in the environment
    /// variable QUATELIX_DRIVES, separated by Path.PathSeparator (';' on Windows); a listed
    /// folder that exists is an attached drive. A folder may be followed by "=" and the drive's
    /// model: a product id (as 1112), or NAS for a network drive. Available, and the drives'
    /// partitions, change on the dispatcher's thread, one item at a time, so the
    /// CollectionChanged events carry what came (NewItems) and went (OldItems).
    /// </summary>
    public static class ValraVexCollection
    {
        private const string DrivesVariable = "QUATELIX_DRIVES";

        private static readonly object _sync = new object();
        private static readonly Dictionary<string, ValraVex> _known = new Dictionary<string, ValraVex>(
            Path.DirectorySeparatorChar == '\\' ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        private static readonly ObservableCollection<ValraVex> _available = new ObservableCollection<ValraVex>();

        public static ObservableCollection<ValraVex> Available
        {
            get { return _available; }
        }

        public static bool IsDriveErasing { get; set; }

        /// <summary>
        /// Fills Available. includeNetworkDrives has no effect: the network drives given in
        /// QUATELIX_DRIVES are listed with the others.
        /// </summary>
        public static void InitAvailable(Dispatcher dispatcher, bool includeNetworkDrives)
        {
            Refresh(dispatcher, null, includeNetworkDrives);
        }

        public static void Clear(Dispatcher dispatcher)
        {
            Invoke(dispatcher, () =>
            {
                while (_available.Count > 0)
                    _available.RemoveAt(_available.Count - 1);
            });
        }

        public static void Refresh(Dispatcher dispatcher, bool includeNetworkDrives)
        {
            Refresh(dispatcher, null, includeNetworkDrives);
        }

        /// <summary>
        /// Brings Available up to date with the drive folders, then hands each drive that came
        /// to onArrival.
        /// </summary>
        public static void Refresh(Dispatcher dispatcher, Action<ValraVex> onArrival, bool includeNetworkDrives)
        {
            Dictionary<string, string> folders = DriveFolders();
            List<ValraVex> arrived = new List<ValraVex>();

            Invoke(dispatcher, () =>
            {
                lock (_sync)
                {
                    List<ValraVex> present = new List<ValraVex>();

                    foreach (string folder in folders.Keys)
                    {
                        ValraVex drive;
                        if (!_known.TryGetValue(folder, out drive))
                        {
                            drive = new ValraVex(folder, folders[folder]);
                            _known.Add(folder, drive);
                        }

                        if (!Directory.Exists(folder))
                        {
                            if (!drive.IsGone)
                                drive.Depart();
                        }
                        else
                        {
                            if (drive.IsGone)
                                drive.Arrive();
                            if (!drive.IsEjected)
                                present.Add(drive);
                        }
                    }

                    for (int i = _available.Count - 1; i >= 0; i--)
                    {
                        if (!present.Contains(_available[i]))
                            _available.RemoveAt(i);
                    }

                    foreach (ValraVex drive in present)
                    {
                        if (!_available.Contains(drive))
                        {
                            _available.Add(drive);
                            arrived.Add(drive);
                        }
                    }
                }
            });

            if (onArrival != null)
            {
                foreach (ValraVex drive in arrived)
                    onArrival(drive);
            }
        }

        /// <summary>
        /// Shows or hides each drive's volume as its folder and lock state say, and brings
        /// ValraVex.SourcePartitions up to date with the fixed volumes of this computer.
        /// </summary>
        public static void RefreshPratitions(Dispatcher dispatcher)
        {
            List<PartitionInfo> volumes = ValraVex.FixedVolumes();

            Invoke(dispatcher, () =>
            {
                lock (_sync)
                {
                    foreach (ValraVex drive in _known.Values)
                        drive.RefreshPartitions();
                }

                SortableObservableCollection<PartitionInfo> sources = ValraVex.SourcePartitions;

                for (int i = sources.Count - 1; i >= 0; i--)
                {
                    PartitionInfo source = sources[i];
                    if (!volumes.Exists(volume => volume.CompareTo(source) == 0))
                        sources.RemoveAt(i);
                }

                foreach (PartitionInfo volume in volumes)
                {
                    int match = sources.BinarySearch(volume);
                    if (match < 0)
                        sources.Insert(~match, volume);
                }
            });
        }

        /// <summary>
        /// Whether path lies on a drive that is locked, whose volume is hidden.
        /// </summary>
        internal static bool IsLocked(string path)
        {
            string full = VolumeInfo.WithSeparator(Path.GetFullPath(path));
            lock (_sync)
            {
                foreach (ValraVex drive in _known.Values)
                {
                    if (drive.IsDriveLocked && full.StartsWith(drive.Folder, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The drive folders with their models (null where none is given).
        /// </summary>
        private static Dictionary<string, string> DriveFolders()
        {
            Dictionary<string, string> folders = new Dictionary<string, string>(_known.Comparer);
            string setting = Environment.GetEnvironmentVariable(DrivesVariable);

            if (!string.IsNullOrEmpty(setting))
            {
                foreach (string entry in setting.Split(Path.PathSeparator))
                {
                    int model = entry.LastIndexOf('=');
                    string folder = (model < 0 ? entry : entry.Substring(0, model)).Trim();
                    if (folder.Length > 0)
                        folders[VolumeInfo.WithSeparator(Path.GetFullPath(folder))] = model < 0 ? null : entry.Substring(model + 1).Trim();
                }
            }
            return folders;
        }

        /// <summary>
        /// Runs action on the dispatcher's thread and waits for it. (Mono's Dispatcher.Invoke
        /// from another thread never returns, so this waits for a BeginInvoke.)
        /// </summary>
        private static void Invoke(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }));

                while (!done.WaitOne(100))
                {
                    if (dispatcher.HasShutdownStarted)
                        return;
                }
            }

            if (error != null)
                throw new InvalidOperationException(error.Message, error);
        }
    }
}
