namespace QuateLix.Panels
{
    using System;

    /// <summary>
    /// A status message of a panel for the status area of its host, and whether it reports an error.
    /// </summary>
    public class PanelStatusEventArgs : EventArgs
    {
        private string _message;
        private bool _isError;

        public PanelStatusEventArgs(string message, bool isError)
        {
            _message = message;
            _isError = isError;
        }

        public string Message
        {
            get { return _message; }
        }

        public bool IsError
        {
            get { return _isError; }
        }
    }
}
