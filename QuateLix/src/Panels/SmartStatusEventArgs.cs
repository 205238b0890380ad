/*
 * Carries a status message and an error flag. Both are fixed at construction and can only be read
 * afterwards.
 */
namespace QuateLix.Panels
{
    using System;

    public class SmartStatusEventArgs : EventArgs
    {
        private string _statusMessage;
        private bool _hasError;

        public SmartStatusEventArgs(string statusMessage, bool hasError)
        {
            _statusMessage = statusMessage;
            _hasError = hasError;
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        public bool HasErrors
        {
            get { return _hasError; }
        }
    }
}
