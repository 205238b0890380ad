using System;
using System.IO;
using System.Text;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Reads the fields of the drive service's structures, little-endian: a bool is 1 byte, a
    /// text field of n characters 2n bytes of UTF-16 padded with NULs. The counterpart of
    /// ConverterWriter.
    /// </summary>
    public static class ConverterReader
    {
        /// <summary>
        /// The text ends at its first NUL.
        /// </summary>
        public static void Read(Stream ms, ref string value, int width)
        {
            string text = Encoding.Unicode.GetString(ReadBytes(ms, width * 2));
            int end = text.IndexOf('\0');
            value = end < 0 ? text : text.Substring(0, end);
        }

        public static void Read(Stream ms, ref bool value)
        {
            value = ReadBytes(ms, 1)[0] != 0;
        }

        public static void Read(Stream ms, ref ushort value)
        {
            value = BitConverter.ToUInt16(ReadBytes(ms, 2), 0);
        }

        public static void Read(Stream ms, ref int value)
        {
            value = BitConverter.ToInt32(ReadBytes(ms, 4), 0);
        }

        public static void Read(Stream ms, ref uint value)
        {
            value = BitConverter.ToUInt32(ReadBytes(ms, 4), 0);
        }

        public static void Read(Stream ms, ref ulong value)
        {
            value = BitConverter.ToUInt64(ReadBytes(ms, 8), 0);
        }

        /// <summary>
        /// Past the end of the stream the missing bytes read as 0.
        /// </summary>
        private static byte[] ReadBytes(Stream ms, int count)
        {
            byte[] data = new byte[count];
            ms.Read(data, 0, count);
            return data;
        }
    }
}
