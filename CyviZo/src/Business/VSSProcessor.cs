using System;
using System.IO;
using System.Collections.Generic;
using System.ServiceProcess;
using Microsoft.Win32.SafeHandles;
using CyviZo.Logging;

namespace CyviZo.Business
{
    class VSSProcessor
    {
        private String sourceFilePath;
        private static List<String> shadowVolumes = new List<String>();

        public VSSProcessor(String filePath)
        {
            sourceFilePath = filePath;
        }

        public FileStream GetShadow()
        {
            ServiceControllerStatus VSSstatus = ShadowCopyUtil.QueryVssStatus();
            if (VSSstatus != ServiceControllerStatus.Running)
            {
                ShadowCopyUtil.StartService();
            }
            return InitShadowCopy();
        }

        public void ReleaseShadow(string filePath)
        {
            shadowVolumes.Remove(Path.GetPathRoot(filePath).ToLower());
            if (shadowVolumes.Count == 0)
            {
                ShadowCopyUtil.ReleaseShadow();
            }
        }

        #region Information Gathering
        private FileStream InitShadowCopy()
        {
            if (shadowVolumes.Count == 0)
            {
                // when dealing with backup, we need to call more methods
                Logger.LogInfo("Init Shadow Copy: Prepare Shadow...");
                ShadowCopyUtil.InitShadow();
                Logger.LogInfo("Done.");
            }
            if (!shadowVolumes.Contains(Path.GetPathRoot(sourceFilePath).ToLower()))
            {
                Logger.LogInfo("Init Shadow Copy: Add volume to shadow...");
                ShadowCopyUtil.AddVolumeToShadow(Path.GetPathRoot(sourceFilePath));
                Logger.LogInfo("Done.");
            }
            if (shadowVolumes.Count == 0)
            {
                Logger.LogInfo("Init Shadow Copy: Prepare for file ops...");
                ShadowCopyUtil.PrepareForFileOps();
                Logger.LogInfo("Done.");
            }
            // add into volume list
            shadowVolumes.Add(Path.GetPathRoot(sourceFilePath).ToLower());

            IntPtr handle = ShadowCopyUtil.FileOpenForShadowRead(sourceFilePath);

            // in that case, the shadow copy could not be created
            // we would not be able to get handle of the locked file

            if (!ShadowCopyUtil.IsValidHandle(handle))
            {
                // we need to canct the operation
                ShadowCopyUtil.ReleaseShadow();
                Logger.LogInfo("Shadow released: Not valid handle. Error.");
                return null;
            }


            SafeFileHandle safeHandle = new SafeFileHandle(handle, true);
            return new FileStream(safeHandle, FileAccess.Read);
        }
        #endregion
    }
}
