using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Value conversions and string helpers used across the library.
    /// </summary>
    public static class Conversions
    {
        /// <summary>Trims the text; null when nothing is left.</summary>
        public static string Nullify(this string text)
        {
            if (text == null)
                return null;

            var trimmed = text.Trim();
            return trimmed.Length == 0 ? null : trimmed;
        }

        public static bool EqualsIgnoreCase(this string thisString, string text, bool trim = false)
        {
            if (trim)
            {
                thisString = thisString.Nullify();
                text = text.Nullify();
            }

            if (thisString == null)
                return text == null;

            return text != null && string.Equals(thisString, text, StringComparison.OrdinalIgnoreCase);
        }

        public static string Replace(this string text, string oldValue, string newValue, StringComparison comparison)
        {
            if (text == null || string.IsNullOrEmpty(oldValue))
                return text;

            var sb = new StringBuilder();
            var start = 0;
            int index;
            while ((index = text.IndexOf(oldValue, start, comparison)) >= 0)
            {
                sb.Append(text, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }
            sb.Append(text, start, text.Length - start);
            return sb.ToString();
        }

        public static List<T> SplitToList<T>(this string text, params char[] separators)
        {
            var list = new List<T>();
            if (text == null)
                return list;

            foreach (var part in text.Split(separators))
            {
                var value = part.Nullify();
                if (value != null && TryChangeType(value, out T item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public static Guid ComputeGuidHash(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        public static string ToHexa(this byte[] bytes) => ToHexa(bytes, int.MaxValue);

        /// <summary>Hex digits of at most <paramref name="count"/> bytes; "..." marks a cut.</summary>
        public static string ToHexa(this byte[] bytes, int count)
        {
            if (bytes == null)
                return null;

            var n = Math.Min(count, bytes.Length);
            var sb = new StringBuilder(n * 2 + 3);
            for (var i = 0; i < n; i++)
            {
                sb.Append(bytes[i].ToString("X2", CultureInfo.InvariantCulture));
            }
            if (n < bytes.Length)
            {
                sb.Append("...");
            }
            return sb.ToString();
        }

        /// <summary>Rows of 16 bytes: offset, hex bytes, then the printable characters.</summary>
        public static string ToHexaDump(this byte[] bytes)
        {
            if (bytes == null)
                return null;

            var sb = new StringBuilder();
            for (var offset = 0; offset < bytes.Length; offset += 16)
            {
                sb.Append(offset.ToString("X8", CultureInfo.InvariantCulture)).Append("  ");
                for (var i = 0; i < 16; i++)
                {
                    sb.Append(offset + i < bytes.Length ? bytes[offset + i].ToString("X2", CultureInfo.InvariantCulture) + " " : "   ");
                }
                sb.Append(' ');
                for (var i = 0; i < 16 && offset + i < bytes.Length; i++)
                {
                    var c = (char)bytes[offset + i];
                    sb.Append(c >= 32 && c < 127 ? c : '.');
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public static T ToStructure<T>(this byte[] data, int offset = 0, bool throwOnError = true) where T : struct
        {
            var size = Marshal.SizeOf<T>();
            if (data == null || offset < 0 || offset + size > data.Length)
            {
                if (throwOnError)
                    throw new ArgumentException(null, nameof(data));

                return default;
            }

            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject() + offset);
            }
            finally
            {
                handle.Free();
            }
        }

        public static System.Runtime.InteropServices.ComTypes.FILETIME ToFileTime(long fileTime)
        {
            return new System.Runtime.InteropServices.ComTypes.FILETIME { dwLowDateTime = unchecked((int)fileTime), dwHighDateTime = (int)(fileTime >> 32) };
        }

        /// <summary>The file time of a date, 0 for dates a file time cannot hold.</summary>
        public static long ToPositiveFileTime(this DateTime dateTime)
        {
            if (!dateTime.IsValidFileTime())
                return 0;

            return dateTime.ToFileTime();
        }

        private static readonly DateTime MinFileTime = DateTime.FromFileTimeUtc(0);

        public static bool IsValidFileTime(this DateTime dateTime) => dateTime != DateTime.MinValue && dateTime != DateTime.MaxValue && dateTime.ToUniversalTime() > MinFileTime;

        public static T ChangeType<T>(this object input, T defaultValue = default, IFormatProvider provider = null)
        {
            return TryChangeType(input, provider, out T value) ? value : defaultValue;
        }

        public static object ChangeType(this object input, Type conversionType, object defaultValue = null, IFormatProvider provider = null)
        {
            return TryChangeType(input, conversionType, provider, out var value) ? value : defaultValue;
        }

        public static bool TryChangeType<T>(this object input, out T value) => TryChangeType(input, null, out value);

        public static bool TryChangeType<T>(this object input, IFormatProvider provider, out T value)
        {
            if (TryChangeType(input, typeof(T), provider, out var result))
            {
                value = (T)result;
                return true;
            }

            value = default;
            return false;
        }

        public static bool TryChangeType(object input, Type conversionType, IFormatProvider provider, out object value)
        {
            if (conversionType == null)
                throw new ArgumentNullException(nameof(conversionType));

            provider = provider ?? CultureInfo.InvariantCulture;
            var underlying = Nullable.GetUnderlyingType(conversionType);
            if (input == null || input == DBNull.Value)
            {
                value = null;
                return !conversionType.IsValueType || underlying != null;
            }

            var type = underlying ?? conversionType;
            if (type.IsInstanceOfType(input))
            {
                value = input;
                return true;
            }

            try
            {
                if (type.IsEnum)
                {
                    if (input is string s)
                    {
                        s = s.Trim();
                        if (s.Length > 0 && (char.IsDigit(s[0]) || s[0] == '-' || s[0] == '+') && long.TryParse(s, NumberStyles.Integer, provider, out var l))
                        {
                            value = Enum.ToObject(type, l);
                            return true;
                        }

                        value = Enum.Parse(type, s.Replace('|', ','), true);
                        return true;
                    }

                    value = Enum.ToObject(type, Convert.ChangeType(input, Enum.GetUnderlyingType(type), provider));
                    return true;
                }

                if (type == typeof(Guid))
                {
                    if (input is byte[] bytes && bytes.Length == 16)
                    {
                        value = new Guid(bytes);
                        return true;
                    }

                    value = Guid.Parse(Convert.ToString(input, provider).Trim());
                    return true;
                }

                if (type == typeof(bool) && input is string b)
                {
                    b = b.Trim();
                    if (long.TryParse(b, NumberStyles.Integer, provider, out var n))
                    {
                        value = n != 0;
                        return true;
                    }

                    if (b.EqualsIgnoreCase("y") || b.EqualsIgnoreCase("yes"))
                    {
                        value = true;
                        return true;
                    }

                    if (b.EqualsIgnoreCase("n") || b.EqualsIgnoreCase("no"))
                    {
                        value = false;
                        return true;
                    }
                }

                if (type == typeof(string))
                {
                    value = input is IFormattable f ? f.ToString(null, provider) : input.ToString();
                    return true;
                }

                if (input is Enum && type.IsPrimitive)
                {
                    value = Convert.ChangeType(Convert.ChangeType(input, Enum.GetUnderlyingType(input.GetType()), provider), type, provider);
                    return true;
                }

                if (input is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    value = Convert.ChangeType(input, type, provider);
                    return true;
                }

                var converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertFrom(input.GetType()))
                {
                    value = converter.ConvertFrom(null, provider as CultureInfo, input);
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException || e is NotSupportedException)
            {
            }

            value = null;
            return false;
        }
    }
}
