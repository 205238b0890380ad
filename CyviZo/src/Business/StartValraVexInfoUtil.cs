using System;
using System.Diagnostics;

namespace CyviZo.Business
{
    public class StartValraVexInfoUtil
    {
        public static void StartValraVexInfo(int argsLen, string args, string valraVexInfoPath)
        {
            try {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = valraVexInfoPath;
                argsLen++;
                startInfo.Arguments = argsLen + " " + args;
                startInfo.CreateNoWindow = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process p = Process.Start(startInfo);
                p.WaitForExit();
            } catch (Exception ) {
                //process dead - ignore
            }
        }
    }
}
