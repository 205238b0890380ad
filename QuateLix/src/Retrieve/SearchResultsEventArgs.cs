/*
 * Carries one found count, set once at construction and read-only after that.
 */
namespace QuateLix.Retrieve
{
    using System;

    public class SearchResultsEventArgs : EventArgs
    {
        protected long _found;

        public SearchResultsEventArgs(long found)
        {
            _found = found;
        }

        public long Found
        {
            get { return _found; }
        }
    }
}
