/*
 * Builds the list of folder paths on fixed drives that a backup leaves out: folders the rules
 * engine blacklists, plus paths whose subfolders cannot be listed because access is denied.
 * Callers share one instance from GetScanner. StartScan clears and refills the list under a lock
 * by walking each drive root's subfolders recursively, then drops entries that are existing
 * reparse points. The walk ends early when the application's exit event is signaled or when
 * StopScan clears the active flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WDUtilities;

namespace QuateLix.Backup
{
    class ExcludedFolderScanner
    {
        private static ExcludedFolderScanner _scanner;
        /// <summary>
        /// Guards the lazy creation of _scanner in GetScanner, so concurrent first calls still get
        /// one instance.
        /// </summary>
        private static object _classLock = typeof(ExcludedFolderScanner);

        /// <summary>
        /// Set while StartScan runs, and a second StartScan does nothing while it is set; StopScan
        /// clears it so the recursive walk breaks out.
        /// </summary>
        private bool _scanActive;
        private readonly object _scanLock = new object();

        public Boolean IsScanning
        {
            get { return _scanActive; }
        }

        private List<String> _excludedFolderPaths = new List<string>();

        /// <summary>
        /// Returns the live list, which is cleared and refilled during a scan, so a reader sees
        /// partial results while IsScanning is true.
        /// </summary>
        public List<String> ExcludedFolderPaths
        {
            get { return _excludedFolderPaths; }
        }

        private ExcludedFolderScanner()
        {

        }

        public static ExcludedFolderScanner GetScanner()
        {
            lock (_classLock)
            {
                if (_scanner == null)
                {
                    _scanner = new ExcludedFolderScanner();
                }
                return _scanner;
            }
        }

        public void StartScan()
        {
            lock (_scanLock)
            {
                if (!_scanActive)
                {
                    _scanActive = true;

                    ExcludedFolderPaths.Clear();

                    DriveInfo[] volumes = DriveInfo.GetDrives();
                    foreach (DriveInfo volume in volumes)
                    {
                        // A zero timeout polls without blocking; a result of 0 means the exit
                        // event is signaled.
                        if (WinApi.WaitForSingleObject(App.hExitEvent, 0) == 0)
                        {
                            break;
                        }

                        // Only fixed drives whose uppercased root letter sorts at C or later are
                        // scanned; for example, "D:\" passes and "A:\" does not.
                        if (DriveType.Fixed == volume.DriveType && volume.RootDirectory.FullName.ToUpper()[0] >= 'C')
                        {
                            ScanRoot(volume.RootDirectory.FullName);
                        }
                    }

                    // Matches are collected first because a list cannot be changed while foreach
                    // enumerates it; a path whose check throws stays in the list.
                    List<String> clearList = new List<string>();
                    foreach (string path in ExcludedFolderPaths)
                    {
                        try
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(path);
                            if (dirInfo.Exists && ((Int32)dirInfo.Attributes & (Int32)FileAttributes.ReparsePoint) == (Int32)FileAttributes.ReparsePoint)
                            {
                                clearList.Add(path);
                            }
                        }
                        catch { }
                    }

                    foreach (string path in clearList)
                    {
                        ExcludedFolderPaths.Remove(path);
                    }

                    _scanActive = false;
                }
            }
        }

        public void StopScan()
        {
            _scanActive = false;
        }

        private void ScanRoot(string path)
        {
            try
            {
                string[] dirs = Directory.GetDirectories(path);
                foreach (string dir in dirs)
                {
                    if (WinApi.WaitForSingleObject(App.hExitEvent, 0) == 0 || !_scanActive)
                    {
                        break;
                    }

                    ScanDirectory(dir);
                }
            }
            catch (UnauthorizedAccessException)
            {
                ExcludedFolderPaths.Add(path);
            }
        }

        private void ScanDirectory(string path)
        {
            try
            {
                string[] dirs = Directory.GetDirectories(path);
                foreach (string dir in dirs)
                {
                    if (WinApi.WaitForSingleObject(App.hExitEvent, 0) == 0)
                    {
                        break;
                    }

                    // A blacklisted folder is still recursed into, so folders beneath it can be
                    // recorded too.
                    if (RulesEngineProxy.Singleton.IsBlacklisted(dir, String.Empty, 0))
                    {
                        ExcludedFolderPaths.Add(dir);
                    }

                    if (!_scanActive)
                    {
                        break;
                    }

                    ScanDirectory(dir);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Records the value PathAsVolume derives from the denied path rather than the path
                // itself; any other exception leaves that branch unscanned.
                string volumePath = WDIO.VolumeInfo.PathAsVolume(path);
                ExcludedFolderPaths.Add(volumePath);
            }
            catch { }
        }
    }
}
