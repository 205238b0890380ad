// Stand-in for the outside library WDIO (also written MIVIRIO): the Windows shell's numbers of its special folders (CSIDL).
namespace WDIO
{
    /// <summary>
    /// A special folder by its CSIDL number, as SHGetFolderPath takes it; the callers name no
    /// folder of their own, they cast a number.
    /// </summary>
    public enum CSIDL
    {
    }
}
