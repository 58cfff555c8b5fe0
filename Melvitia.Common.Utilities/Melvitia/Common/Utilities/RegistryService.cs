using Microsoft.Win32;

namespace Melvitia.Common.Utilities;

/// <summary>Reads values; the overloads without a root read the current user's hive first, then the machine's.</summary>
public sealed class RegistryService : IRegistryService
{
    public int ReadRegistryDWord(string subKey, string valueName, int defaultValue)
    {
        var value = ReadRegistryValue(Registry.CurrentUser, subKey, valueName) ?? ReadRegistryValue(Registry.LocalMachine, subKey, valueName);
        return value is int i ? i : defaultValue;
    }

    public int ReadRegistryDWord(RegistryKey root, string subKey, string valueName, int defaultValue)
        => ReadRegistryValue(root, subKey, valueName) is int i ? i : defaultValue;

    public string? ReadRegistryString(RegistryKey root, string subKey, string valueName)
        => ReadRegistryValue(root, subKey, valueName) as string;

    public string ReadRegistryString(RegistryKey root, string subKey, string valueName, string defaultValue)
        => ReadRegistryValue(root, subKey, valueName) as string ?? defaultValue;

    private static object? ReadRegistryValue(RegistryKey root, string subKey, string valueName)
    {
        using var key = root.OpenSubKey(subKey, false);
        return key?.GetValue(valueName);
    }
}
