using System;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Progress of a drive test: the status text, how far it is and whether it failed.
    /// </summary>
    public class DiagnosticStatusEventArgs : EventArgs
    {
        public DiagnosticStatusEventArgs(string deviceUniqueId, DiagnosticOperations operation, string status)
            : this(deviceUniqueId, operation, status, 0)
        {
        }

        public DiagnosticStatusEventArgs(string deviceUniqueId, DiagnosticOperations operation, string status, int percentComplete)
        {
            DeviceUniqueId = deviceUniqueId;
            Status = status;
            PercentComplete = percentComplete;
        }

        public string DeviceUniqueId { get; private set; }
        public string Status { get; private set; }
        public int PercentComplete { get; set; }
        public bool HasErrors { get; set; }
    }
}
