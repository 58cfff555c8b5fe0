/*
 * Converts between 64-bit file times, FILETIME structs and DateTimeOffset. It also turns
 * update-flag values into readable text for logs.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Vanara.PInvoke;

namespace CloudFileApi.Utilities
{
    /// <summary>
    /// Extension Methods used by the library.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Friendly alternative to calling the constructor and assinging individual values.
        /// </summary>
        public static FILETIME MakeFILETIME(ulong value)
        {
            // The value is split into two 32-bit halves. For example, 0x0000000500000007 gives a
            // high part of 5 and a low part of 7.
            return new FILETIME { dwHighDateTime = (int)(value >> 32), dwLowDateTime = (int)(value & 0xFFFFFFFF) };
        }

        /// <summary>
        /// Convert DateTimeOffset to FILETIME.
        /// </summary>
        public static FILETIME ToFileTimeStruct(this DateTimeOffset dateTimeOffset)
        {
            return MakeFILETIME((ulong)dateTimeOffset.ToFileTime());
        }

        /// <summary>
        /// Convert a FILETIME to DateTimeOffset.
        /// </summary>
        public static DateTimeOffset ToDateTimeOffset(this FILETIME fileTime)
        {
            // Casting the low half to uint avoids sign extension. A low part of -1 (all bits set)
            // adds 4294967295 rather than subtracting 1.
            var value = (((long)fileTime.dwHighDateTime) << 32) + (uint)fileTime.dwLowDateTime;
            return DateTimeOffset.FromFileTime(value);
        }

        public static string FormatUpdateFlags(this Vanara.PInvoke.CldApi.CF_UPDATE_FLAGS flags)
        {
            if (flags == Vanara.PInvoke.CldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_NONE)
            {
                return "CF_UPDATE_FLAG_NONE";
            }

            // Each named flag other than none whose bits are all present in the value is listed.
            var formattedFlags = from object value in Enum.GetValues(typeof(Vanara.PInvoke.CldApi.CF_UPDATE_FLAGS))
                                 let flag = (Vanara.PInvoke.CldApi.CF_UPDATE_FLAGS)value
                                 where flag != Vanara.PInvoke.CldApi.CF_UPDATE_FLAGS.CF_UPDATE_FLAG_NONE && flags.HasFlag(flag)
                                 select flag.ToString();

            var result = string.Join(" | ", formattedFlags);
            // If no named flag matched, the enum's own ToString is used so the result is never
            // empty.
            return result.Length > 0 ? result : flags.ToString();
        }
    }
}
