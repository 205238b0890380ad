using System;
using System.IO.Pipes;

namespace QuateLix.Utilities
{
    /// <summary>
    /// The client end of a named pipe of this machine (\\.\pipe\name), read and written as a
    /// stream of bytes.
    /// </summary>
    public class NamedPipe : IDisposable
    {
        private const int ConnectTimeout = 5000;

        private readonly string _pipeName;
        private NamedPipeClientStream _stream;

        public NamedPipe(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// Connects to the pipe, waiting up to 5 seconds for its server. 0 when connected, else
        /// the error's code.
        /// </summary>
        public int Open()
        {
            Close();
            NamedPipeClientStream stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut);
            try
            {
                stream.Connect(ConnectTimeout);
            }
            catch (Exception e)
            {
                stream.Dispose();
                return e.HResult != 0 ? e.HResult : -1;
            }
            _stream = stream;
            return 0;
        }

        /// <summary>
        /// Waits for bytes and reads as many as came, at most the buffer's length; 0 when the
        /// server closed the pipe.
        /// </summary>
        public void Read(byte[] buffer, ref uint actuallyRead)
        {
            actuallyRead = (uint)_stream.Read(buffer, 0, buffer.Length);
        }

        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
            _stream.Flush();
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
