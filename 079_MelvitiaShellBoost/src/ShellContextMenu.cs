/*
 * Writes and deletes the registry entries that hook the ConnectedDesktopContextMenu handler into
 * the shell, always through ExtensionComObject.AccessRegistryForCom, whose callback supplies the
 * key the paths are opened under. Register writes a COM class entry for the handler's CLSID and
 * then adds a ConnectedDesktopContextMenu entry pointing at that CLSID in three places. Those are
 * the drive class, the targetLnkClassId class under Software\Classes, and that same id under
 * Software\Classes\CLSID. UnRegister removes the drive class tree and the handler entry under the
 * targetLnkClassId class, then the handler's CLSID tree.
 */
using System;
using Microsoft.Win32;
using Melvitia.Applications.ContextMenuHandler;

// ReSharper disable InconsistentNaming
namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Class for helping us register the Connected Desktop Drive context menu handler in the registry.
    /// </summary>
    internal static class ShellContextMenu
    {
        private const string cdxDriveClass = @"ConnectedDesktopDrive";
        private const string targetLnkClassId = @"{0AFACED1-E828-11D1-9187-B532F1E9575D}";
        /// <summary>
        /// Name of the subkey created under each ContextMenuHandlers key. Register writes it and
        /// UnRegisterContextMenus deletes it.
        /// </summary>
        private const string cdxMenuHandlerKeyName = @"ConnectedDesktopContextMenu";

        public static void Register()
        {
            // Writes the CLSID entry before the handler entries that refer to it.
            RegisterContextMenuShellExtension(typeof(ConnectedDesktopContextMenu));
            RegisterContextMenuOnDirectoryClass(cdxDriveClass, true);
            RegisterContextMenuOnDirectoryClass(targetLnkClassId, false);
            RegisterContextMenuOnClassId(targetLnkClassId);
        }

        private static void RegisterContextMenuShellExtension(Type contextMenuType)
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                // CreateSubKey opens a key that already exists, so registering again overwrites
                // these values instead of failing.
                using var clsidSubKey = registryKeyToUse.CreateSubKey(@"Software\Classes\CLSID", true); 
                using var clsidForDriveSubKey = clsidSubKey.CreateSubKey(@"{C1ED5B9D-977E-41F4-A328-005EAB6ABEC2}", true);
                clsidForDriveSubKey.SetValue("", @"CDXContextMenu");

                using var inprocServer32ForDriveSubKey = clsidForDriveSubKey.CreateSubKey("InprocServer32", true);
                // Using mscoree.dll as the in-process server, with Assembly, Class, CodeBase and
                // RuntimeVersion values, is the .NET Framework COM interop layout for loading a
                // managed class. Here that class is contextMenuType.
                inprocServer32ForDriveSubKey.SetValue("", @"mscoree.dll");
                inprocServer32ForDriveSubKey.SetValue("Assembly", contextMenuType.Assembly.FullName);
                inprocServer32ForDriveSubKey.SetValue("Class", contextMenuType.FullName);
                inprocServer32ForDriveSubKey.SetValue("CodeBase", contextMenuType.Assembly.CodeBase);
                inprocServer32ForDriveSubKey.SetValue("RuntimeVersion", contextMenuType.Assembly.ImageRuntimeVersion);
                inprocServer32ForDriveSubKey.SetValue("ThreadingModel", "Both");
                using var versionSubKey = inprocServer32ForDriveSubKey.CreateSubKey(contextMenuType.Assembly.GetName().Version.ToString(), true);
                versionSubKey.SetValue("Assembly", contextMenuType.Assembly.FullName);
                versionSubKey.SetValue("Class", contextMenuType.FullName);
                versionSubKey.SetValue("CodeBase", contextMenuType.Assembly.CodeBase);
                versionSubKey.SetValue("RuntimeVersion", contextMenuType.Assembly.ImageRuntimeVersion);
            }, "");
        }

        /// <summary>
        /// Writes a handler entry under Software\Classes\driveClass. Register passes true only for
        /// the drive class, so only that key gets the empty CanUseForDirectory value.
        /// </summary>
        private static void RegisterContextMenuOnDirectoryClass(string driveClass, bool shouldSpecifyCanUseForDirectory)
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                using var classes = registryKeyToUse.OpenSubKey(@"Software\Classes", true);
                using var driveClassSubKey = classes.CreateSubKey(driveClass, true);
                using var driveClassShellExSubKey = driveClassSubKey.CreateSubKey("shellex", true);
                using var contextMenuSubKey = driveClassShellExSubKey.CreateSubKey("ContextMenuHandlers", true);
                using var connectedDesktopSubKey = contextMenuSubKey.CreateSubKey(cdxMenuHandlerKeyName, true);
                if (shouldSpecifyCanUseForDirectory)
                {
                    driveClassSubKey.SetValue("CanUseForDirectory", "", RegistryValueKind.String);
                }

                connectedDesktopSubKey.SetValue("", @"{C1ED5B9D-977E-41F4-A328-005EAB6ABEC2}");
            }, "");
        }

        /// <summary>
        /// Puts the same handler entry under Software\Classes\CLSID\classId instead of
        /// Software\Classes\classId.
        /// </summary>
        private static void RegisterContextMenuOnClassId(string classId)
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                using var clsidSubKey = registryKeyToUse.CreateSubKey(@"Software\Classes\CLSID", true);
                using var targetLnkFileClassIdSubKey = clsidSubKey.CreateSubKey(classId, true);
                using var shellexSubKey = targetLnkFileClassIdSubKey.CreateSubKey("shellex", true);
                using var contextMenuHandlersSubKey = shellexSubKey.CreateSubKey("ContextMenuHandlers", true);
                using var connectedDesktopSubKey = contextMenuHandlersSubKey.CreateSubKey(cdxMenuHandlerKeyName, true);
                connectedDesktopSubKey.SetValue("", @"{C1ED5B9D-977E-41F4-A328-005EAB6ABEC2}");
            }, "");
        }

        public static void UnRegister()
        {
            // Removes the entries that refer to the CLSID before the CLSID tree itself.
            UnRegisterContextMenus();
            UnRegisterShellExtension();
        }

        private static void UnRegisterShellExtension()
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                using var clsidSubKey = registryKeyToUse.CreateSubKey(@"Software\Classes\CLSID", true);
                // Passing false means a missing key causes no exception.
                clsidSubKey.DeleteSubKeyTree(@"{C1ED5B9D-977E-41F4-A328-005EAB6ABEC2}", false);
            }, "");
        }

        private static void UnRegisterContextMenus()
        {
            Common.Utilities.Shell.ExtensionComObject.AccessRegistryForCom((registryKeyToUse, context) =>
            {
                using var classesSubKey = registryKeyToUse.OpenSubKey(@"Software\Classes", true);
                classesSubKey.DeleteSubKeyTree(cdxDriveClass, false); // Not sure if we even need to delete this or not... not sure if Windows deletes these upon shutdown.
                // Only the handler entry under this class is removed, and the class and shellex
                // keys stay in place. The entry RegisterContextMenuOnClassId wrote under
                // CLSID\targetLnkClassId is not removed here or in UnRegisterShellExtension.
                using var targetLnkFilesClassIdKey = classesSubKey.OpenSubKey(targetLnkClassId, true);
                using var shellexKey = targetLnkFilesClassIdKey.OpenSubKey("shellex", true);
                using var contextMenuHandlersKey = shellexKey.OpenSubKey("ContextMenuHandlers", true);
                contextMenuHandlersKey.DeleteSubKeyTree(cdxMenuHandlerKeyName, false);
            }, "");
        }
    }
}
