/*
 * Exception naming an unavailable device and holding the HRESULT for the last Win32 error.
 */
using System;
using System.Runtime.InteropServices;

namespace QuateLix.Utilities
{
    public class DeviceUnavailableException : Exception
    {
        public DeviceUnavailableException(string device)
        {
            Device = device;
            // Read when the exception is constructed, so it must be created right after the
            // failing call.
            this.hrError = Marshal.GetHRForLastWin32Error();


        }

        public string Device
        {
            get;
            private set;
        }


        public int hrError
        {
            get;
            private set;
        }
    }
}
