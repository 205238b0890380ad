// Stand-in for the outside engine Tanagra: a plan's list of the files its last backup pass failed on
// (a SQLite database in the engine; a text file of the same name, one path a line, here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Finisar.SQLite;
using Tanagra.Utility;

namespace Tanagra.DataClad.Utility
{
    [Serializable]
    public class AutoBackupErrorItem
    {
        private readonly string fileName;

        public AutoBackupErrorItem(string fileName)
        {
            this.fileName = fileName;
        }

        public string FileName
        {
            get { return fileName; }
        }
    }

    public class SQLiteFileError
    {
        private readonly string path;

        public SQLiteFileError(string path)
        {
            this.path = ConfigManager.Local(path);
        }

        /// <summary>
        /// The failed files; none before the first pass. While the engine writes the list it is locked:
        /// SQLiteException.
        /// </summary>
        public ArrayList GetAll()
        {
            ArrayList items = new ArrayList();
            if (!File.Exists(path))
            {
                return items;
            }
            try
            {
                using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        items.Add(new AutoBackupErrorItem(line));
                    }
                }
            }
            catch (IOException e)
            {
                throw new SQLiteException("database is locked: " + e.Message);
            }
            return items;
        }

        /// <summary>
        /// Replaces the list, locked while it is written.
        /// </summary>
        internal void Save(IEnumerable<string> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None)))
            {
                foreach (string file in files)
                {
                    writer.WriteLine(file);
                }
            }
        }
    }
}
