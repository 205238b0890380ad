// Stand-in for the outside engine Tanagra: Win32Native, the Windows version as the engine names it.
using System;

namespace Tanagra.Interop
{
    public static class Win32Native
    {
        public enum OSType
        {
            Unknown,
            XP,
            Vista
        }

        public static OSType GetOSVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT)
            {
                return OSType.Unknown;
            }
            return os.Version.Major >= 6 ? OSType.Vista : OSType.XP;
        }
    }
}
