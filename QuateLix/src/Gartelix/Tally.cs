using System.Threading;

namespace QuateLix.Gartelix
{
	// summarizes the number of files copied, and the sum of filesize of the copied files.
	public sealed class Tally {
		/// <summary>
		/// Updated with Interlocked from concurrent copy threads. The plain getters and setters are
		/// not atomic with those adds.
		/// </summary>
		private long _totalBytes;
		private long _totalFiles;

		public Tally()
		{
			_totalBytes = 0;
			_totalFiles = 0;
		}

		public long Bytes
		{
			get { return _totalBytes; }
			set { _totalBytes = value; }
		}

		public long Files
		{
			get { return _totalFiles; }
			set { _totalFiles = value; }
		}

		internal void AddBytes(long add)
		{
			Interlocked.Add(ref _totalBytes, add);
		}

		internal void AddFiles(long add)
		{
			Interlocked.Add(ref _totalFiles, add);
		}
	}
}
