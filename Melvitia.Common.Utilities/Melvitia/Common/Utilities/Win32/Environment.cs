using Microsoft.Win32;

namespace Melvitia.Common.Utilities.Win32;

public static class Environment
{
    /// <summary>
    /// The Windows product name and build from the registry (e.g. "Windows 10 Pro 19045"), else
    /// the runtime's description of the operating system.
    /// </summary>
    public static string GetOperatingSystemFriendlyName()
    {
        using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false);
        if (key?.GetValue("ProductName") is string productName)
        {
            return key.GetValue("CurrentBuild") is string build ? productName + " " + build : productName;
        }

        return System.Environment.OSVersion.VersionString;
    }
}
