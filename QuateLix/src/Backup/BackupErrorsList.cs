using System;
using System.Collections.Generic;
using System.IO;
using QuateLix.Utilities;
using WDBackupService;

namespace QuateLix.Backup
{
    /// <summary>
    /// The backup errors of this computer on a destination: of one source volume, or of every
    /// volume when the source is empty (file/folder backup). The service writes them beside each
    /// store as "&lt;store&gt;.errors", one tab-separated line a file: folder number, name, bytes,
    /// modified (UTC file time), HRESULT.
    /// </summary>
    public class BackupErrorsList : List<BackupError>
    {
        public BackupErrorsList(string sourceVolume, string destinationVolume)
        {
            try
            {
                IRetrieve retrieve = new WDBackupService.Retrieve();
                IBackupStores stores = retrieve.MachinesStoresOnDestination(destinationVolume, Environment.MachineName);
                for (ushort i = 0; i < stores.Count; i++)
                {
                    IBackupStore store = stores[i];
                    if (!string.IsNullOrEmpty(sourceVolume) && 0 != string.Compare(sourceVolume, store.Volume, true))
                        continue;

                    string errors = store.StorePath.TrimEnd(Path.DirectorySeparatorChar) + ".errors";
                    if (!System.IO.File.Exists(errors))
                        continue;

                    foreach (string line in System.IO.File.ReadAllLines(errors))
                    {
                        string[] fields = line.Split('\t');
                        if (fields.Length < 5)
                            continue;

                        BackupError error = new BackupError();
                        error.DirectoryID = long.Parse(fields[0]);
                        error.SourceVolume = store.Volume;
                        error.FileName = fields[1];
                        error.Bytes = long.Parse(fields[2]);
                        error.Modified = DateTime.FromFileTimeUtc(long.Parse(fields[3])).ToLocalTime();
                        error.ErrorCode = int.Parse(fields[4]);
                        Add(error);
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationLog.Instance.LogEvent(ex.ToString());
            }
        }
    }
}
