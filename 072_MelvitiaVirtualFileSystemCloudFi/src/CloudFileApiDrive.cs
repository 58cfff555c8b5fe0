/*
 * Manages a sync-root-backed drive on top of an IMountedDrive. InitializeAsync first registers the
 * sync root, which checks the workspace folder, copies the icon, and either registers or refreshes
 * property definitions. It then starts the engine. Drive-start and connectivity events launch a
 * background scan that hydrates and then dehydrates placeholders. Workspace-scan and
 * startup-scan-settled signals restore persisted implicit locks into the lock tracker, and
 * dismount and shutdown stop the engine through tasks attached to the event args. _engineStarted,
 * guarded by _engineLock, gates both scanning and stopping, and _scannerLock guards the one
 * cancellation source that each new scan replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudFileApi;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using Nito.AsyncEx;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using IFileSystemUtils = Melvitia.Common.Utilities.Interfaces.IFileSystemUtils;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Represents a virtual drive implemented using the CloudFilesApi.
    /// Similar in contract to IMountedDrive, but limited to the operations required to manage the CloudFileApi drive.
    /// Use on its own isn't supported. Should only be used through scoped DI, through a session manager.
    /// </summary>
    internal class CloudFileApiDrive
    {
        private readonly ICloudFileApiDriveSettings _settings;
        private readonly IMountedDrive _drive;
        private readonly IRegistrarInternal _registrar;
        private readonly IReadOnlyCustomPropertyManager _propertyManager;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ISyncRootIconStore _iconStore;
        private readonly ILogger _logger;
        private readonly IPlaceholderFactory _placeholderFactory;
        private readonly ICloudFileConnectivityManager _connectivityManager;
        private readonly IRequiredHydrationsAndDehydrationsWorkspaceScanner _workspaceScanner;
        private readonly ISyncCompletionRouterCfapiFactory _syncCompletionRouterCfapiFactory;
        private readonly IEngineProvider _engineProvider;
        private readonly IImplicitLockManager _implicitLockManager;
        private readonly ILockTracker _lockTracker;

        /// <summary>
        /// True from a successful _engineProvider.Start until StopEngineAsync clears it. It is read
        /// and written only under _engineLock, and no scan is launched while it is false.
        /// </summary>
        private bool _engineStarted;
        private readonly object _engineLock = new();

        private readonly object _scannerLock = new();
        /// <summary>
        /// Null before the first scan and after CancelScannerTask. Otherwise it belongs to the most
        /// recently launched scan, which may already have finished.
        /// </summary>
        private CancellationTokenSource? _scannerCancelToken;

        public CloudFileApiDrive(ICloudFileApiDriveSettings settings, IMountedDrive drive,
            IRegistrarInternal registrar, IReadOnlyCustomPropertyManager propertyManager,
            IEngineProvider engineProvider, IPlaceholderFactory placeholderFactory, ICloudFileConnectivityManager connectivityManager,
            IRequiredHydrationsAndDehydrationsWorkspaceScanner workspaceScanner, IFileSystem fileSystem,
            IFileSystemUtils fileSystemUtils, ISyncRootIconStore iconStore, ISyncCompletionRouterCfapiFactory syncCompletionRouterCfapiFactory,
            IImplicitLockManager implicitLockManager, ILockTracker lockTracker, ILogger logger)
        {
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(registrar, nameof(registrar));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(engineProvider, nameof(engineProvider));
            Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(fileSystemUtils, nameof(fileSystemUtils));
            Check.IsNotNull(iconStore, nameof(iconStore));
            Check.IsNotNull(syncCompletionRouterCfapiFactory, nameof(syncCompletionRouterCfapiFactory));
            Check.IsNotNull(implicitLockManager, nameof(implicitLockManager));
            Check.IsNotNull(lockTracker, nameof(lockTracker));
            Check.IsNotNull(logger, nameof(logger));

            _settings = settings;
            _drive = drive;
            _registrar = registrar;
            _propertyManager = propertyManager;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _iconStore = iconStore;
            _logger = logger.CreateContextLogger("CloudFileApiDrive");
            _engineProvider = engineProvider;
            _placeholderFactory = placeholderFactory;
            _connectivityManager = connectivityManager;
            _workspaceScanner = workspaceScanner;
            _syncCompletionRouterCfapiFactory = syncCompletionRouterCfapiFactory;
            _implicitLockManager = implicitLockManager;
            _lockTracker = lockTracker;

            // These handlers keep this instance reachable from the drive. StopEngineAsync removes
            // the two lock-restore handlers, but the start, dismount and shutdown handlers stay
            // attached.
            drive.DriveDismounted += Drive_DriveDismounted;
            drive.DriveShutdown += Drive_DriveShutdown;
            drive.DriveStarted += Drive_DriveStarted;
            drive.WorkspaceScanApplied += Drive_WorkspaceScanApplied;
            drive.StartupScanSettled += Drive_StartupScanSettled;

            // Removed only on dismount, so after a plain shutdown, connectivity changes still
            // reach RunScannerTask, which then returns because _engineStarted is false.
            _connectivityManager.CanSyncStatusChanged += OnOnlineStatusChanged;
        }

        /// <summary>
        /// Recomputed through the registrar on every access rather than cached, so RegisterAsync
        /// and DeInitialize each ask for it again.
        /// </summary>
        public string SyncRootId => GenerateSyncRootId();

        /// <summary>
        /// Registration runs before the engine starts. If RegisterAsync throws, StartCfapiEngine is
        /// never reached and _engineStarted stays false.
        /// </summary>
        public async Task InitializeAsync()
        {
            await RegisterAsync().ConfigureAwait(false);
            StartCfapiEngine();
        }

        private void RestorePersistedImplicitLocks(FolderPath? subscriptionWorkspacePath)
        {
            // Each path the manager restores is marked as locked in the tracker, one UpdateLocks
            // call per file.
            foreach (var filePath in _implicitLockManager.RestorePersistedLocks(subscriptionWorkspacePath))
            {
                _lockTracker.UpdateLocks(filePath.Value, true);
            }
        }

        private void Drive_WorkspaceScanApplied(FolderPath subscriptionPath)
        {
            // Limited to the subscription that was just scanned. The path is passed again as the
            // log argument so a failure names it.
            TryRestorePersistedImplicitLocks(subscriptionPath, "Failed to restore persisted implicit locks for '{Path}'", subscriptionPath.Value);
        }

        /// <summary>
        /// Restores persisted implicit locks for every subscription once the drive's startup scan has settled.
        /// </summary>
        private void Drive_StartupScanSettled()
        {
            TryRestorePersistedImplicitLocks(null, "Failed to restore persisted implicit locks on startup-scan-settled signal");
        }

        /// <summary>
        /// Restores persisted implicit locks for either a single subscription (when <paramref name="subscriptionWorkspacePath"/>
        /// is supplied, i.e. the <c>WorkspaceScanApplied</c> path) or every subscription (when it is <c>null</c>, the
        /// startup-scan-settled path).
        ///
        /// Only exceptions that fall outside the known programming-bug taxonomy are caught and logged: the rest is deliberately
        /// allowed to propagate so that a genuine programming error is not masked.
        /// </summary>
        private void TryRestorePersistedImplicitLocks(FolderPath? subscriptionWorkspacePath, string errorMessage, params object[] args)
        {
            // Exceptions classed as known programming errors escape to the raising drive event.
            // All others are only logged.
            try
            {
                RestorePersistedImplicitLocks(subscriptionWorkspacePath);
            }
            catch (Exception ex) when (!ex.IsKnownProgrammingException())
            {
                // Best-effort: a restore failure is logged rather than propagated.
                _logger.Log(LogType.Warn, ex, errorMessage, args);
            }
        }

        private void OnOnlineStatusChanged(object? sender, CanSyncStatusChangedEventArgs e)
        {
            // Going offline (CanSync false) cancels any running scan without starting a new one.
            // Coming online restarts the scan from scratch.
            RunScannerTask(e.CanSync);
        }

        private void RunScannerTask(bool online)
        {
            // When the UseScanning setting is true, the method returns at once, and neither
            // cancellation nor a new scan happens here.
            if (_settings.UseScanning)
            {
                return;
            }

            // Read before taking _engineLock. A null location later skips the scan.
            var workspaceLocation = _drive.GetWorkspaceLocation();

            lock (_engineLock)
            {
                // Nothing is scanned before StartCfapiEngine succeeds or after StopEngineAsync,
                // because both change the flag under this same lock.
                if (!_engineStarted || workspaceLocation is null)
                {
                    return;
                }

                // Kick off the scanner
                lock (_scannerLock)
                {
                    // Monitor locks are re-entrant, so CancelScannerTask can take _scannerLock
                    // again on this thread. The previous scan's token is cancelled before a new
                    // source replaces it.
                    CancelScannerTask();

                    if (online)
                    {
                        // A fresh source for each scan, so cancelling one run never affects a
                        // later one.
                        _scannerCancelToken = new CancellationTokenSource();
                        var ct = _scannerCancelToken.Token;

                        // The scan runs on the thread pool and is not awaited here, so the event
                        // handler returns while scanning continues. Cancellation exceptions from
                        // the task are filtered out before it is passed on.
                        Task.Run(() => ScanAndProcessPlaceholdersAsync(workspaceLocation, ct)).IgnoreCancellationException()
                            .AwaitTaskToPropagateExceptions();
                    }
                }
            }
        }

        /// <summary>
        /// Hydration fully completes before dehydration starts. A failed scan skips both, and a
        /// CloudFileApiException during hydration is logged inside HydratePlaceholdersAsync, so
        /// dehydration still runs.
        /// </summary>
        private async Task ScanAndProcessPlaceholdersAsync(FolderPath workspaceLocation, CancellationToken ct)
        {
            if (!TryScanWorkspace(workspaceLocation, ct,
                    out var requiredHydrations, out var requiredDehydrations))
            {
                return;
            }

            await HydratePlaceholdersAsync(requiredHydrations, ct).ConfigureAwait(false);
            await DehydratePlaceholdersAsync(requiredDehydrations, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Only file-system access exceptions are turned into a false result. Any other exception,
        /// including one raised by cancellation, propagates out of the scan task.
        /// </summary>
        private bool TryScanWorkspace(FolderPath workspaceLocation, CancellationToken ct, out IEnumerable<FilePath> requiredHydrations, out IEnumerable<FilePath> requiredDehydrations)
        {
            try
            {
                // The performance log is disposed when the try block exits, so it times just the
                // scanner call.
                using var _ = _logger.CreatePerformanceLog(LogType.Debug, "Scanning workspace for required hydrations and dehydrations in " +
                    "{WorkspaceLocation}", workspaceLocation.Value);
                (requiredHydrations, requiredDehydrations) = _workspaceScanner.ScanForRequiredHydrationsAndDehydrations(workspaceLocation, ct);
                return true;
            }
            catch (Exception ex) when (IsFileSystemAccessException(ex))
            {
                _logger.Log(LogType.Warn, ex, "Exception during workspace scan in {WorkspaceLocation}.", workspaceLocation.Value);
                // Empty arrays satisfy the out parameters on the failure path. Callers still rely
                // on the false return to skip processing.
                requiredHydrations = Array.Empty<FilePath>();
                requiredDehydrations = Array.Empty<FilePath>();
                return false;
            }
        }

        /// <summary>
        /// Shared by scanning, workspace enumeration and icon copying to decide which failures are
        /// wrapped or logged instead of rethrown unchanged.
        /// </summary>
        private static bool IsFileSystemAccessException(Exception ex) =>
            ex is IOException or UnauthorizedAccessException or System.Security.SecurityException;

        private async Task HydratePlaceholdersAsync(IEnumerable<FilePath> requiredHydrations, CancellationToken ct)
        {
            try
            {
                var hydrationOptions = new HydrationOptions { CheckPinnedStatus = true };
                // Only CloudFileApiException is caught around the whole batch, so one such failure
                // abandons the rest of this batch but not the dehydration that follows.
                await _placeholderFactory
                    .HydratePlaceholdersAsync(requiredHydrations, hydrationOptions, ct)
                    .ConfigureAwait(false);
            }
            catch (CloudFileApiException ex)
            {
                _logger.Log(LogType.Warn, ex, "Exception occurred while hydrating a placeholder: {message}", ex.Message);
            }
        }

        private async Task DehydratePlaceholdersAsync(IEnumerable<FilePath> requiredDehydrations, CancellationToken ct)
        {
            try
            {
                var dehydrationOptions = new DehydrationOptions { CheckOffline = true };
                await _placeholderFactory.DehydratePlaceholdersAsync(requiredDehydrations,
                    dehydrationOptions, ct).ConfigureAwait(false);
            }
            catch (CloudFileApiException ex)
            {
                _logger.Log(LogType.Warn, ex, "Exception occurred while dehydrating a placeholder: {message}", ex.Message);
            }
        }

        /// <summary>
        /// Cancel, then dispose, then clear, so a second call finds null and does nothing. The lock
        /// is re-entrant when reached from RunScannerTask.
        /// </summary>
        private void CancelScannerTask()
        {
            lock (_scannerLock)
            {
                _scannerCancelToken?.Cancel();
                _scannerCancelToken?.Dispose();
                _scannerCancelToken = null;
            }
        }

        private void Drive_DriveStarted(object? sender, DriveEventArgs e)
        {
            // Uses the connectivity state at the moment of the start event, so a drive that starts
            // while offline scans only after the next online change.
            RunScannerTask(_connectivityManager.CanSync);
        }

        private void Drive_DriveDismounted(object? sender, DriveEventArgs e)
        {
            // The stop work is attached to the event args as a dependent task rather than awaited,
            // so the handler returns immediately.
            e.AddDependentTask(OnDriveDismountedAsync());
        }

        private void Drive_DriveShutdown(object? sender, DriveEventArgs e)
        {
            e.AddDependentTask(OnDriveShutdownAsync());
        }

        private async Task OnDriveDismountedAsync()
        {
            // The engine is stopped before connectivity is unsubscribed and the scan cancelled.
            // Unlike shutdown, dismount also ends connectivity-driven scanning.
            await StopEngineAsync(nameof(Drive_DriveDismounted)).ConfigureAwait(false);

            _connectivityManager.CanSyncStatusChanged -= OnOnlineStatusChanged;
            CancelScannerTask();
        }

        private async Task OnDriveShutdownAsync()
        {
            await StopEngineAsync(nameof(Drive_DriveShutdown)).ConfigureAwait(false);
        }

        private async Task StopEngineAsync(string context)
        {
            // Unsubscribed first, so workspace-scan and startup signals that arrive during or
            // after shutdown no longer restore locks.
            _drive.WorkspaceScanApplied -= Drive_WorkspaceScanApplied;
            _drive.StartupScanSettled -= Drive_StartupScanSettled;

            // Awaited outside _engineLock, because C# does not allow await inside a lock block.
            await _implicitLockManager.ShutdownAsync().ConfigureAwait(false);

            lock (_engineLock)
            {
                if (_engineStarted)
                {
                    TryStopEngine(context);
                    // Cleared even when TryStopEngine logged a CloudFileApiException, so a second
                    // stop call does not retry. Any other exception from Stop leaves the flag
                    // true.
                    _engineStarted = false;
                }
            }
        }

        private void TryStopEngine(string context)
        {
            try
            {
                _engineProvider.Stop();
            }
            catch (CloudFileApiException ex)
            {
                _logger.Log(LogType.Warn, ex, "Exception while stopping engine during {Context}.", context);
            }
        }

        /// <summary>
        /// Example: the id is registered but the workspace folder was deleted. The stale root is
        /// unregistered, isRegistered becomes false, the folder is recreated, the emptiness check
        /// passes, the icon is copied and a full registration runs.
        /// </summary>
        internal async Task RegisterAsync()
        {
            ThrowIfDriveWorkspaceHasBadItems();

            var workspaceLocation = _drive.GetWorkspaceLocation();

            // Counts as registered if either the sync-root id or the workspace path is already
            // known to the registrar.
            var isRegistered = await IsRegisteredAsync(SyncRootId, workspaceLocation, _drive.Settings.Name);

            if (isRegistered && !_fileSystem.DirectoryExists(workspaceLocation))
            {
                _logger.Log(LogType.Error,
                    "Detected existing sync root without an associated workspace location. " +
                    "Recreating the sync root at {workspaceLocation}", workspaceLocation.Value);
                DeInitialize();
                isRegistered = false;
            }

            if (!isRegistered)
            {
                _fileSystem.CreateDirectory(workspaceLocation);
                // A freshly created folder is empty. A pre-existing non-empty one is rejected
                // unless AllowSyncRootReregistration is set.
                if (!_fileSystemUtils.IsDirectoryEmpty(workspaceLocation) && !_settings.AllowSyncRootReregistration)
                {
                    _logger.Log(LogType.Debug, "{WorkspaceLocation} is not empty despite the sync root being unregistered", workspaceLocation.Value);
                    throw new UnableToRegisterDriveNotEmptyException($"{workspaceLocation} is not empty despite the sync root being unregistered",
                        null, workspaceLocation);
                }

                // The icon is copied before registering, because the registrar is given the copied
                // file's path rather than the original IconPath.
                var iconFilepath = CopyIconToStableLocation(workspaceLocation);

                await RegistrarRegisterAsync(
                    SyncRootId, workspaceLocation, _drive.Settings.Name, iconFilepath, _propertyManager)
                        .ConfigureAwait(false);
            }
            else
            {
                // An existing registration is kept, and only its custom property definitions are
                // refreshed from the property manager.
                UpdateCustomPropertyDefinitions(SyncRootId, _propertyManager, workspaceLocation);
            }
        }

        private void ThrowIfDriveWorkspaceHasBadItems()
        {
            var workspacePath = _drive.GetWorkspaceLocation();

            if (!_fileSystem.DirectoryExists(workspacePath))
            {
                // A missing workspace folder has no items to reject. RegisterAsync creates it
                // later.
                return; // Never existed means it's not an issue.
            }

            // Looks at most two levels deep and drops any entry named desktop.ini in any letter
            // case. Example: a workspace holding only Desktop.INI yields an empty array and passes
            // both checks.
            var items = GetSubDirectoriesAndFiles(workspacePath, 2)
                    .Where(p => !Path.GetFileName(p).Equals("desktop.ini", StringComparison.OrdinalIgnoreCase))
                    .Select(p => p.ToFileSystemPath())
                    .ToArray();

            // When drive has data we can leave it as is, needed to support sync root reregistration
            if (items.Any() && !_drive.HasExistingData())
            {
                _logger.Log(LogType.Debug,
                    "{WorkspaceLocation} is not empty despite the drive not having data",
                    workspacePath.Value);
                throw new UnableToRegisterDriveNotEmptyException(
                    $"{workspacePath} is not empty despite the drive not having data", null, workspacePath);
            }

            // Check workspace isn't containing items outside the root
            var badItems = items.Where(actualItem => !_drive.IsPathValidUnderRoot(actualItem)).ToArray();
            // The not-empty check above throws first, so this check only runs when the drive
            // reports existing data or nothing was found. Each bad item that opens as a
            // placeholder is pinned as excluded before the exception, which carries all bad items,
            // is thrown. Items that are not placeholders are skipped.
            if (badItems.Any())
            {
                foreach (var item in badItems)
                {
                    using var placeholder = _placeholderFactory.TryOpenPlaceholder(item.Value);
                    if (placeholder is null)
                    {
                        continue;
                    }

                    // Mark bad item as excluded
                    placeholder.SetPinStateToExcluded();
                }

                _logger.Log(LogType.Debug, "{WorkspaceLocation} contains unexpected items", workspacePath.Value);
                throw new UnableToRegisterDriveUnexpectedItemsException(
                    $"{workspacePath} contains unexpected items", null, workspacePath, badItems);
            }
        }

        private IEnumerable<string> GetSubDirectoriesAndFiles(FolderPath workspaceLocation, int maxDepth = int.MaxValue)
        {
            try
            {
                // Only file-system access failures are wrapped as UnableToRegisterDriveException
                // with the original as inner exception. Everything else propagates unchanged.
                return _fileSystem.GetSubDirectoriesAndFiles(workspaceLocation, maxDepth);
            }
            catch (Exception ex) when (IsFileSystemAccessException(ex))
            {
                _logger.Log(LogType.Debug, "Unable to get subdirectories and files for {WorkspaceLocation}",
                    workspaceLocation.Value);
                throw new UnableToRegisterDriveException(
                    $"Unable to get subdirectories and files for {workspaceLocation}", ex, workspaceLocation);
            }
        }

        internal async Task<bool> IsRegisteredAsync(string syncRootId, FolderPath workspaceLocation, string driveName)
        {
            // The id lookup is synchronous and checked first. The asynchronous path lookup runs
            // only when the id is unknown.
            var cloudExIsRegistered = _registrar.IsRegisteredId(syncRootId);
            if (cloudExIsRegistered)
            {
                _logger.Log(LogType.Info, "{Name} is already registered by its sync root id", driveName);
                return true;
            }

            var pathIsRegistered = await _registrar.IsRegisteredPathAsync(workspaceLocation);
            if (pathIsRegistered)
            {
                _logger.Log(LogType.Info, "{Name} is already registered by its folder location", driveName);
                return true;
            }

            _logger.Log(LogType.Info, "{Name} is not registered.", driveName);
            return false;
        }

        /// <summary>
        /// Repeated calls are harmless: once the flag is set, later calls return at once. The flag
        /// is set right after Start, so StopEngineAsync will still stop the engine if router
        /// creation then throws. Every failure is logged with the workspace path and rethrown.
        /// </summary>
        private void StartCfapiEngine()
        {
            lock (_engineLock)
            {
                if (_engineStarted)
                {
                    return;
                }

                try
                {
                    _engineProvider.Start();
                    _engineStarted = true;
                    _syncCompletionRouterCfapiFactory.CreateRouter();
                }
                catch (Exception ex)
                {
                    var workspaceLocation = _drive.GetWorkspaceLocation();

                    _logger.Log(LogType.Error, ex, "Unable to start virtual file system engine for {Path}", workspaceLocation.Value);
                    throw;
                }
            }
        }

        private FilePath CopyIconToStableLocation(FolderPath workspaceLocation)
        {
            try
            {
                // Keyed by the drive's Id setting. Only file-system access failures are wrapped,
                // and other exceptions pass through.
                var iconFilepath = _iconStore.CopyToStableLocation(_drive.Settings.Id, _drive.Settings.IconPath);

                return iconFilepath;
            }
            catch (Exception ex) when (IsFileSystemAccessException(ex))
            {
                throw new UnableToRegisterDriveException(
                    $"Failed to copy drive icon for {workspaceLocation}", ex, workspaceLocation);
            }
        }

        private async Task RegistrarRegisterAsync(string syncRootId, FolderPath path, string displayName, FilePath iconPath, IReadOnlyCustomPropertyManager propertyManager)
        {
            try
            {
                // A CloudFileApiException is rethrown as UnableToRegisterDriveException with the
                // same message, the original as inner exception, and the workspace path.
                await _registrar.RegisterAsync(
                            syncRootId, path, displayName, iconPath, propertyManager).ConfigureAwait(false);
            }
            catch (CloudFileApiException ex)
            {
                _logger.Log(LogType.Error, ex, "Failed to register virtual file system for {Name}", _drive.Settings.Name);
                throw new UnableToRegisterDriveException(ex.Message, ex, path);
            }
        }

        private void UpdateCustomPropertyDefinitions(string syncRootId, IReadOnlyCustomPropertyManager propertyManager, FolderPath drivePath)
        {
            try
            {
                // Failures are mapped the same way as registration, so RegisterAsync callers see
                // one exception type for both branches.
                _registrar.UpdateCustomPropertyDefinitions(syncRootId, propertyManager);
            }
            catch (CloudFileApiException ex)
            {
                _logger.Log(LogType.Error, ex, "Failed to update custom property definitions for {Name}", _drive.Settings.Name);
                throw new UnableToRegisterDriveException(ex.Message, ex, drivePath);
            }
        }

        /// <summary>
        /// Also called by RegisterAsync to drop a sync root whose workspace folder is missing. Only
        /// CloudFileApiException is translated, into UnableToUnregisterDriveException with the
        /// workspace path.
        /// </summary>
        public void DeInitialize()
        {
            try
            {
                _registrar.UnRegister(SyncRootId);
            }
            catch (CloudFileApiException ex)
            {
                var drivePath = _drive.GetWorkspaceLocation();

                _logger.Log(LogType.Error, ex, "Failed to unregister virtual file system for {Name}", _drive.Settings.Name);
                throw new UnableToUnregisterDriveException(ex.Message, ex, drivePath);
            }
        }

        private string GenerateSyncRootId()
        {
            // The drive's ImmutableUniqueId is the only input passed to the registrar.
            return _registrar.GenerateSyncRootId(_drive.Settings.ImmutableUniqueId);
        }
    }
}
