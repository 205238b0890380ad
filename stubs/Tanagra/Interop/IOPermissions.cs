// Stand-in for the outside engine Tanagra: IOPermissions, read access to a path and making folders.
using System.IO;
using System.Security.AccessControl;

namespace Tanagra.Interop
{
    public static class IOPermissions
    {
        /// <summary>
        /// Read access is tried by listing a folder or opening a file; a missing path has none.
        /// </summary>
        public static bool HasPermission(string path, FileSystemRights rights)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.GetFileSystemEntries(path);
                    return true;
                }
                if (File.Exists(path))
                {
                    using (File.OpenRead(path))
                    {
                        return true;
                    }
                }
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            return false;
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}
