// Stand-in for the backup service's layout on a destination: <destination>\WDBackup\<machine>\<store>\ mirrors the
// backed-up folders of one source volume; <store>.manifest lists its files and versions, <store>.errors the last failures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WDBackupService
{
    internal class StoreManifest
    {
        public const string RootFolder = "WDBackup";
        // Versions kept of a file: the newest copy under its own name, older ones as "<name>;<n>".
        public const int MaxInstances = 5;

        public string StorePath, Volume, DriveName;
        public readonly List<BackupFile> Files = new List<BackupFile>();

        public static string Join(string folder, string name)
        {
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder + name : folder + Path.DirectorySeparatorChar + name;
        }

        public static string MachinesFolder(string destination)
        {
            return Join(destination, RootFolder);
        }

        /// <summary>The store of a source volume: its name is the volume with the characters a folder name can't hold replaced.</summary>
        public static string StorePathOf(string destination, string machine, string volume)
        {
            string name = new string(volume.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c).ToArray()).Trim('_');
            return Join(Join(MachinesFolder(destination), machine), name.Length == 0 ? "_" : name) + Path.DirectorySeparatorChar;
        }

        public static string ManifestPath(string storePath)
        {
            return storePath.TrimEnd(Path.DirectorySeparatorChar) + ".manifest";
        }

        public static string ErrorsPath(string storePath)
        {
            return storePath.TrimEnd(Path.DirectorySeparatorChar) + ".errors";
        }

        /// <summary>
        /// Lines of tab-separated fields: "V" volume, drive name; "F" folder (relative to the volume), name, deleted;
        /// "I" stored name, bytes, attributes, created, modified (file times), one per version of the file above, newest first.
        /// </summary>
        public static StoreManifest Load(string storePath)
        {
            StoreManifest manifest = new StoreManifest();
            manifest.StorePath = storePath;
            string file = ManifestPath(storePath);
            if (!File.Exists(file))
                return manifest;

            BackupFile current = null;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "V":
                        manifest.Volume = f[1];
                        manifest.DriveName = f[2];
                        break;
                    case "F":
                        current = new BackupFile(f[1], f[2], f[3] == "1");
                        manifest.Files.Add(current);
                        break;
                    case "I":
                        current.Instances.Add(new BackupFileInstance(f[1], long.Parse(f[2]), uint.Parse(f[3]), ulong.Parse(f[4]), ulong.Parse(f[5])));
                        break;
                }
            }
            return manifest;
        }

        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("V\t").Append(Volume).Append('\t').Append(DriveName).Append('\n');
            foreach (BackupFile file in Files)
            {
                sb.Append("F\t").Append(file.Folder).Append('\t').Append(file.Name).Append('\t').Append(file.IsDeleted ? "1" : "0").Append('\n');
                foreach (BackupFileInstance i in file.Instances)
                    sb.Append("I\t").Append(i.Name).Append('\t').Append(i.bytes).Append('\t').Append(i.Attributes).Append('\t').Append(i.Created).Append('\t').Append(i.Modified).Append('\n');
            }
            string path = ManifestPath(StorePath);
            File.WriteAllText(path + ".new", sb.ToString(), Encoding.UTF8);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(path + ".new", path);
        }

        /// <summary>A source folder relative to the volume, ending with a separator, or empty for the volume's root.</summary>
        public string Relative(string sourceFolder)
        {
            string relative = sourceFolder.StartsWith(Volume, StringComparison.OrdinalIgnoreCase) ? sourceFolder.Substring(Volume.Length) : sourceFolder;
            relative = relative.TrimStart(Path.DirectorySeparatorChar);
            return WDIO.VolumeInfo.WithSeparator(relative);
        }

        public BackupFile Find(string folder, string name)
        {
            return Files.FirstOrDefault(f => string.Equals(f.Folder, folder, StringComparison.OrdinalIgnoreCase) && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Copies a source file in as the newest version, keeping the older copies up to MaxInstances.
        /// The copy is made first, so that a failure leaves the store as it was.
        /// </summary>
        public void Store(string folder, FileInfo source)
        {
            string storeFolder = StorePath + folder;
            Directory.CreateDirectory(storeFolder);
            string target = Join(storeFolder, source.Name);
            source.CopyTo(target + ";new", true);

            BackupFile file = Find(folder, source.Name);
            if (file == null)
            {
                file = new BackupFile(folder, source.Name, false);
                Files.Add(file);
            }
            if (file.Instances.Count > 0 && !File.Exists(target))
            {
                file.Instances.RemoveAt(0);
            }
            else if (file.Instances.Count > 0)
            {
                int n = 1;
                while (file.Instances.Any(i => i.Name == source.Name + ";" + n))
                    n++;
                File.Move(target, target + ";" + n);
                file.Instances[0].Name = source.Name + ";" + n;
            }
            File.Move(target + ";new", target);
            file.IsDeleted = false;
            file.Instances.Insert(0, new BackupFileInstance(source.Name, source.Length, (uint)source.Attributes,
                (ulong)source.CreationTimeUtc.ToFileTimeUtc(), (ulong)source.LastWriteTimeUtc.ToFileTimeUtc()));

            while (file.Instances.Count > MaxInstances)
            {
                File.Delete(Join(storeFolder, file.Instances[MaxInstances].Name));
                file.Instances.RemoveAt(MaxInstances);
            }
        }

        /// <summary>True when the newest version of the file has the size and time that the source file has now.</summary>
        public bool IsBackedUp(string folder, FileInfo source)
        {
            BackupFile file = Find(folder, source.Name);
            return file != null && !file.IsDeleted && file.Instances.Count > 0 && file.Instances[0].bytes == source.Length
                && file.Instances[0].Modified == (ulong)source.LastWriteTimeUtc.ToFileTimeUtc();
        }
    }
}
