/*
 * Manages namespace extension DLLs on disk. One helper deletes the whole tree of generated copies
 * and logs any entries it could not remove. The other writes a patched proxy DLL for one drive,
 * filling in its registration details from the drive name, icon and GUID, and retries once after a
 * failed write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.ShellBoost.Properties;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.WindowsShell;

namespace Melvitia.ShellBoost
{
    public static class ShellNamespaceExtensionUtilities
    {
        /// <summary>
        /// Does nothing when the root is missing; deletion failures are collected and logged as
        /// warnings rather than thrown.
        /// </summary>
        public static void ClearExistingNamespaceExtensions(ILogger logger, FolderPath namespaceExtensionRootDirectory)
        {
            if (System.IO.Directory.Exists(namespaceExtensionRootDirectory))
            {
                var failedToDeletePaths = new HashSet<string>();
                Autodesk.Common.IO.Directory.DeleteDirectoryWithReadOnlyFiles(
                    namespaceExtensionRootDirectory,
                    true,
                    true,
                    failedFilesAndFolders: failedToDeletePaths);
                foreach (var failedPath in failedToDeletePaths)
                {
                    logger?.Warn("Unable to delete {FileName}", failedPath);
                }
            }
        }

        /// <summary>
        /// Returns toLocation unchanged for the caller to record. The names are derived from the
        /// drive name, so a drive "Docs" gets ProgId "Docs.ShellFolder" and refresh text "Docs
        /// Refresh".
        /// </summary>
        public static FilePath CopyAndPatchDll(ILogger logger, Guid guid, string driveName, FilePath driveIconPath, FilePath fromLocation, FilePath toLocation, string extensionLocation = null)
        {
            var characteristics = new ProxyCharacteristics(guid)
            {
                Name = driveName,
                DisplayName = driveName,
                ProgId = driveName + ".ShellFolder",
                IconFilePath = driveIconPath,
                IpcErrorText = String.Format(CultureInfo.CurrentCulture, Resources.IpcErrorText, driveName),
                RefreshButtonText = driveName + " Refresh",
                ProcessorArchitecture = NativeProxyArchitecture.AnyCpu,
                Attributes = SFGAO.HasSubFolder | SFGAO.Folder | SFGAO.FileSystemAncestor | SFGAO.StorageAncestor
                    | SFGAO.Stream | SFGAO.DropTarget
            };
            // Location is overridden only for a non-blank extensionLocation; otherwise
            // ProxyCharacteristics keeps its own default.
            if (!string.IsNullOrWhiteSpace(extensionLocation))
            {
                characteristics.Location = extensionLocation;
            }
            var patcher = new Patcher(characteristics);
            // A failure is retried once after two seconds; if the second attempt throws, that
            // exception reaches the caller.
            try
            {
                patcher.CreateProxy(fromLocation, toLocation);
            }
            catch (Exception)
            {
                logger?.Warn("Failed to create proxy from {FromLocation} to {ToLocation}. Retrying once...", fromLocation.Value, toLocation.Value);
                System.Threading.Thread.Sleep(2000);
                patcher.CreateProxy(fromLocation, toLocation);
            }

            return toLocation;
        }
    }
}
