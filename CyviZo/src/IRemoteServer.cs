using System.IO;

namespace CyviZo
{
    public interface IRemoteServer
    {
        void ReleaseShadowFileHandle(string filePath);

        FileStream GetShadowFileHandle(string filePath);

        void StartValraVexInfo(int argsLen, string args, string valraVexInfoPath);
    }
}
