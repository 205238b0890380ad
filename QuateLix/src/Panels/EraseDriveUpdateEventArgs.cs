namespace QuateLix.Panels
{
    using System;

    /// <summary>
    /// Progress of an erase: the message to show, the update interval (100 or more when the erase has
    /// ended) and whether it failed.
    /// </summary>
    public class EraseDriveUpdateEventArgs : EventArgs
    {
        private string _message;
        private int _updateInterval;
        private bool _hasError;

        public EraseDriveUpdateEventArgs(string message, int updateInterval, bool isError)
        {
            _message = message;
            _updateInterval = updateInterval;
            _hasError = isError;
        }

        public string Message
        {
            get { return _message; }
        }

        public int UpdateInterval
        {
            get { return _updateInterval; }
        }

        public bool HasError
        {
            get { return _hasError; }
        }
    }
}
