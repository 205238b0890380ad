/*
 * Carries details of one restore item as event data: a file name, a byte count, a timestamp and a
 * message, set by the constructor and exposed through read-only properties.
 */
namespace QuateLix.Retrieve
{
    using System;

    public class RestoreInfoEventArgs : EventArgs
    {
        protected ulong _bytes;
        protected string _fileName;
        protected string _message;
        protected DateTime _timeStamp;

        /// <summary>
        /// The date argument becomes Timestamp; none of the arguments is checked, so null strings
        /// are stored as given.
        /// </summary>
        public RestoreInfoEventArgs(string fileName, ulong bytes, DateTime date, string message)
        {
            this._fileName = fileName;
            this._bytes = bytes;
            this._timeStamp = date;
            this._message = message;
        }

        public string FileName
        {
            get
            {
                return this._fileName;
            }
        }

        public string Message
        {
            get
            {
                return this._message;
            }
        }

        public ulong Bytes
        {
            get
            {
                return this._bytes;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return this._timeStamp;
            }
        }
    }
}
