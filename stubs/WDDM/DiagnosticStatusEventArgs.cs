// Stand-in for the outside device library WDDM (also written PRIDETEC): progress of a drive test.
using System;

namespace WDDM
{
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
