using System;
using System.Globalization;
using System.Text;

namespace Melvitia.Common.Utilities
{
    /// <summary>
    /// Base16K text form of bytes: the byte count in hexadecimal, then 14 bits per character in the
    /// range U+5000 to U+8FFF, which keeps an id short in the characters a shell path allows.
    /// </summary>
    internal static class Convert
    {
        private const int FirstCharacter = 0x5000;

        public static string ToBase16KString(byte[] data)
        {
            var text = new StringBuilder(data.Length.ToString("X", CultureInfo.InvariantCulture));
            int bits = 0, bitCount = 0;
            foreach (var b in data)
            {
                bits = (bits << 8) | b;
                bitCount += 8;
                if (bitCount >= 14)
                {
                    bitCount -= 14;
                    text.Append((char)(FirstCharacter + ((bits >> bitCount) & 0x3FFF)));
                }
            }

            if (bitCount > 0)
            {
                text.Append((char)(FirstCharacter + ((bits << (14 - bitCount)) & 0x3FFF)));
            }

            return text.ToString();
        }

        public static byte[] FromBase16KString(string text)
        {
            var start = 0;
            while (start < text.Length && text[start] < FirstCharacter)
            {
                start++;
            }

            if (start == 0)
            {
                throw new FormatException("The Base16K text has no length.");
            }

            var data = new byte[int.Parse(text.Substring(0, start), NumberStyles.HexNumber, CultureInfo.InvariantCulture)];
            int bits = 0, bitCount = 0, count = 0;
            for (var i = start; i < text.Length && count < data.Length; i++)
            {
                var value = text[i] - FirstCharacter;
                if (value < 0 || value > 0x3FFF)
                {
                    throw new FormatException("The Base16K text has a character out of range.");
                }

                bits = (bits << 14) | value;
                bitCount += 14;
                while (bitCount >= 8 && count < data.Length)
                {
                    bitCount -= 8;
                    data[count++] = (byte)(bits >> bitCount);
                }

                bits &= (1 << bitCount) - 1;
            }

            if (count < data.Length)
            {
                throw new FormatException("The Base16K text is shorter than its length.");
            }

            return data;
        }
    }
}
