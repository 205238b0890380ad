namespace QuateLix.Panels
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the wait cursor from its creation until it is disposed, or until the message loop
    /// resets the cursor.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private Cursor _previous;

        public WaitCursor()
        {
            _previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }
}
