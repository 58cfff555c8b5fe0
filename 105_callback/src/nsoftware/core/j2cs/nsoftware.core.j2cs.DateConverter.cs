/*
 * Converts between .NET local-time tick counts and Java-style milliseconds since the start of 1970
 * in UTC, using an offset computed once by the static constructor.
 */
using System;

namespace nsoftware.core.j2cs
{
    internal class DateConverter
    {
        static long timeCorrection;
        static DateConverter()
        {
            DateTime d2 = new DateTime(1970, 1, 1);
            DateTime d1 = new DateTime(1, 1, 1);
            timeCorrection = (d2 - d1).Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static long ToJavaFormat(long value)
        {
            DateTime d = new DateTime(value);
            d = d.ToUniversalTime();
            // The input ticks are read as local time and converted to UTC, and integer division
            // drops any ticks below a whole millisecond.
            return (d.Ticks / TimeSpan.TicksPerMillisecond) - timeCorrection;
        }
        public static long ToCSFormat(long value)
        {
            DateTime d = new DateTime((value + timeCorrection) * TimeSpan.TicksPerMillisecond);
            // The rebuilt ticks are treated as UTC and shifted to local time, which undoes the
            // conversion made by ToJavaFormat.
            d = d.ToLocalTime();
            return d.Ticks;
        }
    }
}
