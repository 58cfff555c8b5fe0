using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace nsoftware.core
{
    /// <summary>
    /// String and byte helpers for converted code. Substrings take Java's (begin, end) indexes;
    /// "8 bit" strings map each byte to the char of the same code; "platform" bytes use the default
    /// encoding.
    /// </summary>
    internal class Converter
    {
        public const string ENCODING_UTF8 = "UTF-8";
        public const string ENCODING_ISO2022JP = "ISO-2022-JP";

        /// <summary>The encoding's web name when the name is known, else the name trimmed.</summary>
        public static string NormalizeEncoding(string encoding)
        {
            if (string.IsNullOrWhiteSpace(encoding))
                return encoding;

            try
            {
                return Encoding.GetEncoding(encoding.Trim()).WebName;
            }
            catch (ArgumentException)
            {
                return encoding.Trim();
            }
        }

        public static Encoding GetDefaultEncoding() => Encoding.Default;

        public static bool IsNullOrEmpty(string s) => string.IsNullOrEmpty(s);

        public static bool GetEqualsIgnoreCase(string left, string right) => string.Equals(left, right, StringComparison.OrdinalIgnoreCase);

        public static string GetSubstring(string s, int begin) => s.Substring(begin);

        public static string GetSubstring(string s, int begin, int end) => s.Substring(begin, end - begin);

        public static string GetNormalizedString(string s) => s ?? string.Empty;

        public static byte[] GetNormalizedRef(byte[] data) => data ?? new byte[0];

        public static byte[] GetNormalizedCopy(byte[] data, int offset, int length)
        {
            var copy = new byte[length];
            if (data != null)
            {
                Buffer.BlockCopy(data, offset, copy, 0, length);
            }
            return copy;
        }

        public static byte[] GetPlatformBytes(string s) => s == null ? new byte[0] : GetDefaultEncoding().GetBytes(s);

        public static string GetPlatformString(byte[] data) => GetPlatformString(data, 0, data.Length);

        public static string GetPlatformString(byte[] data, int offset, int length) => GetDefaultEncoding().GetString(data, offset, length);

        public static byte[] Get8BitBytes(string s)
        {
            var bytes = new byte[s.Length];
            for (var i = 0; i < s.Length; i++)
            {
                bytes[i] = (byte)s[i];
            }
            return bytes;
        }

        public static string Get8BitString(byte[] data) => Get8BitString(data, 0, data.Length);

        public static string Get8BitString(byte[] data, int offset, int length)
        {
            var chars = new char[length];
            for (var i = 0; i < length; i++)
            {
                chars[i] = (char)data[offset + i];
            }
            return new string(chars);
        }

        public static byte[] GetBytes(int i) => GetPlatformBytes(i.ToString(CultureInfo.InvariantCulture));

        public static byte[] GetBytes(string s, string encoding) => Encoding.GetEncoding(encoding).GetBytes(s);

        public static string GetString(byte[] data, string encoding) => GetString(data, 0, data.Length, encoding);

        public static string GetString(byte[] data, int offset, int length, string encoding) => Encoding.GetEncoding(encoding).GetString(data, offset, length);

        /// <summary>Big-endian bytes of the low <paramref name="length"/> bytes of the value.</summary>
        public static byte[] IntToBytes(int value, int length) => LongToBytes(value, length);

        public static byte[] LongToBytes(long value, int length)
        {
            var bytes = new byte[length];
            for (var i = length - 1; i >= 0; i--)
            {
                bytes[i] = (byte)value;
                value >>= 8;
            }
            return bytes;
        }

        /// <summary>The low <paramref name="byteCount"/> bytes of the value as 2 hex digits each.</summary>
        public static string ToHexString(long value, int byteCount, bool upperCase)
        {
            var s = (value & (byteCount >= 8 ? -1L : (1L << (byteCount * 8)) - 1)).ToString(upperCase ? "X" : "x", CultureInfo.InvariantCulture);
            return s.PadLeft(byteCount * 2, '0');
        }

        public static long ToLongFromHex(string s) => long.Parse(s.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        public static int ToIntFromHex(string s) => unchecked((int)ToLongFromHex(s));

        /// <summary>Splits on <paramref name="delimiter"/>; with <paramref name="trim"/> the parts are trimmed and empty ones dropped.</summary>
        public static string[] Split(string s, string delimiter, bool trim)
        {
            var parts = s.Split(new[] { delimiter }, StringSplitOptions.None);
            if (!trim)
                return parts;

            var list = new List<string>();
            foreach (var part in parts)
            {
                var p = part.Trim();
                if (p.Length > 0)
                {
                    list.Add(p);
                }
            }
            return list.ToArray();
        }
    }
}
