/*
 * Supplies Java-style helpers: the current UTC time in milliseconds, and an array copy.
 */
using System;

namespace nsoftware.core.j2cs
{
    internal class JavaSystem
    {
        private const long DATE_1970 = 621355968000000000L;

        internal static long CurrentTimeMillis()
        {
            // Subtracts the DATE_1970 tick constant and divides by 10000, the number of ticks per
            // millisecond.
            return (DateTime.UtcNow.Ticks - DATE_1970) / 10000;
        }

        internal static void Arraycopy(Array src, int srcOffset, Array dest, int destOffset, int length)
        {
            // Lengths of zero or less return early, so Array.Copy never sees a negative count.
            if (length <= 0)
                return;
            Array.Copy(src, srcOffset, dest, destOffset, length);
        }
    }
}
