/*
 * Adjusts per-user registry values that control how a shell extension, identified by its CLSID, is
 * shown: whether its desktop icon is hidden and where it sorts. Both methods format the GUID
 * through the same helper so the value or key names match. When the target key does not exist
 * under HKCU they return without creating it.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Melvitia.VirtualFileSystem.Shell
{
    internal static class ShellRegistryUtils
    {
        private const string NEW_START_PANEL_ICON_VISIBILITY_REGISTRY_KEY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\HideDesktopIcons\NewStartPanel";
        private const string CLSID_REGISTRY_KEY_PATH_FORMAT_STRING = @"SOFTWARE\Classes\CLSID\{0}";

        /// <summary>
        /// Writing DWORD 1 under NewStartPanel hides the icon for that CLSID; deleting the value
        /// restores the default, so "visible" here means the value is absent.
        /// </summary>
        internal static void SetDesktopVisibilityForShellExtension(Guid clsid, bool visible)
        {
            var clsidStr = ConvertClsidForRegistry(clsid);
            using (var key = Registry.CurrentUser.OpenSubKey(NEW_START_PANEL_ICON_VISIBILITY_REGISTRY_KEY_PATH, true))
            {
                // A missing NewStartPanel key makes the call a silent no-op.
                if (key == null)
                {
                    return;
                }

                if (!visible)
                {
                    key.SetValue(clsidStr, (int)1, RegistryValueKind.DWord);
                }
                else
                {
                    // Passing false to DeleteValue means showing an extension that is already
                    // visible does not throw.
                    key.DeleteValue(clsidStr, false);
                }
            }
        }

        /// <summary>
        /// Writes SortOrderIndex as a DWORD under the extension's per-user class key. Nothing is
        /// written when that CLSID key is not registered for the current user.
        /// </summary>
        internal static void SetOrderOfShellExtension(Guid clsid, int position)
        {
            var clsidFormatted = ConvertClsidForRegistry(clsid);

            var registrySubKey = string.Format(CLSID_REGISTRY_KEY_PATH_FORMAT_STRING, clsidFormatted);
            using (var key = Registry.CurrentUser.OpenSubKey(registrySubKey, true))
            {
                if (key == null)
                {
                    return;
                }

                key.SetValue("SortOrderIndex", position, RegistryValueKind.DWord);
            }
        }

        private static string ConvertClsidForRegistry(Guid clsid)
        {
            // The "B" format yields braces plus hyphenated hex, and upper-casing makes lowercase
            // hex digits such as "ab" come out as "AB".
            return clsid.ToString("B", CultureInfo.InvariantCulture).ToUpperInvariant();
        }
    }
}
