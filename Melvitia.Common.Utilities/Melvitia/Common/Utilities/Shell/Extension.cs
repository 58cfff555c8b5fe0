using System;
using Microsoft.Win32;

namespace Melvitia.Common.Utilities.Shell;

/// <summary>The current user's shell namespace (drive) registrations.</summary>
public static class Extension
{
    private const string DesktopNameSpaceKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Desktop\NameSpace";
    private const string NewStartPanelKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\HideDesktopIcons\NewStartPanel";

    /// <summary>
    /// Removes the current user's desktop namespace entries whose COM class is no longer
    /// registered (a drive removed while the program was not running), with their hide-icon
    /// values. Entries of registered classes are kept.
    /// </summary>
    public static void UnregisterStaleNamespaces()
    {
        using var nameSpace = Registry.CurrentUser.OpenSubKey(DesktopNameSpaceKey, true);
        if (nameSpace is null)
        {
            return;
        }

        foreach (var clsid in nameSpace.GetSubKeyNames())
        {
            if (!Guid.TryParse(clsid, out _) || IsClassRegistered(clsid))
            {
                continue;
            }

            nameSpace.DeleteSubKeyTree(clsid, false);
            using var startPanel = Registry.CurrentUser.OpenSubKey(NewStartPanelKey, true);
            startPanel?.DeleteValue(clsid, false);
        }
    }

    private static bool IsClassRegistered(string clsid)
    {
        using var classKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid);
        return classKey != null;
    }
}
