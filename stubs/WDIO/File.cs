// Stand-in for the outside library WDIO (also written MIVIRIO): files of this machine.
namespace WDIO
{
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }
    }
}
