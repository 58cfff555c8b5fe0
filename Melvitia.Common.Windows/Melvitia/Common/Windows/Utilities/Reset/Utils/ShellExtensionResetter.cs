using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Utilities.Reset.Utils;
using Microsoft.Win32;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>
/// Removes the product's shell extension registrations: the class keys under the user's
/// Software\Classes\CLSID whose implementing class (the InprocServer32 "Class" value, else the
/// key's default value) is one of the product's.
/// </summary>
public sealed class ShellExtensionResetter : IShellExtensionResetter
{
    public const string ClassesKey = @"Software\Classes\CLSID";

    private static readonly string[] ProductClassPrefixes = { "Melvitia.", "DesktopConnector." };
    private readonly RegistryKey _hive;

    public ShellExtensionResetter()
        : this(Registry.CurrentUser)
    {
    }

    public ShellExtensionResetter(RegistryKey hive)
    {
        _hive = hive ?? throw new ArgumentNullException(nameof(hive));
    }

    public event Action<string, int>? ExaminingRegistryKeys;

    public event Action<string>? DeletingRegistryKey;

    /// <returns>The deleted keys, each with the class name it held.</returns>
    public ShellExtensionResetterResult RunShellExtensionReset()
    {
        var removed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        using var classes = _hive.OpenSubKey(ClassesKey, true);
        if (classes is null)
        {
            return new ShellExtensionResetterResult(removed);
        }

        var subKeyNames = classes.GetSubKeyNames();
        var fullName = _hive.Name + "\\" + ClassesKey;
        ExaminingRegistryKeys?.Invoke(fullName, subKeyNames.Length);
        foreach (var name in subKeyNames)
        {
            string? className;
            using (var key = classes.OpenSubKey(name, false))
            using (var server = key?.OpenSubKey("InprocServer32", false))
            {
                className = server?.GetValue("Class") as string ?? key?.GetValue(null) as string;
            }

            if (className is null || !ProductClassPrefixes.Any(p => className.StartsWith(p, StringComparison.Ordinal)))
            {
                continue;
            }

            var keyName = fullName + "\\" + name;
            DeletingRegistryKey?.Invoke(keyName);
            classes.DeleteSubKeyTree(name);
            removed.Add(keyName, className);
        }

        return new ShellExtensionResetterResult(removed);
    }
}
