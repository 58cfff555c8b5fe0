/*
 * Mounts and dismounts virtual drives, each in its own dependency-injection scope, and indexes
 * mounted drives by id and by case-insensitive drive type. Mounting creates the scope, stores the
 * drive configuration, builds scoped startup services, and resolves and initializes the drive. It
 * then registers the drive, runs every drive scope in priority order, raises DriveMounted, waits
 * for the handlers' dependent tasks and starts the drive. Unmounting raises DriveDismounted,
 * unmounts the drive, runs scope-destroy callbacks, then removes the index entries and disposes
 * the scope. The lookups find drives by path, id or type, and WaitForMountedDrive blocks until a
 * drive type appears.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Melvitia.Core.ServiceCollectionExtensions;

namespace Melvitia.Core.Drive
{
    internal sealed class VirtualFileSystemMounter : IVirtualFileSystemMounter, IReadOnlyVirtualFileSystemMounter, IDriveSelector, IDriveSettingsProvider, IVirtualFileSystemLocator, IDisposable
    {
        private readonly IServiceScopeFactory serviceScopeFactory;
        /// <summary>
        /// Keyed by drive id. _drivesByType and _scopes are kept in step with it on mount and
        /// cleanup.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IMountedDrive> _drives;
        private readonly ConcurrentDictionary<string , IMountedDrive> _drivesByType;
        private readonly ConcurrentDictionary<Guid, IServiceScope> _scopes;

        public VirtualFileSystemMounter(IServiceScopeFactory serviceScopeFactory)
        {
            this.serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _drives = new ConcurrentDictionary<Guid, IMountedDrive>();
            // Types differing only in case share a key. A later mount of the same type overwrites
            // the earlier entry.
            _drivesByType = new ConcurrentDictionary<string, IMountedDrive>(StringComparer.OrdinalIgnoreCase);
            _scopes = new ConcurrentDictionary<Guid, IServiceScope>();
        }

        public event EventHandler<DriveEventArgs>? DriveMounted;
        public event EventHandler<DriveEventArgs>? DriveDismounted;
        public event EventHandler<DriveFailedEventArgs>? DriveMountingFailed;
        public event EventHandler<DriveFailedEventArgs>? DriveDismountingFailed;

        public async Task<IMountedDrive> MountAsync(string displayName, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId, string driveType, string immutableUniqueId, VirtualFileSystemType virtualFileSystemType)
        {
            // The scope is stored in _scopes and disposed in DriveCleanupCommon or Dispose.
            var scope = serviceScopeFactory.CreateScope();
            var scopedServiceProvider = scope.ServiceProvider;

            // This must run before anything in the scope reads Configuration, which throws until
            // Initialize has been called.
            scopedServiceProvider.GetRequiredService<VirtualFileSystemConfigurationInitializer>().Initialize(driveId, displayName, workspaceLocation, driveIconPath, driveType, immutableUniqueId, virtualFileSystemType);
            ServiceCollectionExtensions.CreateScopedStartupDependencies(scopedServiceProvider);

            var drive = scopedServiceProvider.GetRequiredService<IMountedDrive>();
            await drive.InitializeAsync().ConfigureAwait(false);

            // The drive is registered before its scopes run, so DriveCleanupCommon can remove
            // these entries and dispose the scope if a scope fails.
            _drives[driveId] = drive;
            _drivesByType[driveType] = drive;
            _scopes[driveId] = scope;

            await CreateDriveScopesAsync(scopedServiceProvider, drive, driveId)
                .ConfigureAwait(false);

            var eventArgs = new DriveEventArgs(drive);
            DriveMounted?.Invoke(this, eventArgs);
            // Handlers may add tasks to DependentTasks. The drive is started only after all of
            // them complete.
            await Task.WhenAll(eventArgs.DependentTasks);

            await drive.StartAsync().ConfigureAwait(false);

            return drive;
        }

        public async Task UnMountAsync(Guid driveId)
        {
            // An unknown id leaves everything unchanged.
            var drive = FindDriveByInstanceId(driveId);
            if (drive != null)
            {
                var eventArgs = new DriveEventArgs(drive);
                DriveDismounted?.Invoke(this, eventArgs);
                await Task.WhenAll(eventArgs.DependentTasks);

                await drive.UnMountAsync().ConfigureAwait(false);

                // Scope-destroy callbacks run while the scope is still alive. DriveCleanupCommon
                // disposes it afterwards.
                DestroyDriveScopes(driveId, drive);
                DriveCleanupCommon(drive, driveId);
            }
        }

        private static IEnumerable<IMountedDriveScope> GetDriveScopes(IServiceProvider serviceProvider)
        {
            // Lower InitializationPriority runs first. Destruction walks the same ascending order.
            return serviceProvider.GetServices<IMountedDriveScope>()
                .OrderBy(s => s.InitializationPriority);
        }

        private async Task CreateDriveScopeAsync(IMountedDriveScope driveScope, IServiceProvider serviceProvider, IMountedDrive drive, Guid driveId)
        {
            try
            {
                await driveScope.ScopeCreatedAsync(serviceProvider, drive).ConfigureAwait(false);
            }
            catch (MountedDriveScopeCreatedException ex)
            {
                // On this exception the drive is removed and its scope disposed, failure handlers
                // get the inner exception, and the rethrow ends MountAsync before DriveMounted or
                // StartAsync.
                DriveCleanupCommon(drive, driveId);
                DriveMountingFailed?.Invoke(this, new DriveFailedEventArgs(drive, ex.InnerException));
                throw;
            }
        }

        private async Task CreateDriveScopesAsync(IServiceProvider serviceProvider, IMountedDrive drive, Guid driveId)
        {
            foreach (var driveScope in GetDriveScopes(serviceProvider))
            {
                await CreateDriveScopeAsync(driveScope, serviceProvider, drive, driveId)
                    .ConfigureAwait(false);
            }
        }

        private void DestroyDriveScope(IMountedDriveScope driveScope, IMountedDrive drive)
        {
            try
            {
                driveScope.ScopeDestroyed();
            }
            catch (MountedDriveScopeDestroyedException ex)
            {
                // The failure is reported and not rethrown, so the remaining scopes are still
                // destroyed.
                DriveDismountingFailed?.Invoke(this, new DriveFailedEventArgs(drive, ex.InnerException));
            }
        }

        private void DestroyDriveScopes(Guid driveId, IMountedDrive drive)
        {
            if (!_scopes.TryGetValue(driveId, out var scope))
            {
                // A drive with no stored scope has nothing to destroy.
                return;
            }

            foreach (var driveScope in GetDriveScopes(scope.ServiceProvider))
            {
                DestroyDriveScope(driveScope, drive);
            }
        }

        private void DriveCleanupCommon(IMountedDrive drive, Guid driveId)
        {
            _drives.TryRemove(driveId, out _);
            // The type key is read from the drive's settings, not from the string passed to
            // MountAsync.
            _drivesByType.TryRemove(drive.Settings.DriveType, out _);
            _scopes.TryRemove(driveId, out var scope);
            scope!.Dispose();
        }

        public IMountedDrive FindDriveByPath(IFileSystemPath path)
        {
            // Single throws when no drive, or more than one drive, contains the path, such as with
            // nested workspace folders.
            var mountedDrive =
                _drives.Single(d => DriveMatch(d.Value, path))
                    .Value;

            return mountedDrive;
        }

        public IMountedDrive? TryFindDriveByPath(IFileSystemPath path)
        {
            // With no match, FirstOrDefault yields a default pair whose Value is null.
            return _drives.FirstOrDefault(d => DriveMatch(d.Value, path)).Value;
        }

        /// <summary>
        /// Returns a drive only when every path falls under the same drive. Two paths under drive A
        /// give A. One path under A and one under B give null. Any unmatched path also gives null.
        /// </summary>
        public IMountedDrive? FindDriveForAll(IEnumerable<IFileSystemPath> paths)
        {
            if (!paths.Any() || !_drives.Any())
            {
                return null;
            }

            var matchedDrives = new HashSet<IMountedDrive>();

            foreach (var path in paths)
            {
                var drive = TryFindDriveByPath(path);
                if (drive == null)
                {
                    return null;
                }

                matchedDrives.Add(drive);
            }

            if (matchedDrives.Count != 1)
            {
                return null;
            }

            return matchedDrives.First();
        }

        public IMountedDrive? FindDriveForAny(IEnumerable<IFileSystemPath> paths)
        {
            if (!paths.Any() || !_drives.Any())
            {
                return null;
            }

            foreach (var path in paths)
            {
                // The first path that matches wins. SingleOrDefault throws if more than one drive
                // contains that path.
                var drive = _drives.Values.SingleOrDefault(d => DriveMatch(d, path));
                if (drive != null)
                {
                    return drive;
                }
            }

            return null;
        }

        public FolderPath GetMountLocation(string driveType)
        {
            var drive = FindDriveByType(driveType) ?? throw new DirectoryNotFoundException("There is no drive mounted that is associated with the drive type of '" + driveType);
            return drive.GetWorkspaceLocation();
        }

        public Task<bool> WaitForMountedDrive(string driveType, int timeout = 20_000)
        {
            // The blocking wait runs on the thread pool, not on the caller's thread.
            return Task.Run(() =>
            {
                var drivesAdded = new AutoResetEvent(false);
                void duh(object? sender, EventArgs args) => drivesAdded.Set();
                // The handler is attached before the first check, so a mount that happens between
                // the check and the wait still sets the event.
                DriveMounted += duh;
                try
                {
                    do
                    {
                        if (FindDriveByType(driveType) != null)
                        {
                            return true;
                        }
                        // rather than executing a query every time anything changes check back after 20s which would be very high.
                    } while (drivesAdded.WaitOne(timeout));

                    return false;
                }
                finally
                {
                    DriveMounted -= duh;
                }
            });
        }

        public IMountedDrive? FindDriveByInstanceId(Guid id)
        {
            _drives.TryGetValue(id, out var mountedDrive);
            return mountedDrive;
        }

        public IMountedDrive? FindDriveByType(string type)
        {
            _drivesByType.TryGetValue(type, out var t);
            return t;
        }

        public IReadOnlyCollection<IMountedDrive> GetMountedDrives()
        {
            // Copies the values into a snapshot, so later mounts or dismounts do not change the
            // returned collection.
            return Array.AsReadOnly(_drives.Values.ToArray());
        }

        private static bool DriveMatch(IMountedDrive drive, IFileSystemPath pathToMatch)
        {
            var path = drive.GetWorkspaceLocation();
            // Matches when the path is the workspace folder itself or lies below it.
            return Autodesk.Common.IO.Directory.IsDescendentOf(pathToMatch.Value, path) || path.Equals(pathToMatch);
        }

        public async Task ShutdownAsync()
        {
            // Stops the drives one after another. They stay registered and their scopes are not
            // disposed.
            foreach (var drive in _drives)
            {
                await drive.Value.StopAsync().ConfigureAwait(false);
            }
        }

        public void Dispose()
        {
            // Disposes any scopes still registered without unmounting their drives.
            foreach (var scope in _scopes.Values)
            {
                scope.Dispose();
            }
            _scopes.Clear();
        }

        public IReadOnlyCollection<IDriveSettings> GetAllDriveSettings()
        {
            var mountedDrives = GetMountedDrives();
            var allDrives = new List<IDriveSettings>();
            allDrives.AddRange(mountedDrives.Select(d => d.Settings));
            return allDrives.AsReadOnly();
        }

        public IDriveSettings? FindDriveSettingsByDriveType(string driveType)
        {
            var drive = FindDriveByType(driveType);
            return drive?.Settings;
        }
    }
}
