using System;

namespace QuateLix.Controls
{
    /// <summary>
    /// The partition now chosen in a drive's card, by its root name (as "E:\").
    /// </summary>
    public class PartitionChangedEventArgs : EventArgs
    {
        public PartitionChangedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
