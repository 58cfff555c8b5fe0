using System;
using System.Text;

namespace Autodesk.Extensions.Conversion
{
    /// <summary>
    /// URL-safe base64 of UTF-8 text as RFC 6920 names it: '-' and '_' for '+' and '/', no padding.
    /// </summary>
    public static class SafeBase64
    {
        public static string SafeUrlEncode_RFC6920(this string value)
        {
            Check.IsNotNull(value, nameof(value));
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Decodes text written by <see cref="SafeUrlEncode_RFC6920"/>; plain base64, with or without
        /// padding, decodes too.
        /// </summary>
        public static string SafeUrlDecode_RFC6920(this string value)
        {
            Check.IsNotNull(value, nameof(value));
            string base64 = value.Trim().Replace('-', '+').Replace('_', '/').TrimEnd('=');
            switch (base64.Length % 4)
            {
                case 2:
                    base64 += "==";
                    break;
                case 3:
                    base64 += "=";
                    break;
                case 1:
                    throw new FormatException($"'{value}' is not valid base64.");
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
