/*
 * Wraps a named-pipe WCF channel to a backup service so that callers get plain results instead of
 * exceptions. Connect builds one channel factory shared by every instance, then opens a channel
 * for this instance. Each call forwards to that channel while holding ServiceLock and converts
 * store paths with BackupRule.PathAsVolume. Failures in most calls are logged and a default value
 * is returned. Dispose, or assigning BackupManager, closes the current channel.
 */
namespace QuateLix
{
    using System;

    using System.Security.Permissions;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.IO;
    using VELVIVIO;
    using QuateLix.Utilities;


    
    /// <summary>
    /// Reentrant concurrency lets the service call back into this client while an outgoing call is
    /// still in progress.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode=ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults=true), SecurityPermission(SecurityAction.Demand)]
    public class FMESimpleProxy : IDisposable
    {
        protected static int UserID = -1;

        public FMESimpleProxy()
		{
        }


        protected IBackupManager _backupManager = null;

        /// <summary>
        /// Communications proxy to the file management engine host.
        /// </summary>
        protected IBackupManager BackupManager
        {
            get
            {
                return _backupManager;
            }
            // Assigning a new value shuts down the old channel first, so assigning null is how the
            // connection is dropped.
            set
            {			
                if (_backupManager != null)
                {
                    try
                    {
                        // Closing a faulted channel throws, so a faulted channel is aborted
                        // instead; if Close itself fails, the catch aborts the channel.
                        if ((_backupManager as IClientChannel).State != CommunicationState.Faulted) (_backupManager as IClientChannel).Close(); else (_backupManager as IClientChannel).Abort();
                    }
                    catch
                    {
                        (_backupManager as IClientChannel).Abort();
                    }
                }
                _backupManager = value;
            }
        }
        
        /// <summary>
        /// Disconnects from the remote service
        /// </summary>
        public void Dispose()
        {
            // The null check makes a second Dispose do nothing.
            if (BackupManager != null)
            {
                // Here we disconnect
                this.BackupManager = null;
            }

        }
        /// <summary>
        /// This lock is per instance, so calls made through one proxy run one at a time, but
        /// separate proxies can call the service at the same moment.
        /// </summary>
        protected object ServiceLock = new object();

        /// <summary>
        /// The factory is static, so it is built on the first Connect in the process and reused by
        /// every later instance.
        /// </summary>
        protected static ChannelFactory<IBackupManager> Factory { get; set; }

        /// <summary>
        /// Connects to the remote service if not already connected
        /// </summary>
        public virtual void Connect() 
        {
            // Before Connect runs, BackupManager is null; the calls below then fail with a
            // NullReferenceException, which most of them log and swallow.
            if (this.BackupManager == null)
            {
                if (FMESimpleProxy.Factory == null)
                {
                    var address = new EndpointAddress("net.pipe://localhost/EA8ECA38.0964.4191.BEC9.8DA20968F9F7");
                    Factory = new ChannelFactory<IBackupManager>(new NetNamedPipeBinding(), address);
                }
                // Locking on the shared factory keeps instances from creating channels at the same
                // time.
                lock (Factory)
                {
                    this.BackupManager = Factory.CreateChannel();
                }

            }

        }


        public string[] EnumerateMachines(string destination)
        {
            string[] machines = null;
            try
            {
                lock(this.ServiceLock) 
                machines = this.BackupManager.EnumerateMachines(destination);
            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            // Returns null if the call failed.
            return machines;
        }

        public Dictionary<string, KeyValuePair<string, string>> EnumerateStores(string destination, string machine)
        {

            Dictionary<string, KeyValuePair<string, string>> stores = null;

            try
            {
                lock (this.ServiceLock) stores = this.BackupManager.EnumerateStores(BackupRule.PathAsVolume(destination), machine);

            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            return stores;
        }

        public bool BeginEnumerateStore(string storeRoot, string sourceVolume)
        {
            // Starts as true, so a failed call also reports true; only an explicit false from the
            // service returns false.
            bool started = true;
            
            try
            {
                lock (this.ServiceLock) started = this.BackupManager.BeginEnumerateStore(BackupRule.PathAsVolume(storeRoot), sourceVolume);
            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            return started;
        }

        public zFile EnumerateFiles(ref IntPtr handle, string storeRoot, string path, string sourceVolume, ref string uuidToIp)
        {
            zFile file = null;
            // This overload takes no lock and catches nothing, so exceptions reach the caller.
            // handle and uuidToIp are passed by ref and hold whatever the service sets between
            // calls.
            file = BackupManager.EnumerateFilesEx(ref handle, string.IsNullOrEmpty(storeRoot) ? string.Empty : BackupRule.PathAsVolume(storeRoot), path, sourceVolume, ref uuidToIp);

            return file;
        }

        public List<zFile> EnumerateFiles(string storeRoot, string path, string sourceVolume)
        {
            // Returns an empty list if the call fails, but returns null if the service itself
            // returned null.
            List<zFile> files = new List<zFile>();
            try
            {
                lock (this.ServiceLock)
                    files = this.BackupManager.EnumerateFiles(string.IsNullOrEmpty(storeRoot) ? string.Empty : BackupRule.PathAsVolume(storeRoot), path, sourceVolume);
    
            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            return files;
        }

        /// <summary>
        /// Returns a simple list of paths under the given path
        /// </summary>
        public List<string> EnumeratePaths(string storeRoot, string path, string sourceVolume)
        {
            // Returns an empty list on failure, following the same pattern as EnumerateFiles.
            List<string> files = new List<string>();
            try
            {
                lock (this.ServiceLock)
                    files = this.BackupManager.EnumeratePaths(string.IsNullOrEmpty(storeRoot) ? string.Empty : BackupRule.PathAsVolume(storeRoot), path, sourceVolume);

            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            return files;
        }

        public void EndEnumerateStore(string storeRoot, string sourceVolume)
        {
            try
            {
                lock (this.ServiceLock)
                    this.BackupManager.EndEnumerateStore(BackupRule.PathAsVolume(storeRoot), sourceVolume);

            }
            catch (Exception e)
            {
                // A failure here is only logged, and the caller gets no signal.
                ApplicationLog.Instance.LogEvent(e.ToString());
            }
        }

        /// <summary>
        /// Returns the count reported by Copy, or 0 if the call threw.
        /// </summary>
        public int RetrieveFile(string source, string destination, int Attributes, DateTime Created, DateTime Modified)
        {
            int successCount = 0;

            try
            {
                // Trailing separators are removed from both converted paths; for example, C:\data\
                // is sent as C:\data.
                lock (this.ServiceLock)
                    successCount = this.BackupManager.Copy(BackupRule.PathAsVolume(source).TrimEnd(Path.DirectorySeparatorChar),
                        BackupRule.PathAsVolume(destination).TrimEnd(Path.DirectorySeparatorChar), Attributes, Created, Modified);

            }
            catch (Exception e)
            {
                ApplicationLog.Instance.LogEvent(e.ToString());
            }

            return successCount;
        }
    }
}
