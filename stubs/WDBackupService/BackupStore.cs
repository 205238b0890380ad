// Stand-in for the WDBackupService COM library's BackupStore: reads the backed-up folders, files and versions of one
// source volume from its store on a destination (see StoreLayout.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace WDBackupService
{
    [ComVisible(true)]
    public interface IBackupFileInstance
    {
        string Name { get; }
        long bytes { get; }
        uint Attributes { get; }
        ulong Created { get; }
        ulong Modified { get; }
    }

    [ComVisible(true)]
    public interface IBackupFile
    {
        string Name { get; }
        bool IsDeleted { get; }
        ushort Count { get; }
        IBackupFileInstance this[ushort index] { get; }
    }

    [ComVisible(true)]
    public interface IBackupFiles
    {
        ushort Count { get; }
        IBackupFile this[ushort index] { get; }
    }

    [ComVisible(true)]
    public interface IBackupStore
    {
        string Volume { get; set; }
        string StorePath { get; set; }
        string DriveName { get; set; }
        IBackupFiles GetFiles(string sourceFolder);
        string[] GetDirectories(string sourceFolder);
        string GetFileOriginalLocation(string sourceFolder, BackupFile file);
        string GetFileStoreLocation(string sourceFolder, BackupFileInstance instance);
    }

    [ComVisible(true)]
    public interface IBackupStores
    {
        ushort Count { get; }
        IBackupStore this[ushort index] { get; }
    }

    /// <summary>One stored version of a file; Name is its file name in the store folder.</summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BackupFileInstance : IBackupFileInstance
    {
        internal BackupFileInstance(string name, long bytes, uint attributes, ulong created, ulong modified)
        {
            Name = name;
            this.bytes = bytes;
            Attributes = attributes;
            Created = created;
            Modified = modified;
        }

        public string Name { get; internal set; }
        public long bytes { get; private set; }
        public uint Attributes { get; private set; }
        public ulong Created { get; private set; }
        public ulong Modified { get; private set; }
    }

    /// <summary>A backed-up file with its versions, newest first.</summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BackupFile : IBackupFile
    {
        internal readonly List<BackupFileInstance> Instances = new List<BackupFileInstance>();

        internal BackupFile(string folder, string name, bool isDeleted)
        {
            Folder = folder;
            Name = name;
            IsDeleted = isDeleted;
        }

        internal string Folder { get; private set; }
        public string Name { get; private set; }
        public bool IsDeleted { get; internal set; }
        public ushort Count { get { return (ushort)Instances.Count; } }
        public IBackupFileInstance this[ushort index] { get { return Instances[index]; } }
    }

    internal class BackupFiles : IBackupFiles
    {
        private readonly List<BackupFile> _files;

        public BackupFiles(List<BackupFile> files)
        {
            _files = files;
        }

        public ushort Count { get { return (ushort)_files.Count; } }
        public IBackupFile this[ushort index] { get { return _files[index]; } }
    }

    internal class BackupStores : IBackupStores
    {
        public readonly List<IBackupStore> Stores = new List<IBackupStore>();

        public ushort Count { get { return (ushort)Stores.Count; } }
        public IBackupStore this[ushort index] { get { return Stores[index]; } }
    }

    [ComVisible(true)]
    [Guid("C0F8E3C8-664A-44A1-8820-C9CDBBBC40DE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BackupStore : IBackupStore
    {
        private StoreManifest _manifest;
        private string _storePath;

        public string Volume { get; set; }
        public string DriveName { get; set; }

        public string StorePath
        {
            get { return _storePath; }
            set
            {
                _storePath = value;
                _manifest = null;
            }
        }

        // The store's manifest, read once per store path.
        private StoreManifest Manifest
        {
            get
            {
                if (_manifest == null)
                {
                    _manifest = StoreManifest.Load(StorePath);
                    _manifest.Volume = Volume ?? _manifest.Volume ?? string.Empty;
                }
                return _manifest;
            }
        }

        public IBackupFiles GetFiles(string sourceFolder)
        {
            string folder = Manifest.Relative(sourceFolder);
            return new BackupFiles(Manifest.Files.Where(f => string.Equals(f.Folder, folder, StringComparison.OrdinalIgnoreCase))
                                                 .OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToList());
        }

        /// <summary>The names of the backed-up folders right below a source folder, each ending with a separator.</summary>
        public string[] GetDirectories(string sourceFolder)
        {
            string folder = Manifest.Relative(sourceFolder);
            return Manifest.Files.Where(f => f.Folder.Length > folder.Length && f.Folder.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                                 .Select(f => f.Folder.Substring(folder.Length, f.Folder.IndexOf(Path.DirectorySeparatorChar, folder.Length) - folder.Length + 1))
                                 .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public string GetFileOriginalLocation(string sourceFolder, BackupFile file)
        {
            return StoreManifest.Join(sourceFolder, file.Name);
        }

        public string GetFileStoreLocation(string sourceFolder, BackupFileInstance instance)
        {
            return StorePath + Manifest.Relative(sourceFolder) + instance.Name;
        }
    }
}
