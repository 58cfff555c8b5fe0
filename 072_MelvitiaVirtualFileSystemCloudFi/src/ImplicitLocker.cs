using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Manager for implicit locks as the file is interaction with and made available locally.
    /// </summary>
    internal sealed class ImplicitLocker : IImplicitLocker
    {
        private readonly IPlaceholderFactory _placeholderFactory;
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly IImplicitLockStore _implicitLockStore;
        private readonly IFeatureFlags _featureFlags;
        private readonly ILogger _logger;
        /// <summary>
        /// Keyed by the file's unique id; the value keeps the state flags plus where the file lives
        /// locally and which process first touched it, so a restart or a later unlock can reach the
        /// file without a fresh lookup.
        /// </summary>
        private readonly ConcurrentDictionary<SyncObjectId, (IImplicitLocker.LockState LockState, IFileSystemObjectInformation Info, FilePath AbsolutePath, int ProcessId, string ProcessImagePath)>
            _implicitLocks = new ConcurrentDictionary<SyncObjectId, (IImplicitLocker.LockState LockState, IFileSystemObjectInformation Info, FilePath AbsolutePath, int ProcessId, string ProcessImagePath)>();

        private readonly IDriveSettings _driveSettings;

        public ImplicitLocker(
            IPlaceholderFactory placeholderFactory,
            IVirtualFileSystemDispatcher dispatcher,
            IWriteOnlyCustomPropertyManager propertyManager,
            IImplicitLockStore implicitLockStore,
            IFeatureFlags featureFlags,
            ILogger logger,
            IDriveSettings driveSettings)
        {
            Check.IsNotNull(dispatcher, nameof(dispatcher));
            Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(implicitLockStore, nameof(implicitLockStore));
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(driveSettings, nameof(driveSettings));

            _placeholderFactory = placeholderFactory;
            _dispatcher = dispatcher;
            _propertyManager = propertyManager;
            _implicitLockStore = implicitLockStore;
            _featureFlags = featureFlags;
            _driveSettings = driveSettings;
            _logger = logger.CreateContextLogger(nameof(ImplicitLocker));
        }

        /// <summary>
        /// Every dictionary access goes through this key, so a temporary id and the permanent id
        /// for the same file are separate entries until promotion stitches them together.
        /// </summary>
        private static SyncObjectId Key(IFileSystemObjectInformation info) => info.FileId.UniqueId;

        /// <summary>
        /// Attempt to acquire an implicit lock for a given file after a successful read operation.
        /// </summary>
        /// <param name="info">The file info.</param>
        /// <param name="ct">A token to use to cancel this request.</param>
        /// <returns>A task to await.</returns>
        public async Task TryImplicitLockAsync(IFileSystemObjectInformation info, CancellationToken ct)
        {
            // A temporary id has no server identity yet, so locking is only attempted once it can
            // be resolved to a permanent entry.
            if (info.FileId.IsTemporaryId)
            {
                info = TryPromoteTemporaryEntry(info);
                if (info == null)
                {
                    return;
                }
            }

            var lockSuccess = await TryImplicitLockHelperAsync(info, ct).ConfigureAwait(false);

            if (!lockSuccess)
            {
                // Dropping Wanted on failure keeps a later unlock or cleanup from acting on a lock
                // that was never taken; Have is left untouched.
                ClearLockState(info, IImplicitLocker.LockState.Wanted);
            }
        }

        /// <summary>
        /// When a provider callback (e.g. Fetch/Notify) arrives with a temporary FileId, attempt to
        /// resolve it to a permanent identity via the dispatcher index. On success, the implicit lock
        /// entry keyed by the temporary ID is removed and its state is stitched onto the resolved permanent entry.
        /// </summary>
        /// <param name="tempInfo">The temporary-FileId info from the provider callback.</param>
        /// <returns>The resolved permanent FileId info, or null if no entry is tracked for it or the lookup
        /// did not resolve.</returns>
        private IFileSystemObjectInformation TryPromoteTemporaryEntry(IFileSystemObjectInformation tempInfo)
        {
            var tempKey = Key(tempInfo);
            if (!_implicitLocks.TryGetValue(tempKey, out var existing))
            {
                return null;
            }

            // The temporary entry's absolute path is the only link to the permanent identity, so
            // the lookup depends on it having been stored by SetLockState.
            var resolved = _dispatcher.GetLocallyTrackedFileInfo(existing.AbsolutePath.Value.ToFileSystemPath());
            if (resolved == null || resolved.FileId.IsTemporaryId)
            {
                _logger.Log(
                    LogType.Debug,
                    "Cannot acquire implicit lock: file has temporary ID and cannot be resolved '{RelativePath}'",
                    tempInfo.RelativePath.Value);

                return null;
            }

            // The permanent entry is written before the temporary one is removed, so there is
            // never a moment when neither key holds the state or process details.
            AddOrUpdateLockEntry(resolved, existing.AbsolutePath, existing.LockState, existing.ProcessId, existing.ProcessImagePath);
            _implicitLocks.TryRemove(tempKey, out _);

            return resolved;
        }

        private async Task<bool> TryImplicitLockHelperAsync(IFileSystemObjectInformation info, CancellationToken ct)
        {
            try
            {
                var lockInformation = _dispatcher.TryGetServerLockInformation(info);

                // If no server lock information we cannot obtain an implicit lock. Integrator may have
                // disabled implicit locking so anything else would be an exception, just return false.
                if (lockInformation == null)
                {
                    return false;
                }

                // Another user could have locked the file.
                if (lockInformation.LockStatus == FileLockStatus.LockedBySomeoneElse)
                {
                    return false;
                }

                // Only an unlocked file needs the implicit lock.
                if (lockInformation.LockStatus != FileLockStatus.Unlocked)
                {
                    // Any other status, such as already locked by this user, counts as success
                    // with no server call and no state change here.
                    return true;
                }

                var result = await _dispatcher.LockFileAsync(new Common.Contracts.FileSystem.Common.ExecutionContext(), info, ct, isImplicit: true).ConfigureAwait(false);

                if (result.LockStatus == FileLockStatus.LockedByCurrentUser)
                {
                    var key = Key(info);
                    // Have is only recorded when an entry already exists; a lock taken for an
                    // untracked file still returns true but is neither tracked, persisted nor
                    // shown as a property.
                    if (_implicitLocks.TryGetValue(key, out var existing))
                    {
                        // Passing null process info keeps the process id and path already stored,
                        // because updates never overwrite them.
                        SetLockState(info, existing.AbsolutePath, IImplicitLocker.LockState.Have, null);
                        TryPersistLock(info, existing.ProcessId, existing.ProcessImagePath);
                        await _propertyManager.SetLockStatusPropertyAsync(existing.AbsolutePath, result).ConfigureAwait(false);
                    }
                    return true;
                }

                return false;
            }
            catch (Exception ex) when (ex is ExpectedException || ex is CloudFileApiException)
            {
                return false;
            }
        }

        /// <summary>
        /// Add an item to the tracking list that it is open.
        /// </summary>
        /// <param name="info">The file info.</param>
        /// <param name="absolutePath">Absolute path for the file.</param>
        /// <param name="state">The state we want to set.</param>
        /// <param name="processInfo">The process which initiated the state change.</param>
        public void SetLockState(IFileSystemObjectInformation info, FilePath absolutePath, IImplicitLocker.LockState state, ProcessInfo processInfo)
        {
            // Without process info the id falls back to 0 and the path to null; these are what end
            // up in the persisted entry.
            AddOrUpdateLockEntry(info, absolutePath, state, processInfo?.ProcessId ?? 0, processInfo?.Path);
        }

        /// <summary>
        /// Adds or updates the implicit lock entry for the given file.
        /// If the entry already exists, merges the new <paramref name="state"/> into the existing tuple
        /// and keeps its process details. Otherwise creates a fresh entry.
        /// </summary>
        private void AddOrUpdateLockEntry(IFileSystemObjectInformation info, FilePath absolutePath, IImplicitLocker.LockState state, int processId, string processImagePath)
        {
            var key = Key(info);
            // States are OR-ed together, so adding Have to an entry holding Wanted gives Wanted |
            // Have; process details from the first add always win.
            _implicitLocks.AddOrUpdate(key,
                (LockState: state, Info: info, AbsolutePath: absolutePath, ProcessId: processId, ProcessImagePath: processImagePath),
                (_, existing) => (LockState: existing.LockState | state, Info: info, AbsolutePath: absolutePath, ProcessId: existing.ProcessId, ProcessImagePath: existing.ProcessImagePath));
        }

        /// <summary>
        /// Clear a lock state from the implicit lock tracking dictionary.
        /// </summary>
        /// <param name="info">The file info.</param>
        /// <param name="state">The state we want to remove.</param>
        public void ClearLockState(IFileSystemObjectInformation info, IImplicitLocker.LockState state)
        {
            var key = Key(info);
            if (_implicitLocks.TryGetValue(key, out var existing))
            {
                // TryUpdate compares against the value just read, so if another thread changed the
                // entry in between, this clear is silently skipped rather than overwriting that
                // change.
                _implicitLocks.TryUpdate(key, (LockState: existing.LockState & ~state, Info: existing.Info, AbsolutePath: existing.AbsolutePath, ProcessId: existing.ProcessId, ProcessImagePath: existing.ProcessImagePath), existing);
            }
        }

        /// <summary>
        /// Attempts to fetch the current state of an in flight implicit lock operation.
        /// </summary>
        /// <param name="info">The file info for the item to query.</param>
        /// <returns>Null if no item exists in our tracking dictionary, otherwise returns the current state.</returns>
        public IImplicitLocker.LockState? TryGetLockState(IFileSystemObjectInformation info)
        {
            var key = Key(info);
            if (!_implicitLocks.TryGetValue(key, out var data))
            {
                return null;
            }

            return data.LockState;
        }

        /// <summary>
        /// Returns all file information for entries that may be currently locked.
        /// </summary>
        /// <returns>Enumerable of matching locked items.</returns>
        public IEnumerable<IFileSystemObjectInformation> GetLockedEntries()
        {
            // Copied to a list so callers get a snapshot and are not enumerating the live
            // dictionary while it changes.
            return _implicitLocks.Values.Select(v => v.Info).ToList();
        }

        /// <summary>
        /// Check that the lock state is actually none and clear if so.
        /// </summary>
        /// <param name="info">The file information for the target.</param>
        public void ClearEntryIfLockStateIsNone(IFileSystemObjectInformation info)
        {
            var key = Key(info);
            if (_implicitLocks.TryGetValue(key, out var data) && data.LockState == IImplicitLocker.LockState.None)
            {
                // Removing by key and value only succeeds if the entry is unchanged since the
                // check, so a state set concurrently keeps the entry alive.
                _implicitLocks.TryRemove(new KeyValuePair<SyncObjectId, (IImplicitLocker.LockState LockState, IFileSystemObjectInformation Info, FilePath AbsolutePath, int ProcessId, string ProcessImagePath)>(key, data));
            }
        }

        /// <summary>
        /// Attempt to release an implicit lock for a given file after all locking conditions have been removed.
        /// </summary>
        /// <param name="info">The file information.</param>
        /// <param name="ct">The optional cancellation token.</param>
        public async Task TryImplicitUnlockAsync(IFileSystemObjectInformation info, CancellationToken ct)
        {
            var unlocked = await TryImplicitUnlockHelperAsync(info, ct).ConfigureAwait(false);

            if (unlocked)
            {
                // Have is cleared but Wanted stays; ClearEntryIfLockStateIsNone removes the entry
                // only once every flag is gone.
                ClearLockState(info, IImplicitLocker.LockState.Have);
            }
        }

        private void TryPersistLock(IFileSystemObjectInformation info, int processId, string processImagePath)
        {
            if (!_featureFlags.ImplicitLockPersistence)
            {
                return;
            }

            try
            {
                // The unlock-attempt time and count start as null and 0; RecordUnlockAttempt
                // updates them later.
                _implicitLockStore.Add(new ImplicitLockEntry(
                    info.FileId,
                    processId,
                    processImagePath,
                    DateTime.UtcNow,
                    null,
                    0));
            }
            catch (ImplicitLockStoreException ex)
            {
                // Store failures are only logged, so the in-memory lock stays valid even when it
                // cannot survive a restart.
                _logger.Log(LogType.Warning, ex, "Failed to persist implicit lock for '{UniqueId}'", info.FileId.UniqueId.Value);
            }
        }

        private void TryRemovePersistedLock(IFileSystemObjectInformation info)
        {
            if (!_featureFlags.ImplicitLockPersistence)
            {
                return;
            }

            try
            {
                _implicitLockStore.Remove(info.FileId);
            }
            catch (ImplicitLockStoreException ex)
            {
                _logger.Log(LogType.Warning, ex, "Failed to remove persisted implicit lock for '{UniqueId}'", info.FileId.UniqueId.Value);
            }
        }

        private void TryRecordUnlockAttempt(IFileSystemObjectInformation info)
        {
            if (!_featureFlags.ImplicitLockPersistence)
            {
                return;
            }

            try
            {
                _implicitLockStore.RecordUnlockAttempt(info.FileId, DateTime.UtcNow);
            }
            catch (ImplicitLockStoreException ex)
            {
                _logger.Log(LogType.Warning, ex, "Failed to record unlock attempt for '{UniqueId}'", info.FileId.UniqueId.Value);
            }
        }

        /// <summary>
        /// Restores persisted implicit locks by adding them back to the in-memory dictionary.
        /// Returns the absolute paths of restored locks so the caller can trigger hydration.
        /// </summary>
        /// <param name="subscriptionWorkspacePath">When non-null, only restore locks whose file path is under this subscription folder.</param>
        /// <returns>Absolute paths of the files whose locks were restored.</returns>
        public IReadOnlyList<FilePath> RestorePersistedLocks(FolderPath subscriptionWorkspacePath = null)
        {
            if (!_featureFlags.ImplicitLockPersistence)
            {
                // With persistence off, nothing was ever stored, so an empty list is returned
                // rather than reading the store.
                return Array.Empty<FilePath>();
            }

            IReadOnlyList<ImplicitLockEntry> entries;
            try
            {
                entries = _implicitLockStore.GetAll();
            }
            catch (ImplicitLockStoreException ex)
            {
                _logger.Log(LogType.Warning, ex, "Failed to load persisted implicit locks");
                return Array.Empty<FilePath>();
            }

            var restoredPaths = new List<FilePath>();
            foreach (var entry in entries)
            {
                var path = TryRestoreEntry(entry, subscriptionWorkspacePath);
                if (path != null)
                {
                    restoredPaths.Add(path);
                }
            }

            return restoredPaths;
        }

        /// <summary>
        /// Attempts to restore a single persisted lock entry.
        /// </summary>
        /// <returns>The absolute path of the restored file, or null if it could not be restored.</returns>
        private FilePath TryRestoreEntry(ImplicitLockEntry entry, FolderPath subscriptionFilter)
        {
            try
            {
                // An entry already tracked in memory is left alone so its current state is not
                // replaced with Wanted | Have.
                if (_implicitLocks.ContainsKey(entry.FileSystemId.UniqueId))
                {
                    return null;
                }

                var info = _dispatcher.GetLocalItemByFileSystemId(entry.FileSystemId);
                if (info != null)
                {
                    // The path is rebuilt from the workspace root and the relative path, because
                    // the persisted entry stores only the file id and process details.
                    var fullPath = new FilePath(Path.Combine(_driveSettings.WorkspaceLocation.Value, info.RelativePath.Value));
                    if (subscriptionFilter != null && !Autodesk.Common.IO.Directory.IsDescendentOf(fullPath.Value, subscriptionFilter.Value))
                    {
                        return null;
                    }
                    // Both flags are set because the server lock is assumed still held from before
                    // the restart, and the file is treated as wanted until it is closed.
                    SetLockState(info, fullPath, IImplicitLocker.LockState.Wanted | IImplicitLocker.LockState.Have, null);
                    return fullPath;
                }

                _logger.Log(LogType.Debug, "Removing unresolvable persisted lock for '{UniqueId}'", entry.FileSystemId.UniqueId.Value);
                // Only ids that no longer resolve to a local item are purged; filtered-out or
                // failing entries stay in the store for a later restore.
                TryRemoveStaleEntry(entry.FileSystemId);
                return null;
            }
            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                _logger.Log(LogType.Warning, ex, "Failed to restore persisted lock for '{UniqueId}'", entry.FileSystemId.UniqueId.Value);
                return null;
            }
        }

        private void TryRemoveStaleEntry(Melvitia.FileSystem.Common.Contracts.FileSystemId fileSystemId)
        {
            try
            {
                _implicitLockStore.Remove(fileSystemId);
            }
            catch (ImplicitLockStoreException ex)
            {
                _logger.Log(LogType.Warning, ex, "Failed to remove unresolvable persisted lock for '{UniqueId}'", fileSystemId.UniqueId.Value);
            }
        }

        private async Task<bool> TryImplicitUnlockHelperAsync(IFileSystemObjectInformation info, CancellationToken ct)
        {
            try
            {
                var key = Key(info);

                // If we don't have the entry in our list we don't need to unlock.
                if (!_implicitLocks.TryGetValue(key, out var existing))
                {
                    // An untracked file needs no server unlock, so it reports success and the
                    // caller clears Have.
                    return true;
                }

                // Check if the file is hydrated, if not we should not unlock
                using (var placeholder = _placeholderFactory.TryOpenPlaceholder(existing.AbsolutePath))
                {
                    if (placeholder != null)
                    {
                        var attributes = placeholder.GetPlaceholderAttributes();
                        // A placeholder that is not pinned makes the method report failure, so
                        // Have stays set and no server unlock happens; a missing placeholder skips
                        // this check.
                        if (!attributes.HasFlag(PlaceholderAttributes.Pinned))
                        {
                            return false;
                        }
                    }
                }

                // The attempt is recorded before the server call, so a crash during the unlock
                // still leaves a trace in the store.
                TryRecordUnlockAttempt(info);

                var result = await _dispatcher.UnlockFileAsync(new Common.Contracts.FileSystem.Common.ExecutionContext(), info, ct, isImplicit: true).ConfigureAwait(false);
                TryRemovePersistedLock(info);
                await _propertyManager.SetLockStatusPropertyAsync(existing.AbsolutePath, result).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex) when (ex is ExpectedException || ex is CloudFileApiException)
            {
                // Expected and Cloud Files failures count as unlocked so Have is cleared; the
                // persisted entry is only removed after UnlockFileAsync returns.
                return true;
            }
        }
    }
}
