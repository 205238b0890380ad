using System;
using System.Threading;

namespace QuateLix.Utilities.NamedPipes
{
    /// <summary>
    /// A connection to a local pipe server that exchanges whole messages: each one goes as its
    /// length (4 bytes, little-endian) followed by its bytes. A write and the read that follows it
    /// on the same thread are one exchange; another thread's exchange waits until it is done.
    /// </summary>
    public class ClientPipeConnection : IDisposable
    {
        private readonly NamedPipe _pipe;
        private readonly object _exchange = new object();

        public ClientPipeConnection(string pipeName)
        {
            _pipe = new NamedPipe(pipeName);
        }

        /// <summary>
        /// Throws InterProcessIOException (IsServerAvailable false) when no server answers.
        /// </summary>
        public void Connect()
        {
            int error = _pipe.Open();
            if (error != 0)
            {
                InterProcessIOException e = new InterProcessIOException("The pipe server is not available.");
                e.IsServerAvailable = false;
                e.ErrorCode = (uint)error;
                throw e;
            }
        }

        public void WriteBytes(byte[] data)
        {
            Monitor.Enter(_exchange);
            try
            {
                byte[] message = new byte[4 + data.Length];
                BitConverter.GetBytes(data.Length).CopyTo(message, 0);
                data.CopyTo(message, 4);
                _pipe.Write(message);
            }
            catch (Exception e)
            {
                Monitor.Exit(_exchange);
                throw new InterProcessIOException(e.Message, e);
            }
        }

        /// <summary>
        /// Reads the next message; throws InterProcessIOException when it is longer than maxBytes
        /// or the pipe is closed.
        /// </summary>
        public byte[] ReadBytes(int maxBytes)
        {
            try
            {
                int length = BitConverter.ToInt32(ReadExactly(4), 0);
                if (length < 0)
                {
                    throw new InterProcessIOException("The message's length is not valid.");
                }
                // Read whole, so the next message starts where it should.
                byte[] message = ReadExactly(length);
                if (length > maxBytes)
                {
                    throw new InterProcessIOException(string.Format("A message of {0} bytes is more than the {1} expected.", length, maxBytes));
                }
                return message;
            }
            finally
            {
                if (Monitor.IsEntered(_exchange))
                {
                    Monitor.Exit(_exchange);
                }
            }
        }

        public void Close()
        {
            _pipe.Close();
        }

        public void Dispose()
        {
            _pipe.Dispose();
        }

        private byte[] ReadExactly(int count)
        {
            byte[] data = new byte[count];
            int done = 0;
            while (done < count)
            {
                byte[] part = new byte[count - done];
                uint read = 0;
                try
                {
                    _pipe.Read(part, ref read);
                }
                catch (Exception e)
                {
                    throw new InterProcessIOException(e.Message, e);
                }
                if (read == 0)
                {
                    throw new InterProcessIOException("The pipe was closed.");
                }
                Array.Copy(part, 0, data, done, (int)read);
                done += (int)read;
            }
            return data;
        }
    }
}
