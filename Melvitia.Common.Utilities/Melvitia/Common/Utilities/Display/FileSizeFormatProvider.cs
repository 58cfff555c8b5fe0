using System;
using System.Globalization;
using Melvitia.Common.Utils.Properties;

namespace Melvitia.Common.Utilities.Display;

/// <summary>
/// Formats byte counts as KB, MB or GB (1024-based): one decimal below 10 MB or 10 GB when the
/// value isn't whole, none otherwise; anything under a kilobyte shows as 1 KB.
/// </summary>
public sealed class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
{
    private const decimal OneKiloByte = 1024M;
    private const decimal OneMegaByte = 1024M * 1024;
    private const decimal OneGigaByte = 1024M * 1024 * 1024;

    public object? GetFormat(Type formatType) => formatType == typeof(ICustomFormatter) ? this : null;

    public string? Format(string? format, object? arg, IFormatProvider? formatProvider)
    {
        if (arg is null)
        {
            return null;
        }

        decimal size;
        try
        {
            size = Convert.ToDecimal(arg, CultureInfo.CurrentCulture);
        }
        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
        {
            return arg.ToString();
        }

        var decimals = 0;
        string units;
        if (size >= OneGigaByte)
        {
            size /= OneGigaByte;
            units = Resources.FileSizeGigabyte;
            decimals = size < 10 && decimal.Round(size, 0) != size ? 1 : 0;
        }
        else if (size >= OneMegaByte)
        {
            size /= OneMegaByte;
            units = Resources.FileSizeMegabyte;
            decimals = size < 10 && decimal.Round(size, 0) != size ? 1 : 0;
        }
        else if (size >= OneKiloByte)
        {
            size /= OneKiloByte;
            units = Resources.FileSizeKilobyte;
        }
        else
        {
            size = 1;
            units = Resources.FileSizeKilobyte;
        }

        return string.Format(CultureInfo.CurrentCulture, "{0:N" + decimals + "} {1}", size, units);
    }
}
