/*
 * Event data with no fields; raising it is the whole signal.
 */
using System;

namespace QuateLix.Pridetec
{
    public class EcoSystemChangedEventArgs : EventArgs
    {
        public EcoSystemChangedEventArgs()
        {
        }
    }
}
