using System;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Byte counts as text in the largest unit that keeps the number at 1 or more (1 KB = 1024 bytes).
    /// </summary>
    public static class SizeConverter
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB", "TB", "PB" };

        /// <summary>
        /// For example 1536 with "#0.00" gives "1.50 KB"; a count under 1 KB is shown whole, as "512 bytes".
        /// </summary>
        public static string TotalString(long bytes, string format)
        {
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return string.Format("{0} {1}", (unit == 0) ? bytes.ToString() : value.ToString(format), Units[unit]);
        }

        /// <summary>
        /// The same for a size held as a double (the gauges keep their capacities so).
        /// </summary>
        public static string TotalString(double bytes, string format)
        {
            return TotalString((long)bytes, format);
        }

        public static string BytesToString(long bytes)
        {
            return TotalString(bytes, "#0.00");
        }
    }
}
