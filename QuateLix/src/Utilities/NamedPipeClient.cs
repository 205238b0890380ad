using System.Threading;

namespace QuateLix.Utilities
{
    internal class NamedPipeClient
    {
        enum ThreadStates
        {
            Connecting,
            Reading,
            NotRunning
        }

        Thread _thread;
        NamedPipe _namedPipe;
        ThreadStates _threadState = ThreadStates.NotRunning;

        public NamedPipeClient(string serverName)
        {
            _namedPipe = new NamedPipe(serverName);
            // Created once, so Start works only the first time; a Thread object cannot be
            // restarted after it finishes.
            _thread = new Thread(HandleThreadProcessing);
        }

        public void Start()
        {
            if (!_thread.IsAlive)
            {
                _threadState = ThreadStates.Connecting;
                _thread.Start();
            }
        }

        public void Stop()
        {
            // Polls every 25 ms for up to 500 ms in total (20 checks), then falls through to Abort
            // if the worker is still running. Nothing here sets the state to NotRunning, so a
            // connected worker normally reaches the abort.
            for (int i = 500; (i > 0) && (_thread.IsAlive); i -= 25)
            {
                Thread.Sleep(25);
            }

            if (_thread.IsAlive)
            {
                _thread.Abort();
            }
        }

        private void Write(byte[] data)
        {
        }

        private void HandleThreadProcessing()
        {
            while (_threadState != ThreadStates.NotRunning)
            {
                switch (_threadState)
                {
                    case ThreadStates.Connecting: ProcessConnectState(); break;
                    case ThreadStates.Reading: ProcessReadState(); break;
                }
            }
        }

        private void ProcessConnectState()
        {
            int retVal = _namedPipe.Open();

            if (retVal == 0)
            {
                _threadState = ThreadStates.Reading;
            }
            else
            {
                // Waits 100 ms between failed Open attempts so the retry loop does not spin the
                // CPU.
                Thread.Sleep(100);
            }
        }

        private void ProcessReadState()
        {
            uint actuallyRead = 0;
            // Each read uses a fresh 100-byte buffer, and the bytes read are not kept.
            byte[] buffer = new byte[100];

            _namedPipe.Read(buffer, ref actuallyRead);
        }
    }
}
