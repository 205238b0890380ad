using System;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// Turns a label into the segment map of the drive's ink display: a row of 14-segment
    /// characters (12 of them, 168 segments). Each character takes two bytes (little-endian), one
    /// bit a segment lit: 0 top, 1 upper right, 2 lower right, 3 bottom, 4 lower left, 5 upper left,
    /// 6 middle left, 7 middle right, 8 upper left diagonal, 9 upper middle, 10 upper right
    /// diagonal, 11 lower left diagonal, 12 lower middle, 13 lower right diagonal. Letters show in
    /// capitals; a character the display has no shape for stays blank.
    /// </summary>
    public static class InkLetterDecoder
    {
        private const ushort A = 1 << 0, B = 1 << 1, C = 1 << 2, D = 1 << 3, E = 1 << 4, F = 1 << 5,
            G1 = 1 << 6, G2 = 1 << 7, H = 1 << 8, I = 1 << 9, J = 1 << 10, K = 1 << 11, L = 1 << 12, M = 1 << 13;

        private const string Letters = " -0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        private static readonly ushort[] Segments =
        {
            0, G1 | G2,
            A | B | C | D | E | F | J | K, B | C | J, A | B | G1 | G2 | E | D, A | B | G2 | C | D, F | G1 | G2 | B | C,
            A | F | G1 | G2 | C | D, A | F | E | D | C | G1 | G2, A | B | C, A | B | C | D | E | F | G1 | G2,
            A | B | C | D | F | G1 | G2,
            A | B | C | E | F | G1 | G2, A | B | C | D | G2 | I | L, A | D | E | F, A | B | C | D | I | L,
            A | D | E | F | G1, A | E | F | G1, A | C | D | E | F | G2, B | C | E | F | G1 | G2, A | D | I | L,
            B | C | D | E, E | F | G1 | J | M, D | E | F, B | C | E | F | H | J, B | C | E | F | H | M,
            A | B | C | D | E | F, A | B | E | F | G1 | G2, A | B | C | D | E | F | M, A | B | E | F | G1 | G2 | M,
            A | C | D | F | G1 | G2, A | I | L, B | C | D | E | F, E | F | J | K, B | C | E | F | K | M,
            H | J | K | M, H | J | L, A | D | J | K
        };

        public static byte[] Decode(string label)
        {
            string text = label.ToUpperInvariant();
            byte[] map = new byte[text.Length * 2];
            for (int i = 0; i < text.Length; i++)
            {
                int index = Letters.IndexOf(text[i]);
                ushort segments = index < 0 ? (ushort)0 : Segments[index];
                BitConverter.GetBytes(segments).CopyTo(map, i * 2);
            }
            return map;
        }
    }
}
