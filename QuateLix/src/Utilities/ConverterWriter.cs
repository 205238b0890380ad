using System;
using System.IO;
using System.Text;

namespace QuateLix.Utilities
{
    /// <summary>
    /// Writes the fields of the drive service's structures in the layout ConverterReader reads.
    /// </summary>
    public static class ConverterWriter
    {
        /// <summary>
        /// Writes exactly width characters: a longer text is cut, a shorter one padded with NULs.
        /// </summary>
        public static void Write(Stream ms, string value, int width)
        {
            byte[] field = new byte[width * 2];
            if (value != null)
            {
                byte[] text = Encoding.Unicode.GetBytes(value);
                Array.Copy(text, field, Math.Min(text.Length, field.Length));
            }
            ms.Write(field, 0, field.Length);
        }

        public static void Write(Stream ms, bool value)
        {
            ms.WriteByte(value ? (byte)1 : (byte)0);
        }

        public static void Write(Stream ms, ushort value)
        {
            WriteBytes(ms, BitConverter.GetBytes(value));
        }

        public static void Write(Stream ms, int value)
        {
            WriteBytes(ms, BitConverter.GetBytes(value));
        }

        public static void Write(Stream ms, uint value)
        {
            WriteBytes(ms, BitConverter.GetBytes(value));
        }

        public static void Write(Stream ms, ulong value)
        {
            WriteBytes(ms, BitConverter.GetBytes(value));
        }

        private static void WriteBytes(Stream ms, byte[] data)
        {
            ms.Write(data, 0, data.Length);
        }
    }
}
