/*
 * Keeps one ShellServer per drive Guid and mounts, dismounts and resets them on request. The
 * constructor first clears namespace extension files left in the given directory, then builds a
 * static locator around a dynamic one and empties the thumbnail cache under the host's app data
 * path. MountDrive builds a drive's server from these shared parts the first time that id is seen.
 * The shell context menu handler is registered before the first server is added and unregistered
 * once the dictionary is empty again.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using ILogger = Autodesk.Common.Logging.ILogger;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using IDriveMounter = Melvitia.Common.Contracts.Shell.Interfaces.IDriveMounter;

namespace Melvitia.ShellBoost
{
    /// <inheritdoc cref="IDriveMounter" />
    public class ShellBoostBootstrap : IDriveMounter
    {
        private readonly ILogger _logger;
        private readonly IShellHostApplication _hostApplication;
        private readonly IShellNamespaceExtensionLocator _namespaceExtensionLocator;
        private readonly IShellThumbnailCache _thumbnailCache;
        private readonly IFileSystemUtils _fileSystemUtils;
        /// <summary>
        /// Servers keyed by drive id. Whether this dictionary is empty decides when
        /// ShellContextMenu is registered and unregistered.
        /// </summary>
        private readonly Dictionary<Guid, ShellServer> _serversById = new();

        /// <param name="fileSystemUtils">Melvitia common BL abstraction for writing and reading to disc.</param>
        /// <param name="namespaceExtensionDirectory">Directory where static Melvitia namespace extensions are written to store until app exit</param>
        public ShellBoostBootstrap(ILogger logger, IShellHostApplication hostApplication, IFeatureFlags featureFlags, FolderPath namespaceExtensionDirectory, IFileSystemUtils fileSystemUtils)
        {
            Check.IsNotNull(hostApplication, nameof(hostApplication));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(fileSystemUtils, nameof(fileSystemUtils));

            // The null-conditional call means a null logger leaves _logger null, and that null is
            // what the locators, mappers and server contexts receive.
            _logger = logger?.CreateContextLogger(new[] { "ShellNamespace" }, null);
            _hostApplication = hostApplication;
            _fileSystemUtils = fileSystemUtils;

            // Runs before the locators are created, so extension files from an earlier run in
            // namespaceExtensionDirectory are cleared before new ones are located there.
            ShellNamespaceExtensionUtilities.ClearExistingNamespaceExtensions(logger, namespaceExtensionDirectory);

            var dynamicLocator = new ShellNamespaceExtensionLocatorDynamic(_logger, namespaceExtensionDirectory);
            _namespaceExtensionLocator = new ShellNamespaceExtensionLocatorStatic(_logger, dynamicLocator);
            // Every new bootstrap empties this cache, so thumbnails never carry over from an
            // earlier construction.
            _thumbnailCache = new ShellThumbnailCache(new FolderPath((string)(FileSystemPath)hostApplication.GetAppDataPath()));
            _thumbnailCache.ClearThumbnailCache();
        }

        /// <inheritdoc/>
        public void MountDrive(string driveName, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId)
        {
            // Register the context menu handler with the shell the first time we mount a drive
            if (_serversById.Count == 0)
            {
                ShellContextMenu.Register();
            }

            // A server is created only on the first mount of an id. A repeated MountDrive with the
            // same id reuses the stored server and calls Mount on it again.
            if (!_serversById.ContainsKey(driveId))
            {
                var propertyMapper = new ShellPropertyMapper(_logger, _hostApplication, driveId, driveName);
                var commandMapper = new ShellCommandMapper(_hostApplication);
                var shellServerApplicationContext = new ShellServerApplicationContext(_hostApplication, driveId, driveName, workspaceLocation, propertyMapper, commandMapper, _thumbnailCache, _logger);

                var namespaceExtensionInfo = _namespaceExtensionLocator.LocateNamespaceExtensions(driveId, driveName, driveIconPath);
                var shellServer = new ShellServer(shellServerApplicationContext, namespaceExtensionInfo, workspaceLocation, _fileSystemUtils, null, true);

                _serversById[driveId] = shellServer;
            }

            _serversById[driveId].Mount();
        }

        /// <inheritdoc/>
        public void DismountDrive(Guid driveId, bool sessionEnding = false)
        {
            // An unknown id leaves the dictionary unchanged, and no server is touched.
            if (_serversById.TryGetValue(driveId, out var shellServer))
            {
                shellServer.Dismount(sessionEnding);
                _serversById.Remove(driveId);
            }

            // Unregister the context menu when the final drive has been removed
            if (_serversById.Count == 0)
            {
                // Runs whenever no servers remain after the call, including when driveId was not
                // found in the dictionary.
                ShellContextMenu.UnRegister();
            }
        }

        /// <inheritdoc/>
        public void Reset(Guid driveId)
        {
            if (_serversById.TryGetValue(driveId, out var shellServer))
            {
                shellServer.Reset();
            }
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Calling ShellBoost.SHChangeNotify won't fully fix the icons on Windows 10 for an unknown reason, the fix is to call it twice
        /// https://github.com/ShellBoost/Core/issues/115#issuecomment-649396850
        /// </remarks>
        public void RefreshAllDrives()
        {
            // Asks the shell to refresh the Desktop folder through its id list.
            ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_IDLIST, ShellItemIdList.Desktop);
            var computerLocation = KnownFolder.Get(FOLDERID.FOLDERID_ComputerFolder).GetIdList();
            // Refreshes the Computer folder with flush and recursive flags, so change notices
            // reach that folder and the items below it.
            ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_FLUSH | SHCNF.SHCNF_NOTIFYRECURSIVE, computerLocation);
            Autodesk.Common.Windows.Win32.NativeMethods.Shell.SHFlushSFCache();
        }
    }
}
