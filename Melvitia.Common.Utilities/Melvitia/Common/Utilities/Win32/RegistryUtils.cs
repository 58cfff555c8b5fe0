using Microsoft.Win32;

namespace Melvitia.Common.Utilities.Win32;

public static class RegistryUtils
{
    /// <summary>A DWORD of the current user's hive, else the machine's, else the default.</summary>
    public static int ReadRegistryDWord(string subKey, string valueName, int defaultValue)
        => Read(Registry.CurrentUser, subKey, valueName) ?? Read(Registry.LocalMachine, subKey, valueName) ?? defaultValue;

    public static int ReadLocalMachineRegistryDWord(string subKey, string valueName, int defaultValue)
        => Read(Registry.LocalMachine, subKey, valueName) ?? defaultValue;

    /// <summary>Writes a DWORD to the current user's hive, creating the key.</summary>
    public static void WriteRegistryDWord(string subKey, string valueName, int value)
    {
        using var key = Registry.CurrentUser.CreateSubKey(subKey);
        key.SetValue(valueName, value, RegistryValueKind.DWord);
    }

    private static int? Read(RegistryKey hive, string subKey, string valueName)
    {
        using var key = hive.OpenSubKey(subKey, false);
        return key?.GetValue(valueName) is int value ? value : (int?)null;
    }
}
