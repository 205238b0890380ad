// Stand-in for the outside engine Tanagra: the file store of a plan, its copies in <dest>\<GartelixFolder>\<plan>\.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tanagra.BMU.Configuration;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Providers;

namespace Tanagra.DataClad
{
    public interface IFileStore2
    {
        ResultCode Restore(string filePath, FileInstance instance, string restoreLocation, ArrayList users);
        FileInstance[] EnumInstances(string path);
        string[] EnumFiles(string path);
        string[] EnumDirectories(string path);
    }

    /// <summary>
    /// A source folder C:\a\b is the store folder C\a\b of the plan (on a system without drive letters
    /// /a/b is a/b), and each version of a file in it is the copy &lt;name&gt;;&lt;instance id&gt; with the
    /// source's times. Paths given and returned are source paths; folders and files are listed by name.
    /// </summary>
    public class FSFileStore2 : IFileStore2
    {
        private const char Mark = ';';
        private readonly string folder;

        public FSFileStore2(string destination, string planName, string instanceId)
        {
            folder = Path.Combine(destination, RuleConfigInfo.GartelixFolder ?? string.Empty, planName);
        }

        /// <summary>
        /// The plan's folder &lt;dest&gt;\&lt;GartelixFolder&gt;\&lt;plan&gt;.
        /// </summary>
        internal string Folder
        {
            get { return folder; }
        }

        /// <summary>
        /// Copies the instance of filePath into restoreLocation under the file name of instance.Name,
        /// over a file of that name, with the instance's times; NothingToDo when the store has no such instance.
        /// </summary>
        public ResultCode Restore(string filePath, FileInstance instance, string restoreLocation, ArrayList users)
        {
            string stored = StoredFile(filePath, instance.InstanceID);
            if (!File.Exists(stored))
            {
                return ResultCode.NothingToDo;
            }
            Directory.CreateDirectory(restoreLocation);
            string target = Path.Combine(restoreLocation, Path.GetFileName(instance.Name));
            File.Copy(stored, target, true);
            File.SetCreationTimeUtc(target, File.GetCreationTimeUtc(stored));
            File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(stored));
            return ResultCode.Success;
        }

        /// <summary>
        /// The versions of the file, newest first.
        /// </summary>
        public FileInstance[] EnumInstances(string path)
        {
            List<FileInstance> instances = new List<FileInstance>();
            string name;
            long id;
            foreach (string stored in Stored(StoreFolder(Path.GetDirectoryName(path)), Path.GetFileName(path) + Mark + "*"))
            {
                if (Split(stored, out name, out id) && name == Path.GetFileName(path))
                {
                    FileInstance instance = new FileInstance(path);
                    instance.InstanceID = id;
                    instance.CreationTimeUtc = File.GetCreationTimeUtc(stored);
                    instance.LastWriteTimeUtc = File.GetLastWriteTimeUtc(stored);
                    instances.Add(instance);
                }
            }
            instances.Sort((a, b) => b.InstanceID.CompareTo(a.InstanceID));
            return instances.ToArray();
        }

        public string[] EnumFiles(string path)
        {
            SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
            string name;
            long id;
            foreach (string stored in Stored(StoreFolder(path), "*"))
            {
                if (Split(stored, out name, out id))
                {
                    names.Add(name);
                }
            }
            return new List<string>(names).ToArray();
        }

        public string[] EnumDirectories(string path)
        {
            string dir = StoreFolder(path);
            return Directory.Exists(dir) ? Array.ConvertAll(Directory.GetDirectories(dir), Path.GetFileName) : new string[0];
        }

        /// <summary>
        /// The source paths of the stored files with that extension (without its dot).
        /// </summary>
        internal string[] EnumFilesWithExtension(string extension)
        {
            SortedSet<string> paths = new SortedSet<string>(StringComparer.Ordinal);
            string name;
            long id;
            if (Directory.Exists(folder))
            {
                foreach (string stored in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (Split(stored, out name, out id) && string.Compare(Path.GetExtension(name), "." + extension, true) == 0)
                    {
                        paths.Add(Path.Combine(SourceFolder(Path.GetDirectoryName(stored)), name));
                    }
                }
            }
            return new List<string>(paths).ToArray();
        }

        /// <summary>
        /// Makes the source's content the newest instance unless that one already has its size and time
        /// (to 2 seconds, as FAT keeps them), then drops the instances beyond the newest keep ones.
        /// True when a copy was made.
        /// </summary>
        internal bool Store(FileInfo source, int keep)
        {
            FileInstance[] instances = EnumInstances(source.FullName);
            bool copy = instances.Length == 0
                || Math.Abs((instances[0].LastWriteTimeUtc - source.LastWriteTimeUtc).TotalSeconds) >= 2
                || new FileInfo(StoredFile(source.FullName, instances[0].InstanceID)).Length != source.Length;
            if (copy)
            {
                string stored = StoredFile(source.FullName, instances.Length == 0 ? 1 : instances[0].InstanceID + 1);
                Directory.CreateDirectory(Path.GetDirectoryName(stored));
                try
                {
                    File.Copy(source.FullName, stored);
                }
                catch
                {
                    File.Delete(stored);
                    throw;
                }
                File.SetCreationTimeUtc(stored, source.CreationTimeUtc);
                File.SetLastWriteTimeUtc(stored, source.LastWriteTimeUtc);
            }
            for (int index = copy ? keep - 1 : keep; index < instances.Length; index++)
            {
                File.Delete(StoredFile(source.FullName, instances[index].InstanceID));
            }
            return copy;
        }

        private string StoredFile(string path, long instanceId)
        {
            return Path.Combine(StoreFolder(Path.GetDirectoryName(path)), Path.GetFileName(path) + Mark + instanceId);
        }

        private string StoreFolder(string sourceFolder)
        {
            string root = Path.GetPathRoot(sourceFolder);
            return Path.Combine(folder, root.Replace(":", string.Empty).Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                sourceFolder.Substring(root.Length));
        }

        private string SourceFolder(string storeFolder)
        {
            string rest = storeFolder.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar);
            if (Path.VolumeSeparatorChar == Path.DirectorySeparatorChar)
            {
                return Path.DirectorySeparatorChar + rest;
            }
            int drive = (rest + Path.DirectorySeparatorChar).IndexOf(Path.DirectorySeparatorChar);
            return rest.Substring(0, drive) + Path.VolumeSeparatorChar + Path.DirectorySeparatorChar
                + rest.Substring(drive).TrimStart(Path.DirectorySeparatorChar);
        }

        private static string[] Stored(string dir, string pattern)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern) : new string[0];
        }

        private static bool Split(string stored, out string name, out long id)
        {
            string file = Path.GetFileName(stored);
            int mark = file.LastIndexOf(Mark);
            name = mark < 0 ? null : file.Substring(0, mark);
            id = 0;
            return mark > 0 && long.TryParse(file.Substring(mark + 1), out id);
        }
    }
}
