using System;
using System.IO;
using CyviZo;
using CyviZo.Utils;
using Microsoft.Win32.SafeHandles;
using CyviZo.Business;
using System.Runtime.Serialization.Formatters;
using System.Timers;
using System.Runtime.Remoting.Lifetime;


namespace CyviZo
{
    public class RemoteServerImpl : MarshalByRefObject, IRemoteServer
    {
        VSSProcessor vssProcessor;
        private Object lockObject = new Object();

        //Required for Remoting Net Framework 2.0
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public FileStream GetShadowFileHandle(string filePath)
        {
            FileStream stream = null;
            lock (lockObject)
            {
                vssProcessor = new VSSProcessor(filePath);
                stream = vssProcessor.GetShadow();
            }
            return stream;
        }

        public void ReleaseShadowFileHandle(string filePath)
        {
            vssProcessor.ReleaseShadow(filePath);
        }

        public void StartValraVexInfo(int argsLen, string args, string valraVexInfoPath)
        {
            StartValraVexInfoUtil.StartValraVexInfo(argsLen, args, valraVexInfoPath);
        }

    }
}
