// Stand-in for the outside engine Tanagra: FileInstance, one stored version of a backed-up file.
using System;

namespace Tanagra.DataClad.DataAccess
{
    /// <summary>
    /// Name is the file's source path; a restore writes the instance under Name's file name.
    /// InstanceID numbers the versions of one file, the newest highest.
    /// </summary>
    [Serializable]
    public class FileInstance
    {
        public FileInstance(string path)
        {
            Name = path;
        }

        public string Name { get; set; }
        public long InstanceID { get; set; }
        public string Checksum { get; set; }
        public DateTime CreationTimeUtc { get; set; }
        public DateTime LastWriteTimeUtc { get; set; }
    }
}
