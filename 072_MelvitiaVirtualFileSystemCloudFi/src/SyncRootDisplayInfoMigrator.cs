/*
 * Runs once, from the constructor, to refresh the display name and icon of a sync root already
 * registered for this drive. Each step that cannot proceed logs a message and returns: an
 * unregistered sync root, a missing source icon, a failed icon copy, or a failed registrar update.
 * The last two are caught only for the listed exception types, so any other exception escapes from
 * the constructor.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;
using System;
using System.IO;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Refreshes the display name and the drive icon of an already registered sync root when
    /// the drive is mounted, copying the icon to a stable location first.
    /// </summary>
    internal sealed class SyncRootDisplayInfoMigrator : Melvitia.Common.Contracts.Interfaces.ICreateOnScopeCreatedDependencies
    {
        private readonly IRegistrarInternal _registrar;
        private readonly IVirtualFileSystemConfiguration _configuration;
        private readonly IFileSystem _fileSystem;
        private readonly ISyncRootIconStore _iconStore;
        private readonly ILogger _logger;

        public SyncRootDisplayInfoMigrator(IRegistrarInternal registrar, IVirtualFileSystemConfiguration configuration, IFileSystem fileSystem, ISyncRootIconStore iconStore, ILogger logger)
        {
            _registrar = registrar;
            _configuration = configuration;
            _fileSystem = fileSystem;
            _iconStore = iconStore;
            _logger = logger;

            // The work happens during construction, so creating the object is what triggers the
            // migration.
            Migrate();
        }

        private void Migrate()
        {
            // The sync root id is derived from the configuration's immutable unique id. A drive
            // whose root is not yet registered has nothing to migrate.
            var syncRootId = _registrar.GenerateSyncRootId(_configuration.ImmutableUniqueId);
            if (!_registrar.IsRegisteredId(syncRootId))
            {
                _logger.Log(LogType.Debug, "Sync root for {Name} is not yet registered; skipping display info migration", _configuration.DisplayName);
                return;
            }

            if (!_fileSystem.FileExists(_configuration.DriveIconPath))
            {
                _logger.Log(LogType.Warning, "Drive icon source not found for {Name}; skipping display info migration", _configuration.DisplayName);
                return;
            }

            FilePath stableIcon;
            try
            {
                // Only IO and access errors from the copy are caught. The icon is copied first, so
                // the registrar receives the stable copy's path rather than the configured source
                // path.
                stableIcon = _iconStore.CopyToStableLocation(_configuration.DriveId, _configuration.DriveIconPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                _logger.Log(LogType.Warning, null, null, ex, "Failed to copy drive icon for {Name}; skipping display info update", _configuration.DisplayName);
                return;
            }

            try
            {
                _registrar.UpdateSyncRootDisplayInfo(syncRootId, _configuration.DisplayName, stableIcon);
            }
            catch (CloudFileApiException ex)
            {
                // Migration is best-effort; we'd rather mount the drive without the nicer display info
                // than fail the whole mount.
                _logger.Log(LogType.Warning, null, null, ex, "Failed to update sync root display info for {Name}; the drive will continue mounting", _configuration.DisplayName);
            }
        }
    }
}
