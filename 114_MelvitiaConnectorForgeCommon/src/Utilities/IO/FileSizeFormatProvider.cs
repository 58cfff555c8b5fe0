/*
 * Formats byte counts as short sizes in kilobytes, megabytes or gigabytes using the current
 * culture. GetFormat returns itself as the ICustomFormatter, so string.Format with this provider
 * sends each argument through Format. Format scales the value by powers of 1024 and takes the unit
 * text from resources.
 */
using System;
using System.Globalization;
using Melvitia.Common.Utils.Properties;

namespace Melvitia.Connector.Forge.Common.Utilities.IO
{
    public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
    {
        private static readonly decimal OneKiloByte = 1024M;
        private static readonly decimal OneMegaByte = 1024M * 1024;
        private static readonly decimal OneGigaByte = 1024M * 1024 * 1024;

        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return null;
        }

        public string Format(string formatString, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
            {
                return null;
            }

            decimal size;
            var decimals = 0;

            try
            {
                size = Convert.ToDecimal(arg, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
            {
                // Values that cannot be converted to decimal are shown with their own ToString,
                // and the format string is ignored in every case.
                return arg.ToString();
            }

            var units = string.Empty;

            if (size >= OneGigaByte) // File greater than a gigabyte
            {
                size = size / OneGigaByte;
                units = Resources.FileSizeGigabyte;
                // Only values under 10 that are not whole get one decimal. For example, 1,572,864
                // bytes is 1.5 and prints as 1.5 with the megabyte unit, while exactly 20 MB
                // prints as 20.
                if (size < 10 && decimal.Round(size, 0) != size)
                {
                    decimals = 1;
                }
            }
            else if (size >= OneMegaByte) // File greater than a megabyte
            {
                size = size / OneMegaByte;
                units = Resources.FileSizeMegabyte;
                if (size < 10 && decimal.Round(size, 0) != size)
                {
                    decimals = 1;
                }
            }
            else if (size >= OneKiloByte) // File greater than a kilobyte
            {
                // Kilobytes never get decimals: 3,000 bytes is about 2.93 and prints as 3.
                size = size / OneKiloByte;
                units = Resources.FileSizeKilobyte;
            }
            else // File smaller then one kilobyte
            {
                // Anything under 1,024 bytes, including zero and negative values, is shown as 1
                // kilobyte.
                size = 1;
                units = Resources.FileSizeKilobyte;
            }

            var result = string.Format(CultureInfo.CurrentCulture, "{0:N" + decimals + "} {1}", size, units);

            return result;
        }
    }
}
