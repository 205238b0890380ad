/*
 * Carries the details of a failed restore of one file to event handlers: its name, a byte count, a
 * timestamp and a message.
 */
using System;
using System.Windows.Forms;

namespace QuateLix.Retrieve
{
	public class RestoreErrorEventArgs : System.EventArgs
	{
		protected string _fileName;
		protected string _message;
		protected DateTime _timeStamp;
		protected ulong _bytes;
		/// <summary>
		/// All values are fixed here; the properties only read them back.
		/// </summary>
		public RestoreErrorEventArgs(string fileName, ulong bytes, DateTime date, string message)
		{
			_fileName = fileName;
			_bytes = bytes;
			_timeStamp = date;
			_message = message;
		}

		public string FileName
		{
			get { return _fileName; }
		}

		public string Message
		{
			get { return _message; }
		}

		public ulong Bytes
		{
			get { return _bytes; }
		}

		public DateTime Timestamp
		{
			get { return _timeStamp; }
		}
	}
}
