// Stand-in for the outside engine Tanagra: the manifest of files (a .db3 in the engine; an XML file of the same name here).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Tanagra.DataClad.DataAccess
{
    public class StoreFileInstance
    {
        public StoreFileInstance(string name, string checksum, FileAttributes attributes, DateTime createdUtc, DateTime accessedUtc,
            long length, long instanceId)
        {
            Name = name;
            Length = length;
        }

        public string Name { get; private set; }
        public long Length { get; private set; }
    }

    public interface IManifest
    {
        void CloseDbConnection();
        void AddFileInstance(string directory, StoreFileInstance instance);
        long CalculateFileCount(string directory);
        long CalculateTotalFileSize(string directory, bool includeDeleted);
        bool DirectoryExists(string directory);
        string[] EnumDirectoriesForDirectory(string directory);
        string[] EnumFilesForDirectory(string directory);
    }

    public class SqlManifestFactory
    {
        private static readonly SqlManifestFactory instance = new SqlManifestFactory();

        public static SqlManifestFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Opens the manifest file; a missing one is made when create is set, else FileNotFoundException.
        /// </summary>
        public IManifest GetManifest(string file, string kind, bool create)
        {
            if (!create && !File.Exists(file))
            {
                throw new FileNotFoundException("No manifest", file);
            }
            return new FileManifest(file);
        }

        /// <summary>
        /// Files as rows (Directory, Name, Length); a directory "" stands for all of them.
        /// </summary>
        private class FileManifest : IManifest
        {
            private readonly string file;
            private readonly DataTable files = new DataTable("File");

            public FileManifest(string file)
            {
                this.file = file;
                files.Columns.Add("Directory", typeof(string));
                files.Columns.Add("Name", typeof(string));
                files.Columns.Add("Length", typeof(long));
                if (File.Exists(file))
                {
                    files.ReadXml(file);
                }
            }

            public void CloseDbConnection()
            {
                lock (files)
                {
                    files.WriteXml(file, XmlWriteMode.WriteSchema);
                }
            }

            public void AddFileInstance(string directory, StoreFileInstance instance)
            {
                lock (files)
                {
                    files.Rows.Add(directory, instance.Name, instance.Length);
                }
            }

            public long CalculateFileCount(string directory)
            {
                return Under(directory).Count;
            }

            public long CalculateTotalFileSize(string directory, bool includeDeleted)
            {
                long total = 0;
                foreach (DataRow row in Under(directory))
                {
                    total += (long)row["Length"];
                }
                return total;
            }

            public bool DirectoryExists(string directory)
            {
                return Under(directory).Count > 0;
            }

            public string[] EnumDirectoriesForDirectory(string directory)
            {
                List<string> dirs = new List<string>();
                foreach (DataRow row in Under(directory))
                {
                    string rest = ((string)row["Directory"]).Substring(directory.Length).TrimStart(Path.DirectorySeparatorChar);
                    if (rest.Length > 0)
                    {
                        string child = Path.Combine(directory, rest.Split(Path.DirectorySeparatorChar)[0]);
                        if (!dirs.Contains(child))
                        {
                            dirs.Add(child);
                        }
                    }
                }
                return dirs.ToArray();
            }

            public string[] EnumFilesForDirectory(string directory)
            {
                List<string> names = new List<string>();
                foreach (DataRow row in Under(directory))
                {
                    if ((string)row["Directory"] == directory)
                    {
                        names.Add((string)row["Name"]);
                    }
                }
                return names.ToArray();
            }

            private List<DataRow> Under(string directory)
            {
                List<DataRow> rows = new List<DataRow>();
                lock (files)
                {
                    foreach (DataRow row in files.Rows)
                    {
                        string dir = (string)row["Directory"];
                        if (string.IsNullOrEmpty(directory) || dir == directory || dir.StartsWith(directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                        {
                            rows.Add(row);
                        }
                    }
                }
                return rows;
            }
        }
    }
}
