using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace CyviZo.Business
{
    public class ShadowCopyUtil
    {
        private enum Win32Errs
        {
            ERROR_ACCESS_DENIED = 5,
            ERROR_INVALID_NAME = 123
        }

        private const int INVALID_HANDLE_VALUE = -1;

        [DllImport("Gartelix.Shadow.XP.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSPrepareShadow();
        [DllImport("Gartelix.Shadow.Vista.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSPrepareShadowPlus();

        [DllImport("Gartelix.Shadow.XP.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSReleaseShadow();
        [DllImport("Gartelix.Shadow.Vista.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSReleaseShadowPlus();

        [DllImport("Gartelix.Shadow.XP.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        static extern void VSSAddVolumeToShadow([MarshalAs(UnmanagedType.LPWStr)] string volume);
        [DllImport("Gartelix.Shadow.Vista.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        static extern void VSSAddVolumeToShadowPlus([MarshalAs(UnmanagedType.LPWStr)] string volume);

        [DllImport("Gartelix.Shadow.XP.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSPrepareForBackup();
        [DllImport("Gartelix.Shadow.Vista.dll", CharSet = CharSet.Auto, PreserveSig = false)]
        static extern void VSSPrepareForBackupPlus();

        [DllImport("Kernel32.dll", EntryPoint = "GetFileSizeEx", SetLastError = true)]
        static extern bool VSSFileGetShadowSizeInBytes(IntPtr hFile, out long lpFileSize);

        [DllImport("Gartelix.Shadow.XP.dll", CharSet = CharSet.Auto)]
        static extern IntPtr VSSFileOpenForShadowRead([MarshalAs(UnmanagedType.LPWStr)] String fullyQualifiedFilePath);
        [DllImport("Gartelix.Shadow.Vista.dll", CharSet = CharSet.Auto)]
        static extern IntPtr VSSFileOpenForShadowReadPlus([MarshalAs(UnmanagedType.LPWStr)] String fullyQualifiedFilePath);

        private static OperatingSystem ost = null;

        private ShadowCopyUtil()
        {
        }

        private static bool IsAboveXP
        {
            get
            {
                if (ost == null)
                {
                    ost = Environment.OSVersion;
                }
                return (ost.Version.Major >= 6 || ((ost.Version.Major == 5) && (ost.Version.Minor == 2)));
            }
        }

        public static ServiceControllerStatus QueryVssStatus()
        {
            ServiceController sc = new ServiceController("VSS");
            sc.Refresh();
            return sc.Status;
        }

        public static void StopService()
        {
            ServiceController sc = new ServiceController("VSS");
            sc.Refresh();
            if (sc.Status != ServiceControllerStatus.Stopped)
            {
                sc.Stop();
                sc.Refresh();
                sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }

            if (sc.Status != ServiceControllerStatus.Stopped)
                throw new ApplicationException("fail stop");
        }

        public static void StartService()
        {
            ServiceController sc = new ServiceController("VSS");
            sc.Refresh();
            if (sc.Status != ServiceControllerStatus.Running)
            {
                sc.Start();
                sc.Refresh();
                sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
            }
            if (sc.Status != ServiceControllerStatus.Running)
                throw new ApplicationException("fail start");
        }

        public static void RestartServices()
        {
            ServiceController sc = new ServiceController("VSS");
            if (sc.Status == ServiceControllerStatus.Running)
            {
                sc.Stop();
            }
            System.Threading.Thread.Sleep(500);
            sc.Start();
        }

        public static bool IsValidHandle(IntPtr handle)
        {
            return ((handle != IntPtr.Zero) && (handle.ToInt32() != INVALID_HANDLE_VALUE));
        }

        public static void InitShadow()
        {
            if (IsAboveXP)
            {
                VSSPrepareShadowPlus();
            }
            else
            {
                VSSPrepareShadow();
            }
        }

        public static void PrepareForFileOps()
        {
            if (IsAboveXP)
            {
                VSSPrepareForBackupPlus();
            }
            else
            {
                VSSPrepareForBackup();
            }
        }

        public static void ReleaseShadow()
        {
            if (IsAboveXP)
            {
                VSSReleaseShadowPlus();
            }
            else
            {
                VSSReleaseShadow();
            }
        }

        public static void AddVolumeToShadow(String volumeRoot)
        {
            if (IsAboveXP)
            {
                VSSAddVolumeToShadowPlus(volumeRoot);
            }
            else
            {
                VSSAddVolumeToShadow(volumeRoot);
            }
        }

        public static bool FileGetShadowSizeInBytes(IntPtr hFile, out long size)
        {
            return VSSFileGetShadowSizeInBytes(hFile, out size);
        }
            
        public static IntPtr FileOpenForShadowRead(String fullyQualifiedFilePath)
        {
            if (IsAboveXP)
            {
                return VSSFileOpenForShadowReadPlus(fullyQualifiedFilePath);
            }
            else
            {
                return VSSFileOpenForShadowRead(fullyQualifiedFilePath);
            }
        }

    }

}
