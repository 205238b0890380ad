/*
 * Event data carrying one total file count, set once at construction.
 */
using System;

namespace QuateLix.Retrieve
{
	public class RestoreTotalEventArgs : EventArgs
	{
		protected long _totalFiles;

		public RestoreTotalEventArgs( long total ) 
		{
			_totalFiles = total;
		}

		public long TotalFiles
		{
			get { return _totalFiles; }
		}
	}
}
