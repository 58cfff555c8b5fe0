/*
 * Provides custom composite formatting in which a long argument with the FS specifier becomes a
 * byte-size string from the Windows shell API, and every other specifier falls through to
 * current-culture formatting. GetFormat returns this object only when asked for ICustomFormatter,
 * which is how string.Format reaches Format for each placeholder.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Melvitia.Server.Core.Utils
{
    internal class MelvitiaDefaultFormatter : IFormatProvider, ICustomFormatter
    {
        internal const string FileSizeFormatString = "FS";

        private static string GenerateFileSizeString(long filesize)
        {
            // Capacity 11 is passed as the buffer size, so the API has room for ten characters
            // plus the terminating null.
            var buffer = new StringBuilder(11);
            NativeMethods.StrFormatByteSize(filesize, buffer, buffer.Capacity);
            return buffer.ToString();
        }

        #region IFormatProvider + ICustomFormatter

        public string Format(string formatString, object arg, IFormatProvider formatProvider)
        {
            if (formatString == null)
                return string.Format(CultureInfo.CurrentCulture, "{0}", arg);

            if (formatString == FileSizeFormatString)
            {
                // With FS, any argument that is not a boxed long, including a boxed int, yields an
                // empty string instead of an exception.
                if (arg is not long l)
                    return "";

                return GenerateFileSizeString(l);
            }

            // The specifier is rebuilt as "{0:spec}" with CurrentCulture as provider, so
            // formatting does not re-enter this method; for example, "N2" with 1234.5 gives
            // "1,234.50" under en-US.
            return string.Format(CultureInfo.CurrentCulture, "{0:" + formatString + "}", arg);
        }

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        #endregion

        private static class NativeMethods
        {
            [DllImport("Shlwapi.dll", EntryPoint = "StrFormatByteSize", CharSet = CharSet.Unicode)]
            public static extern long StrFormatByteSize(long fileSize, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, int bufferSize);
        }
    }
}
