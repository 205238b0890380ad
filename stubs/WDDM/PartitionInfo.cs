// Stand-in for the outside device library WDDM (also written PRIDETEC): one volume of a drive or of this computer.
using System;

namespace WDDM
{
    /// <summary>
    /// A volume: Name is its display and sort key ("E:\"), Volume the folder it is reached by.
    /// Lists of partitions are kept in Name order.
    /// </summary>
    public class PartitionInfo : IComparable<PartitionInfo>
    {
        public string Name { get; set; }
        public string Volume { get; set; }
        public string Label { get; set; }

        /// <summary>
        /// The \\host\share of a network volume; empty for a local one.
        /// </summary>
        public string NetShareName { get; set; }

        public bool VaildNetCredentials { get; set; }

        public int CompareTo(PartitionInfo other)
        {
            return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
