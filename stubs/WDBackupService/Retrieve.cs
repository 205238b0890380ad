// Stand-in for the WDBackupService COM library's Retrieve: lists the machines and stores on a destination and copies a stored file back.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace WDBackupService
{
    [ComVisible(true)]
    public interface IRetrieve
    {
        string[] MachinesOnDestination(string destination);
        IBackupStores MachinesStoresOnDestination(string destination, string machine);
        void Copy(string storeFile, string targetFile);
    }

    [ComVisible(true)]
    [Guid("279EC379-63FD-4F19-9069-882068B1B074")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Retrieve : IRetrieve
    {
        public string[] MachinesOnDestination(string destination)
        {
            string folder = StoreManifest.MachinesFolder(destination);
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).ToArray() : new string[0];
        }

        public IBackupStores MachinesStoresOnDestination(string destination, string machine)
        {
            BackupStores stores = new BackupStores();
            string folder = StoreManifest.Join(StoreManifest.MachinesFolder(destination), machine);
            foreach (string file in Directory.GetFiles(folder, "*.manifest"))
            {
                StoreManifest manifest = StoreManifest.Load(file.Substring(0, file.Length - ".manifest".Length) + Path.DirectorySeparatorChar);
                BackupStore store = new BackupStore();
                store.StorePath = manifest.StorePath;
                store.Volume = manifest.Volume;
                store.DriveName = manifest.DriveName;
                stores.Stores.Add(store);
            }
            return stores;
        }

        /// <summary>Copies over an existing file; a failure reaches the caller with its Win32 HRESULT.</summary>
        public void Copy(string storeFile, string targetFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
            File.Copy(storeFile, targetFile, true);
        }
    }
}
