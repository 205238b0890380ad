// Stand-in for the VELVIVIO file-management engine's WCF contracts that FMESimpleProxy.cs uses (no host here; nothing calls the proxy).
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VELVIVIO
{
    [DataContract]
    public class zFile
    {
    }

    [ServiceContract]
    public interface IBackupManager
    {
        [OperationContract]
        string[] EnumerateMachines(string destination);

        [OperationContract]
        Dictionary<string, KeyValuePair<string, string>> EnumerateStores(string destinationVolume, string machine);

        [OperationContract]
        bool BeginEnumerateStore(string storeRoot, string sourceVolume);

        [OperationContract]
        zFile EnumerateFilesEx(ref IntPtr handle, string storeRoot, string path, string sourceVolume, ref string uuidToIp);

        [OperationContract]
        List<zFile> EnumerateFiles(string storeRoot, string path, string sourceVolume);

        [OperationContract]
        List<string> EnumeratePaths(string storeRoot, string path, string sourceVolume);

        [OperationContract]
        void EndEnumerateStore(string storeRoot, string sourceVolume);

        [OperationContract]
        int Copy(string source, string destination, int attributes, DateTime created, DateTime modified);
    }

    public static class BackupRule
    {
        /// <summary>The path in volume form, as WDIO gives it.</summary>
        public static string PathAsVolume(string path)
        {
            return WDIO.VolumeInfo.PathAsVolume(path);
        }
    }
}
