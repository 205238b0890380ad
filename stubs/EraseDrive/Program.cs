// Stand-in for EraseDrive.exe, the outside tool that erases a drive: EraseDrive.exe <device id> <volume>. It resets
// the drive through the drive service (here its stand-in), which gives the drive a new key: its data (the drive's
// folder) and its password are gone.
using System;
using QuateLix;
using QuateLix.Pridetec;

namespace EraseDrive
{
    public static class Program
    {
        /// <summary>
        /// Exits with 0 once the drive is erased, else with the drive service's status (or -1 when the service can't
        /// be reached), as EraseDriveDlg and EraseDriveSubPanel1 read it.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("EraseDrive.exe <device id> <volume>");
                return (int)PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND;
            }
            try
            {
                return (int)PridetecServer.ResetDeviceEncryptionKey(args[0]).Status;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return -1;
            }
        }
    }
}
