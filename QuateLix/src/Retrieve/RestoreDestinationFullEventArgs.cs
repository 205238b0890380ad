/*
 * Event data with no fields; raising it is the whole signal.
 */
using System;

namespace QuateLix.Retrieve
{
    public class RestoreDestinationFullEventArgs : EventArgs
    {
        public RestoreDestinationFullEventArgs()
        {
        }
    }
}
