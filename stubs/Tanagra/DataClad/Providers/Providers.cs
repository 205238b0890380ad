// Stand-in for the outside engine Tanagra: the provider side (a plan's destination and its file store) and its codes and events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tanagra.DataClad.DataAccess;

namespace Tanagra.DataClad.Providers
{
    public enum ResultCode
    {
        Success,
        NothingToDo
    }

    public enum RuleTask
    {
        New,
        Add,
        Backup,
        Reactivate,
        Exclude
    }

    public interface IProvider
    {
        Hashtable GetConfig();
        ProviderInfo GetInfo();
    }

    public interface IBackupProvider : IProvider
    {
        bool IsRemovingDestination();
        bool IsCopyingManifest();
        bool ReadyToProcess(bool wait);
        ResultCode Restore(string filePath, FileInstance instance, string restoreLocation, ArrayList users);
        FileInstance[] EnumerateInstances(string path);
        FileInstance[] EnumerateInstances(string path, bool includeDeleted);
        FileInstance GetLatestInstance(string path);
        string[] EnumerateFiles(string folder);
        string[] EnumerateFolders(string folder);
        IEnumerable<string> EnumerateFileExtension(string extension);
    }

    [Serializable]
    public class ProviderInfo
    {
        private readonly string typeId;

        public ProviderInfo(string typeId)
        {
            this.typeId = typeId;
        }

        public string TypeId
        {
            get { return typeId; }
        }
    }

    /// <summary>
    /// The provider of type Tanagra.HardDisk: a plan's folder on a disk, read and restored through the
    /// plan's file store. It keeps no manifest, so it is never copying one nor removing a destination;
    /// the store marks no file deleted, so includeDeleted changes nothing.
    /// </summary>
    public class HardDiskProvider : MarshalByRefObject, IBackupProvider
    {
        private readonly FSFileStore2 store;
        private readonly string destination;
        private readonly string typeId;

        public HardDiskProvider() : this(null, null, null)
        {
        }

        internal HardDiskProvider(string destination, FSFileStore2 store, string typeId)
        {
            this.destination = destination;
            this.store = store;
            this.typeId = typeId;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Hashtable GetConfig()
        {
            Hashtable config = new Hashtable();
            config["dest"] = destination;
            return config;
        }

        public ProviderInfo GetInfo()
        {
            return new ProviderInfo(typeId);
        }

        public bool IsRemovingDestination()
        {
            return false;
        }

        public bool IsCopyingManifest()
        {
            return false;
        }

        /// <summary>
        /// Ready when the destination folder is there.
        /// </summary>
        public bool ReadyToProcess(bool wait)
        {
            return destination != null && Directory.Exists(destination);
        }

        public ResultCode Restore(string filePath, FileInstance instance, string restoreLocation, ArrayList users)
        {
            return store.Restore(filePath, instance, restoreLocation, users);
        }

        public FileInstance[] EnumerateInstances(string path)
        {
            return store.EnumInstances(path);
        }

        public FileInstance[] EnumerateInstances(string path, bool includeDeleted)
        {
            return store.EnumInstances(path);
        }

        public FileInstance GetLatestInstance(string path)
        {
            FileInstance[] instances = store.EnumInstances(path);
            return instances.Length == 0 ? null : instances[0];
        }

        public string[] EnumerateFiles(string folder)
        {
            return store.EnumFiles(folder);
        }

        public string[] EnumerateFolders(string folder)
        {
            return store.EnumDirectories(folder);
        }

        public IEnumerable<string> EnumerateFileExtension(string extension)
        {
            return store.EnumFilesWithExtension(extension);
        }
    }

    [Serializable]
    public class NotifyDestinationStatusEventArgs : EventArgs
    {
        public enum State
        {
            UP,
            DOWN
        }

        private readonly State status;

        public NotifyDestinationStatusEventArgs(State status)
        {
            this.status = status;
        }

        public State Status
        {
            get { return status; }
        }
    }

    public delegate void NotifyDestinationStatusEventHandler(object sender, NotifyDestinationStatusEventArgs args);

    [Serializable]
    public class NotifyUserEventArgs : EventArgs
    {
        public enum NotifyUserFlag
        {
            Info,
            Warning,
            Error,
            QueryNetwork,
            Backup_OutOfSpace
        }

        private readonly NotifyUserFlag flag;

        public NotifyUserEventArgs(NotifyUserFlag flag)
        {
            this.flag = flag;
        }

        public NotifyUserFlag Flag
        {
            get { return flag; }
        }
    }
}
