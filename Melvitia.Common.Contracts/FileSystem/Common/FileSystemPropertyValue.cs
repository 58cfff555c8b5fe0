using System;
using System.Globalization;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>A custom property of an item: its value and the text shown for it (the value's text unless given).</summary>
public sealed class FileSystemPropertyValue : IFileSystemPropertyValue
{
    public FileSystemPropertyValue(object value, string? displayValue = null)
    {
        Value = value;
        DisplayValue = displayValue ?? Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
    }

    public object Value { get; }

    public string DisplayValue { get; }

    public override string ToString() => DisplayValue;
}
