/*
 * Serves automation requests against a running sync client: each public method either acts on a
 * drive, a subscription or the server, or waits for a notification and then checks the outcome.
 * Most waits hand a predicate to the notification waiter through WaitForEventAsync, then confirm
 * the item in the drive's local database, on the server through the drive type's remote file
 * system, and in a sync status derived from placeholder data. Scan results and drive pause handles
 * persist between calls, so a scan must precede its fix and a pause its unpause. Performance
 * tracing collects started activities into a graph between StartPerformanceTraceAsync and
 * EndPerformanceTraceAsync.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.FeatureFlags;
using Melvitia.Core;
using Melvitia.Core.ConflictManagement;
using Melvitia.Core.ConflictManagement.ConflictResolutions;
using Melvitia.Core.Drive;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Notifications;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;
using DesktopConnector.Automation.Sdk.Proxies;
using Grpc.Core;
using MediatR;
using SyncEngine.Model;
using IPlaceholderFactory = CloudFileApi.IPlaceholderFactory;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using File = System.IO.File;
using Directory = System.IO.Directory;

namespace DesktopConnector.Automation.Sdk.Server
{
    internal sealed class AutomationServerImplementation
    {
        /// <summary>
        /// Finds the mounted drive for a path, type or instance id; nearly every validation starts
        /// here to reach the drive's local database and settings.
        /// </summary>
        private readonly IDriveSelector _driveSelector;
        /// <summary>
        /// Maps a drive type to the remote file system used for the server-side existence, deletion
        /// and upload calls.
        /// </summary>
        private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
        private readonly IAutomationSubscriptionManager _subscriptionManager;
        /// <summary>
        /// Source of every wait in this class; predicates passed to it are evaluated per
        /// notification and the wait ends on the first true result.
        /// </summary>
        private readonly INotificationWaiter _notificationWaiter;
        /// <summary>
        /// Opens placeholders so ValidateLocalSyncStatus can tell cloud-managed items from plain
        /// local files.
        /// </summary>
        private readonly IPlaceholderFactory _placeholderFactory;
        private readonly IFeatureFlags _featureFlags;
        private readonly IFolderMonitorController _folderMonitorController;
        /// <summary>
        /// Picked from the injected troubleshooting sources in the constructor; only the scan
        /// source is used, by ScanForLocalChangesAsync.
        /// </summary>
        private readonly ITroubleshootingSource _localScanTroubleshootingSource;
        private readonly ILocalActivityTracker _localActivityTracker;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly IJobProcessor _jobProcessor;
        /// <summary>
        /// Its ScanNeeded flag is checked before and after waiting in WaitForAutomaticScansAsync
        /// and is returned as-is by IsScanNeededAsync.
        /// </summary>
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;

        /// <summary>
        /// Scan results kept between ScanForLocalChangesAsync and FixScannedLocalChangesAsync,
        /// keyed by the GUID string returned to the caller; ids match case-insensitively. Each new
        /// scan disposes and clears all earlier entries, so only the latest id stays valid.
        /// </summary>
        private readonly Dictionary<string, IScanTroubleshootingCategory> _scanResults = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Guid, IDisposable> _drivePauseObjects = new(); // dict of drive IDs -> IDisposables (pause objects) that the automation framework has paused

        /// <summary>
        /// Guards _graph, _activities, _isCollectingPerformanceData and _rootActivity, which are
        /// touched both by the activity listener callback and by the trace start and end methods.
        /// </summary>
        private readonly object _perfLock = new object();
        /// <summary>
        /// Parent-to-child graph of activities seen during a trace; replaced with a fresh instance
        /// on each StartPerformanceTraceAsync rather than cleared.
        /// </summary>
        private Graph<Activity> _graph = new Graph<Activity>();
        /// <summary>
        /// Activities seen during the current trace keyed by Activity.Id, used by OnActivityStarted
        /// to find a newly started activity's parent.
        /// </summary>
        private readonly Dictionary<string, Activity> _activities = new Dictionary<string, Activity>(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// Set only after the root activity is stored in StartPerformanceTraceAsync and cleared
        /// first thing in EndPerformanceTraceAsync; OnActivityStarted ignores everything while it
        /// is false.
        /// </summary>
        private bool _isCollectingPerformanceData;
        /// <summary>
        /// Activity that is current right after the performance log is created; its Duration
        /// becomes the reported test duration.
        /// </summary>
        private Activity? _rootActivity;

        private readonly ILogger _logger;
        private readonly IActivityContextCarrier _activityContextCarrier;
        /// <summary>
        /// Created per trace in StartPerformanceTraceAsync and disposed at the start of
        /// EndPerformanceTraceAsync, before the root activity's duration is read.
        /// </summary>
        private IPerformanceLog? _performanceLog;
        private readonly IAnalytics _analytics;
        private readonly ICWProjectProvider _cwProjectProvider;
        /// <summary>
        /// Receives the test name, trace id, commit value and rounded duration at the end of each
        /// performance trace, alongside the analytics event.
        /// </summary>
        private readonly IPerformanceTestMetricsRecorder _performanceTestMetricsRecorder;

        // Default timeout for SubscribeProject validation (waiting for SubscriptionAdded)
        private static readonly TimeSpan DefaultSubscribeValidationTimeout = TimeSpan.FromMinutes(2);
        // Timeout when waiting for initial subscription sync completion (can involve full data sync on first syncs)
        private static readonly TimeSpan InitialSyncValidationTimeout = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Stores the injected services and registers an activity listener. Enumerable.First throws
        /// if no ScanTroubleshootingSource is among troubleshootingSources, so construction fails
        /// without one.
        /// </summary>
        public AutomationServerImplementation(
            IDriveSelector driveSelector,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            IAutomationSubscriptionManager subscriptionManager,
            INotificationWaiter notificationWaiter,
            IPlaceholderFactory placeholderFactory,
            IFeatureFlags featureFlags,
            IFolderMonitorController folderMonitorController,
            ILocalActivityTracker localActivityTracker,
            IModalActivityWriter modalActivityWriter,
            IEnumerable<ITroubleshootingSource> troubleshootingSources,
            IJobProcessor jobProcessor,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            ILogger logger,
            IActivityContextCarrier activityContextCarrier,
            IAnalytics analytics,
            ICWProjectProvider cwProjectProvider,
            IPerformanceTestMetricsRecorder performanceTestMetricsRecorder)
        {
            _driveSelector = driveSelector;
            _remoteFileSystemResolver = remoteFileSystemResolver;
            _subscriptionManager = subscriptionManager;
            _notificationWaiter = notificationWaiter;
            _placeholderFactory = placeholderFactory;
            _featureFlags = featureFlags;
            _folderMonitorController = folderMonitorController;
            _localScanTroubleshootingSource = troubleshootingSources.First(s => s is ScanTroubleshootingSource);
            _localActivityTracker = localActivityTracker;
            _modalActivityWriter = modalActivityWriter;
            _jobProcessor = jobProcessor;
            _logger = logger;
            _activityContextCarrier = activityContextCarrier;
            _analytics = analytics;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;
            _cwProjectProvider = cwProjectProvider;
            _performanceTestMetricsRecorder = performanceTestMetricsRecorder;

            // The listener subscribes to a single named activity source; sampling returns AllData
            // so activities from it are created and recorded, and only starts are handled because
            // the graph is built from parent links known at start time.
            ActivitySource.AddActivityListener(new ActivityListener
            {
                ShouldListenTo = (ActivitySource source) =>
                {
                    return source.Name.Equals("Melvitia.Tray.PerformanceSource");
                },
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStarted = OnActivityStarted,
                ActivityStopped = (Activity activity) => { }
            });
        }

        /// <summary>
        /// Adds each started activity to the trace graph while collection is on. An activity whose
        /// parent id was already seen becomes a child edge; otherwise it is added as a standalone
        /// vertex, so the graph can hold several roots.
        /// </summary>
        private void OnActivityStarted(Activity activity)
        {
            lock (_perfLock)
            {
                if (!_isCollectingPerformanceData)
                {
                    return;
                }

                // A null ParentId is looked up as an empty string, which only matches an activity
                // that was itself stored under the empty-string key below.
                if (_activities.TryGetValue(activity.ParentId??string.Empty, out var parent))
                {
                    _graph.AddEdge(parent, activity);
                }
                else
                {
                    _graph.AddVertex(activity);
                }

                // Registering after the edge is added lets later children find this activity; an
                // activity with a null Id is stored under the empty string, and a repeated id
                // overwrites the earlier entry.
                _activities[activity.Id ?? ""] = activity;
            }
        }

        public Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            // Suppress modal dialog boxes from xunit tests
            ((DefaultTraceListener)Trace.Listeners["Default"]!).AssertUiEnabled = false;

            // No asynchronous work is needed, so a completed task is returned right away.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Subscribes to a project and waits for the subscription to be added.
        /// Also validates the expected paths in the workspace location after subscription completes.
        /// </summary>
        public async Task SubscribeProjectAsync(SubscribeProjectRequest request, SubscribeProjectValidation? validation, CancellationToken cancellationToken = default)
        {
            // Starts waiting for all notifications first, then subscribes, then waits; the wait is
            // created before FindAndSubscribeAsync so notifications raised during subscription can
            // still be matched. When expected paths are given, each must then exist under the
            // workspace and be in the OnlyInCloud state.
            Check.IsNotNull(request, nameof(request));

            // Build set of relative paths to validate (only if paths were provided)
            var validationPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Expected paths go into a case-insensitive set that the second predicate shrinks;
            // with no paths the set is empty and that predicate succeeds on the first
            // RemoteChangesAppliedToDisk notification.
            if (validation?.ExpectedRelativePaths != null)
            {
                foreach (var path in validation.ExpectedRelativePaths)
                {
                    validationPaths.Add(path);
                }
            }

            // Determine timeout based on whether we need to wait for initial sync completion
            TimeSpan validationTimeout = validation?.WaitForInitialSyncCompletion == true
                ? InitialSyncValidationTimeout
                : DefaultSubscribeValidationTimeout;

            // Wait for subscription added, any remote changes applied to disk, and optionally initial sync completed
            var eventPredicates = new List<Func<INotification, bool>>
            {
                // Wait for subscription to be added
                notification =>
                {
                    // Matches the SubscriptionAdded notification for the requested project name,
                    // ignoring case; the drive type is not compared here.
                    if (notification is SubscriptionAdded subscriptionAdded)
                    {
                        return subscriptionAdded.SubscriptionName.Value.Equals(request.ProjectName, StringComparison.OrdinalIgnoreCase);
                    }

                    return false;
                },

                // Wait for file system to be updated with expected paths
                notification =>
                {
                    // Each RemoteChangesAppliedToDisk notification removes the expected paths it
                    // created. Example: expected {a.txt, Docs/b.dwg}; a notification creating
                    // A.TXT leaves one path and returns false, a later one creating Docs/b.dwg
                    // empties the set and returns true.
                    if (notification is RemoteChangesAppliedToDisk remoteChanges)
                    {
                        foreach (var change in remoteChanges.Changes)
                        {
                            // Only Create records count, so a path that is updated or moved in a
                            // notification does not satisfy the expectation.
                            if (change is DiffRecord.Create && validationPaths.Contains(change.Path))
                            {
                                validationPaths.Remove(change.Path);
                            }
                        }

                        return validationPaths.Count == 0;
                    }

                    return false;
                }
            };

            // Only wait for initial sync completion if requested
            if (validation?.WaitForInitialSyncCompletion == true)
            {
                // Added only when requested; this is also the case that raises the timeout from 2
                // to 15 minutes.
                eventPredicates.Add(notification =>
                {
                    if (notification is InitialSubscriptionSyncCompleted initialSyncCompleted)
                    {
                        // Both the drive type (exact case) and the project name (any case) must
                        // match, since the same project name may exist on more than one drive.
                        return initialSyncCompleted.DriveType.Equals(request.DriveType, StringComparison.Ordinal)
                            && initialSyncCompleted.SubscriptionName.Value.Equals(request.ProjectName, StringComparison.OrdinalIgnoreCase);
                    }

                    return false;
                });
            }

            // The same timeout covers all predicates together, chosen above from
            // WaitForInitialSyncCompletion.
            var eventsTask = _notificationWaiter.WaitForEventsAsync(eventPredicates, validationTimeout);

            await _subscriptionManager.FindAndSubscribeAsync(request.DriveType, request.AccountName, request.ProjectName, cancellationToken).ConfigureAwait(false);

            // Wait for all events to complete
            await eventsTask.ConfigureAwait(false);

            // Validate synced files' sync status if paths were provided
            if (validation?.ExpectedRelativePaths is { Count: > 0 })
            {
                // Auto-synced items are expected as placeholders not yet downloaded, hence
                // OnlyInCloud rather than Synced.
                ValidateAutoSyncedFiles(request.DriveType, request.AccountName, request.ProjectName, validation.ExpectedRelativePaths, SyncStatus.OnlyInCloud);
            }

            // Resolves each relative path under workspace location, account and project; an item
            // missing as both file and folder throws FileNotFoundException before its sync status
            // is checked.
            void ValidateAutoSyncedFiles(string driveType, string account, string project, IEnumerable<string> relativePaths, SyncStatus syncStatus)
            {
                // The drive is found by type here, unlike the other validations which find it by
                // path.
                var mountedDrive = _driveSelector.FindDriveByType(driveType)
                    ?? throw new InvalidOperationException($"Unable to find drive {driveType}");
                var workspaceLocation = mountedDrive.Settings.WorkspaceLocation;

                foreach (var relativePath in relativePaths)
                {
                    // Example: workspace C:\Work, account Acme, project P1 and relative path
                    // Docs\a.dwg give C:\Work\Acme\P1\Docs\a.dwg.
                    var fullPath = Path.Combine(workspaceLocation, account, project, relativePath);
                    if (!File.Exists(fullPath) && !Directory.Exists(fullPath))
                    {
                        throw new FileNotFoundException($"'{relativePath}' is missing");
                    }

                    ValidateLocalSyncStatus([fullPath], syncStatus);
                }
            }
        }

        /// <summary>
        /// Waits for the upload of a locally created folder, matched by name ignoring case, then
        /// requires it in the local database, on the server, and in the Synced state, in that
        /// order.
        /// </summary>
        public async Task WaitForCreateFolderAsync(WaitForCreateFolderRequest request, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFolderCreated fileCreated)
                {
                    return fileCreated.Name.Equals(request.FolderPath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            await ValidateFoldersExistsOnServer([request.FolderPath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.FolderPath], SyncStatus.Synced);
        }

        /// <summary>
        /// Any lock event other than LockObtained or LockReleased is treated as waiting for the
        /// NotLocked status.
        /// </summary>
        public Task WaitForImplicitLockAsync(WaitForImplicitLockRequest request, CancellationToken cancellationToken = default)
        {
            var filePath = request.FilePath;
            var lockEvent = request.LockEvent;

            return lockEvent switch
            {
                ImplicitLockEventType.LockObtained => WaitForLockEventAsync(filePath),
                ImplicitLockEventType.LockReleased => WaitForUnlockEventAsync(filePath),
                _ => WaitForFileNotLockedEventAsync(filePath)
            };
        }

        /// <summary>
        /// Waits for an ImplicitlyLocked status on the given file path; the path object is turned
        /// into a string and compared ignoring case. The two methods below differ only in the
        /// status they accept.
        /// </summary>
        private async Task WaitForLockEventAsync(string filePath)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is LocalFileLockStatusUpdated updated)
                {
                    return updated.LockStatus is ImplicitLockStatus.ImplicitlyLocked
                        && updated.FilePath.ToString().Equals(filePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);
        }

        private async Task WaitForUnlockEventAsync(string filePath)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is LocalFileLockStatusUpdated updated)
                {
                    return updated.LockStatus is ImplicitLockStatus.ImplicitlyUnlocked
                        && updated.FilePath.ToString().Equals(filePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);
        }

        private async Task WaitForFileNotLockedEventAsync(string filePath)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is LocalFileLockStatusUpdated updated)
                {
                    return updated.LockStatus is ImplicitLockStatus.NotLocked
                        && updated.FilePath.ToString().Equals(filePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Same sequence as WaitForCreateFolderAsync but for files: wait for RemoteFileCreated by
        /// name, check the local database and server, then require Synced.
        /// </summary>
        public async Task WaitForCreateFileAsync(WaitForCreateFileRequest request, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFileCreated fileCreated)
                {
                    return fileCreated.Name.Equals(request.FilePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            await ValidateFilesExistsOnServerAsync([request.FilePath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.FilePath], SyncStatus.Synced);
        }

        /// <summary>
        /// Deletes a folder directly on the server, bypassing the local sync flow, using the file
        /// id stored for the folder in the drive's local database; a folder that is not tracked
        /// there throws instead of being looked up remotely.
        /// </summary>
        public async Task DeleteFolderFromServerAsync(DeleteFolderFromServerRequest request, CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            var folderPath = new FolderPath(request.FolderPath);
            var mountedDrive = _driveSelector.FindDriveByPath(folderPath);

            var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);

            // The lookup takes a list of paths and returns a dictionary keyed by path, so a
            // missing entry means the folder is not tracked.
            var fileSystemInfosByPath = mountedDrive.GetFileSystemInfos([folderPath]);
            if (fileSystemInfosByPath.TryGetValue(folderPath, out var fileSystemInfo))
            {
                // No explicit execution context is supplied; ExecutionContext.Empty is passed for
                // every remote call in this class.
                await remoteFileSystem.DeleteFolderAsync(ExecutionContext.Empty, fileSystemInfo.FileId, cancellationToken);
            }
            else
            {
                throw new InvalidOperationException($"Folder not found: {folderPath.Value}");
            }
        }

        /// <summary>
        /// For each folder path, requires exactly one local database entry and then asks the server
        /// for that entry's id; the first failing path stops the loop with an
        /// InvalidOperationException.
        /// </summary>
        private async Task ValidateFoldersExistsOnServer(List<string> folderPaths, CancellationToken ct)
        {
            foreach (var folderPath in folderPaths)
            {
                // Validate folder exists in local database
                var folderPathObject = new FolderPath(folderPath);
                var mountedDrive = _driveSelector.FindDriveByPath(folderPathObject);
                var fileSystemInfosByPath = mountedDrive.GetFileSystemInfos([folderPathObject]);

                // Zero entries means untracked; the count is checked rather than the key, so one
                // entry under any key passes.
                if (fileSystemInfosByPath.Count != 1)
                {
                    throw new InvalidOperationException($"Validation error: Folder not found in local database");
                }

                // Validate folder exists on server
                var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);
                try
                {
                    // The returned folder is not inspected; success means GetFolderAsync did not
                    // throw, and an ExpectedHttpException is rewrapped with the server's message.
                    await remoteFileSystem.GetFolderAsync(ExecutionContext.Empty, fileSystemInfosByPath.First().Value.FileId, ct);
                }
                catch (ExpectedHttpException ex)
                {
                    throw new InvalidOperationException("Validation error: Folder not found on server. " + ex.Message);
                }
            }

        }

        /// <summary>
        /// Looks up the folder by id on the server; a non-null result means it still exists there
        /// and fails the check. The id comes from the deletion notification because the local entry
        /// may already be gone.
        /// </summary>
        private async Task ValidateFolderDeletedOnServerAsync(FileSystemId folderId, string folderPath, CancellationToken ct)
        {
            var folderPathObject = new FolderPath(folderPath);
            var mountedDrive = _driveSelector.FindDriveByPath(folderPathObject);
            var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);

            try
            {
                var result = await remoteFileSystem.GetFolderAsync(ExecutionContext.Empty, folderId, ct);

                if (result != null)
                {
                    throw new InvalidOperationException("Validation error: Folder not deleted on server.");
                }
            }
            catch (ExpectedHttpException ex)
            {
                throw new InvalidOperationException("Validation error: Folder not found on server. " + ex.Message);
            }
        }

        /// <summary>
        /// File counterpart of ValidateFolderDeletedOnServerAsync, using GetFileAsync on the id
        /// taken from the RemoteFileDeleted notification.
        /// </summary>
        private async Task ValidateFileDeletedOnServerAsync(FileSystemId fileId, string filePath, CancellationToken ct)
        {
            var filePathObject = new FilePath(filePath);
            var mountedDrive = _driveSelector.FindDriveByPath(filePathObject);
            var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);

            try
            {
                var result = await remoteFileSystem.GetFileAsync(ExecutionContext.Empty, fileId, ct);

                if (result != null)
                {
                    throw new InvalidOperationException("Validation error: File not deleted on server.");
                }
            }
            catch (ExpectedHttpException ex)
            {
                throw new InvalidOperationException("Validation error: File not found on server. " + ex.Message);
            }
        }

        /// <summary>
        /// File counterpart of ValidateFoldersExistsOnServer: exactly one local database entry per
        /// path, then a GetFileAsync call by that entry's id that must not throw.
        /// </summary>
        private async Task ValidateFilesExistsOnServerAsync(List<string> filePaths, CancellationToken ct)
        {
            foreach (var filePath in filePaths)
            {
                // Validate file exists in local database
                var filePathObject = new FilePath(filePath);
                var mountedDrive = _driveSelector.FindDriveByPath(filePathObject);
                var fileSystemInfosByPath = mountedDrive.GetFileSystemInfos([filePathObject]);
                
                if (fileSystemInfosByPath.Count != 1)
                {
                    throw new InvalidOperationException($"Validation error: File not found in local database");
                }

                // Validate file exists on server
                var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);
                try
                {
                    await remoteFileSystem.GetFileAsync(ExecutionContext.Empty, fileSystemInfosByPath.First().Value.FileId, ct);
                }
                catch (ExpectedHttpException ex)
                {
                    throw new InvalidOperationException("Validation error: File not found on server. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Single-path convenience overload of the check below.
        /// </summary>
        private void ValidateLocalSyncStatus(string path, SyncStatus expectedStatus) =>
            ValidateLocalSyncStatus(new[] { path }, expectedStatus);
        /// <summary>
        /// Computes each path's status from placeholder presence and the drive's OnDisk and
        /// SyncedRemotely flags and compares it to expectedStatus. On the first mismatch it sleeps
        /// one second and rechecks the whole list once with attempt set to 1; a second mismatch
        /// throws.
        /// </summary>
        private void ValidateLocalSyncStatus(IEnumerable<string> paths, SyncStatus expectedStatus, int attempt = 0)
        {
            foreach(var path in paths)
            {
                // Stays Unknown when a placeholder exists but the item is neither on disk nor
                // synced remotely, since no branch below covers that case.
                var calculatedStatus = SyncStatus.Unknown;
                var fileSystemPath = new FileSystemPath(path);

                var mountedDrive = _driveSelector.FindDriveByPath(fileSystemPath);

                var placeholderInfo = default(PlaceholderInfo);
                // Disposed at the end of each loop iteration; TryGetPlaceholderInfo returning
                // false marks the item as not cloud-managed.
                using var placeholder = _placeholderFactory.OpenPlaceholder(fileSystemPath);
                var placeholderFound = placeholder.TryGetPlaceholderInfo(out placeholderInfo);

                // Validate file local sync status is the expected.
                var syncStatuses = mountedDrive.GetSyncStatuses(new[] { fileSystemPath }).ToArray();

                // The drive must return exactly one status for the single path asked about; any
                // other count is treated as unable to compute.
                if (syncStatuses.Length != 1)
                {
                    throw new InvalidOperationException($"Validation error: Unable to compute sync status of path: {fileSystemPath}");
                }

                var syncStatus = syncStatuses[0];

                // Mapping: no placeholder gives NonCloudFile; OnDisk without SyncedRemotely gives
                // OnlyOnDisk; both give Synced; SyncedRemotely alone gives OnlyInCloud.
                if (!placeholderFound)
                {
                    calculatedStatus = SyncStatus.NonCloudFile;
                }
                else if (syncStatus.OnDisk && !syncStatus.SyncedRemotely)
                {
                    calculatedStatus = SyncStatus.OnlyOnDisk;
                }
                else if (syncStatus.OnDisk && syncStatus.SyncedRemotely)
                {
                    calculatedStatus = SyncStatus.Synced;
                }
                else if (!syncStatus.OnDisk && syncStatus.SyncedRemotely)
                {
                    calculatedStatus = SyncStatus.OnlyInCloud;
                }

                if (calculatedStatus != expectedStatus)
                {
                    // We've seen the status not be accurate right after purging from sqlite
                    // retry after a short sleep to see if the status calculation was at fault
                    if (attempt == 0)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                        // The retry restarts from the first path, so paths already checked are
                        // checked again, and the return keeps the outer loop from continuing after
                        // the retry.
                        ValidateLocalSyncStatus(paths, expectedStatus, attempt+1);
                        return;
                    }
                    throw new InvalidOperationException($"Validation error: Sync status for {path} not as expected. Expected {expectedStatus} calculated {calculatedStatus}");
                }
            }
        }

        /// <summary>
        /// Single-path convenience overload of the database check below.
        /// </summary>
        private void ValidateLocalDbEntry(string path, bool trackedByDb) =>
            ValidateLocalDbEntry(new[] { path }, trackedByDb);
        /// <summary>
        /// Checks whether each path has an entry in its drive's local database and throws on the
        /// first path whose tracked state differs from trackedByDb.
        /// </summary>
        private void ValidateLocalDbEntry(IEnumerable<string> paths, bool trackedByDb)
        {
            foreach (var path in paths)
            {
                var fileSystemPath = new FileSystemPath(path);

                var mountedDrive = _driveSelector.FindDriveByPath(fileSystemPath);
                var fsInfosByPath = mountedDrive.GetFileSystemInfos([fileSystemPath]);

                // Any returned entry counts as tracked; an empty dictionary means not tracked.
                var tracked = fsInfosByPath.Values.Any();
                if (tracked != trackedByDb)
                {
                    throw new InvalidOperationException($"Validation error: File database status not as expected. Should be in DB: {trackedByDb} Path: {fileSystemPath}");
                }
            }
        }

        /// <summary>
        /// Waits until every listed file and folder has a matching remote-created notification,
        /// failing if no listed item completes within PerItemTimeoutInSeconds of the start or of
        /// the previous completion, then validates all items on the server and as Synced.
        /// </summary>
        public async Task WaitForDragDropAsync(WaitForDragDropRequest request, CancellationToken cancellationToken = default)
        {
            // Working copies are shrunk as notifications arrive; the request lists stay intact for
            // the final validation.
            var pendingFilesToUpload = new List<string>(request.FilePaths);
            var pendingFoldersToUpload = new List<string>(request.FolderPaths);

            // Example: PerItemTimeoutInSeconds of 30 with three files lets the whole drop take
            // longer than 90 seconds, as long as each upload finishes within 30 seconds of the
            // previous one.
            var perItemTimeout = TimeSpan.FromSeconds(request.PerItemTimeoutInSeconds);
            // RunContinuationsAsynchronously keeps the code awaiting this task from running inline
            // on the timer callback thread.
            var inactivityTimeoutSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // One-shot timer: the period is infinite, so it fires at most once unless Change
            // re-arms it.
            using var inactivityTimer = new Timer(_ => inactivityTimeoutSignal.TrySetException(new TimeoutException($"No uploads completed within the allotted per item timeout of {perItemTimeout.TotalSeconds} seconds.")), null, perItemTimeout, Timeout.InfiniteTimeSpan);
            // Pushes the inactivity deadline a full perItemTimeout forward; called only when a
            // notification actually removed a pending item.
            void UpdateInactivityTimeout()
            {
                try
                {
                    inactivityTimer.Change(perItemTimeout, Timeout.InfiniteTimeSpan);
                }
                catch (ObjectDisposedException)
                {
                    // ignore, pending events are ending early
                }
            }

            // Called with no explicit timeout, so the inactivity timer above is this method's own
            // time limit on progress.
            var allItemsUploadedTask = _notificationWaiter.WaitForEventAsync(notification =>
            {
                if (notification is RemoteFileCreated fileCreated)
                {
                    // RemoveAll drops every duplicate of the name as well, ignoring case; a return
                    // above zero means this notification was for a pending file.
                    if (pendingFilesToUpload.RemoveAll(filePath => filePath.Equals(fileCreated.Name, StringComparison.OrdinalIgnoreCase)) > 0)
                    {
                        UpdateInactivityTimeout();
                    }
                }
                else if (notification is RemoteFolderCreated folderCreated)
                {
                    if (pendingFoldersToUpload.RemoveAll(folderPath => folderPath.Equals(folderCreated.Name, StringComparison.OrdinalIgnoreCase)) > 0)
                    {
                        UpdateInactivityTimeout();
                    }
                }

                // With both lists empty from the start, the first notification of any type
                // completes the wait.
                var allItemsUploaded = !pendingFilesToUpload.Any() && !pendingFoldersToUpload.Any();

                return allItemsUploaded;
            });

            var inactivityTimeoutTask = inactivityTimeoutSignal.Task;
            // Whichever finishes first: all items uploaded, or the inactivity signal set to a
            // TimeoutException.
            await Task.WhenAny(allItemsUploadedTask, inactivityTimeoutTask).ConfigureAwait(false);

            // Awaiting the completed timeout task rethrows its TimeoutException, so a stall ends
            // the method here.
            if (inactivityTimeoutTask.IsCompleted)
            {
                await inactivityTimeoutTask.ConfigureAwait(false);
            }

            // Also rethrows any failure from the notification wait itself.
            await allItemsUploadedTask.ConfigureAwait(false);

            // Each kind is validated only when the request listed at least one item of it.
            if (request.FilePaths.Any())
            {
                await ValidateFilesExistsOnServerAsync(request.FilePaths.ToList(), cancellationToken).ConfigureAwait(false);

                // Validate local sync status
                ValidateLocalSyncStatus(request.FilePaths, SyncStatus.Synced);
            }

            if (request.FolderPaths.Any())
            {
                await ValidateFoldersExistsOnServer(request.FolderPaths.ToList(), cancellationToken).ConfigureAwait(false);

                // Validate local sync status
                ValidateLocalSyncStatus(request.FolderPaths, SyncStatus.Synced);
            }
        }


        /// <summary>
        /// A folder rename is reported as RemoteFolderMoved, matched on the folder's path after the
        /// rename, then checked on the server and locally as Synced.
        /// </summary>
        public async Task WaitForRenameFolderAsync(WaitForRenameFolderRequest request, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFolderMoved remoteFolderMoved)
                {
                    return remoteFolderMoved.Name.Equals(request.FolderPath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            await ValidateFoldersExistsOnServer([request.FolderPath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.FolderPath], SyncStatus.Synced);
        }

        /// <summary>
        /// Waits for the move notification on the target path, checks the file on the server, then
        /// compares its local state with the status the caller expects; ProxyToCoreSyncStatus
        /// throws for an unmapped value.
        /// </summary>
        public async Task WaitForMoveFileAsync(WaitForMoveFileRequest request, WaitForMoveFileValidation validation, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFileMoved fileMoved)
                {
                    return fileMoved.Name.Equals(request.TargetFilePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            // The target path is used for the database and server lookups, since the file is
            // expected at its new location.
            await ValidateFilesExistsOnServerAsync([request.TargetFilePath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.TargetFilePath], ProxyToCoreSyncStatus(validation.ExpectedSyncStatus));
        }

        /// <summary>
        /// Folder counterpart of WaitForMoveFileAsync: match RemoteFolderMoved on the target path,
        /// check the server, then compare with the expected status.
        /// </summary>
        public async Task WaitForMoveFolderAsync(WaitForMoveFolderRequest request, WaitForMoveFolderValidation validation, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFolderMoved folderMoved)
                {
                    return folderMoved.Name.Equals(request.TargetFolderPath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            await ValidateFoldersExistsOnServer([request.TargetFolderPath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.TargetFolderPath], ProxyToCoreSyncStatus(validation.ExpectedSyncStatus));
        }

        /// <summary>
        /// Waits for the folder's RemoteFolderDeleted notification, requires it to be gone locally,
        /// then confirms on the server using the id captured from the notification.
        /// </summary>
        public async Task WaitForDeleteFolderAsync(WaitForDeleteFolderRequest request, CancellationToken cancellationToken = default)
        {
            // Assigned inside the predicate; still null after the wait means no deletion
            // notification carried an id, which GetNonNullOrThrow reports below.
            FileSystemId fileSystemId = null;

            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFolderDeleted folderDeleted)
                {
                    fileSystemId = folderDeleted.TargetFolderId;
                    return folderDeleted.Path.Equals(request.FolderPath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            // The local check runs before the server check and always applies for folders, unlike
            // the optional check for files.
            Check.IsFalse(IsItemPresentOnLocalFs(request.FolderPath), "Folder should not be present locally");

            // provide feedback that the waiter failed to catch the FolderDeleted event
            fileSystemId.GetNonNullOrThrow(nameof(fileSystemId), nameof(WaitForDeleteFolderAsync));
            await ValidateFolderDeletedOnServerAsync(fileSystemId, request.FolderPath, cancellationToken);
        }

        /// <summary>
        /// Like WaitForDeleteFolderAsync, but the local-absence check runs only when
        /// ValidateLocalFileDeleted is set.
        /// </summary>
        public async Task WaitForDeleteFileAsync(WaitForDeleteFileRequest request, WaitForDeleteFileValidation validation, CancellationToken cancellationToken = default)
        {
            FileSystemId fileSystemId = null;

            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFileDeleted fileDeleted)
                {
                    fileSystemId = fileDeleted.TargetFileId;
                    return fileDeleted.Path.Equals(request.FilePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            if (validation.ValidateLocalFileDeleted)
            {
                Check.IsFalse(IsItemPresentOnLocalFs(request.FilePath), "File should not be present locally");
            }

            // provide feedback that the waiter failed to catch the FileDeleted event
            fileSystemId.GetNonNullOrThrow(nameof(fileSystemId), nameof(WaitForDeleteFileAsync));
            await ValidateFileDeletedOnServerAsync(fileSystemId, request.FilePath, cancellationToken);
        }

        /// <summary>
        /// Counts an item as present only when it is both tracked in the drive's database and
        /// exists on disk as a file or folder. Example: an untracked file left on disk gives false,
        /// and so does a tracked entry whose file is gone.
        /// </summary>
        private bool IsItemPresentOnLocalFs(string itemPath)
        {
            var fileSystemPath = new FileSystemPath(itemPath);

            var mountedDrive = _driveSelector.FindDriveByPath(fileSystemPath);
            var tracked = mountedDrive.GetFileSystemInfos([fileSystemPath]).Any();

            return tracked && (File.Exists(itemPath) || Directory.Exists(itemPath));
        }

        /// <summary>
        /// Waits until the file is reported as filtered from sync, then requires it to be a plain
        /// local file with no database entry.
        /// </summary>
        public async Task WaitForFileFilteredFromSyncAsync(WaitForFileFilteredFromSyncRequest request, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is FileFilteredFromSync fileFiltered)
                {
                    // Compared as typed FilePath values rather than as strings ignoring case,
                    // unlike most predicates in this class.
                    if (fileFiltered.FilePath.Equals(new FilePath(request.FilePath)))
                    {
                        return true;
                    }
                }

                return false;
            }).ConfigureAwait(false);

            ValidateLocalSyncStatus(request.FilePath, SyncStatus.NonCloudFile);
            ValidateLocalDbEntry(request.FilePath, false);
        }

        /// <summary>
        /// Returns a snapshot of all feature flag values at the time of the call.
        /// </summary>
        public Task<AutomationFeatureFlags> GetFeatureFlagsAsync(CancellationToken cancellationToken = default)
        {
            var flags = FeatureFlagUtils.GetAllFlags(_featureFlags);

            // need to use a type the proxies library understands for marshaling
            var result = new AutomationFeatureFlags(flags);
            return Task.FromResult(result);
        }

        /// <summary>
        /// Sets the monitor state, waits 100 ms, and when disabling also waits until no local
        /// activity remains before returning.
        /// </summary>
        public async Task SetFolderMonitorEnablementAsync(SetFolderMonitorEnablementRequest request, CancellationToken cancellationToken = default)
        {
            _folderMonitorController.Enabled = request.Enabled;

            await Task.Delay(100);

            if (!request.Enabled)
            {
                await _localActivityTracker.WaitUntilNoLocalActivityAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Succeeds only when no remote create, delete, move or update notification for the path
        /// arrives within 15 seconds. A matching notification leads to the throw after the wait; an
        /// OperationCanceledException from the wait is swallowed and the method returns normally.
        /// </summary>
        public async Task EnsureNoJobsAsync(EnsureNoJobsRequest request, CancellationToken cancellationToken = default)
        {
            try
            {
                await _notificationWaiter.WaitForEventAsync(notification =>
                {
                    // The same string is built as both a file path and a folder path so one
                    // predicate can match file and folder notifications.
                    var filePath = new FilePath(request.FileOrFolderPath);
                    var folderPath = new FolderPath(request.FileOrFolderPath);

                    if (notification is RemoteFileCreated fileCreated)
                    {
                        if (fileCreated.Name.Equals(filePath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFileDeleted fileDeleted)
                    {
                        if (fileDeleted.Path.Equals(filePath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFileMoved fileMoved)
                    {
                        if (fileMoved.Name.Equals(filePath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFileUpdated fileUpdated)
                    {
                        if (fileUpdated.Name.Equals(filePath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFolderCreated folderCreated)
                    {
                        if (folderCreated.Name.Equals(folderPath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFolderDeleted folderDeleted)
                    {
                        if (folderDeleted.Path.Equals(folderPath))
                        {
                            return true;
                        }
                    }
                    else if (notification is RemoteFolderMoved folderMoved)
                    {
                        if (folderMoved.Name.Equals(folderPath))
                        {
                            return true;
                        }
                    }

                    return false;
                }, TimeSpan.FromSeconds(15)).ConfigureAwait(false);

                // Reached only when the wait ends with a matching notification.
                throw new InvalidOperationException("Event received for file and we weren't expecting one");
            }
            catch (OperationCanceledException)
            {
                // pass
            }
        }

        /// <summary>
        /// Runs the local scan for the subscribed project with the given display name under a modal
        /// activity, checks the incidents against one of three validation options, and stores the
        /// result under a new id for FixScannedLocalChangesAsync.
        /// </summary>
        public async Task<ScanForLocalChangesResponse> ScanForLocalChangesAsync(ScanForLocalChangesRequest request, ScanForLocalChangesValidation validation, CancellationToken cancellationToken = default)
        {
            // Earlier results are disposed and discarded, so any id returned by a previous scan no
            // longer resolves.
            foreach (var scanResult in _scanResults.Values)
            {
                (scanResult as ScanTroubleshootingCategory)?.Dispose();
            }

            _scanResults.Clear();

            // Only subscribed entries are searched; First throws when no subscribed project has
            // the requested display name.
            var subscription = _subscriptionManager.GetAll()
                .Subscribed()
                .First(p => p.DisplaySubscriptionName.Equals(request.ProjectName, StringComparison.OrdinalIgnoreCase));

            // The modal activity stays open while incidents are computed and validated, and is
            // disposed when the block ends, including when a validation throws.
            using (await _modalActivityWriter.StartModalActivityBlockingAsync(ModalActivityIds.FindingLocalChanges, subscription, false /* show UI */).ConfigureAwait(false))
            {
                // The result is cast because its later Dispose call and ScanIncidents list come
                // from the concrete scan category type.
                var validationCategory = (ScanTroubleshootingCategory)(await _localScanTroubleshootingSource
                                                                                .ComputeIncidentsAsync(subscription, cancellationToken)
                                                                                .ConfigureAwait(false))
                                                                       .FirstOrDefault(s => s is ScanTroubleshootingCategory);

                if (validationCategory == null)
                {
                    throw new InvalidOperationException("ScanTroubleshootingCategory not found in result");
                }

                // NoChangesExpected fails on any incident, reporting the first one.
                if (validation.ValidationOption == ScanForLocalChangesValidationOption.NoChangesExpected)
                {
                    if (validationCategory.ScanIncidents.Any())
                    {
                        var firstIncident = validationCategory.ScanIncidents.First();
                        throw new InvalidOperationException($"Scan incident found for: {firstIncident.Status} {firstIncident.Operation} {firstIncident.FullPath} when none were expected");
                    }
                }
                else if (validation.ValidationOption == ScanForLocalChangesValidationOption.ResultsDoesNotContainChanges)
                {
                    // Incidents are keyed by full path and operation, ignoring case; ToDictionary
                    // throws if two incidents produce the same key.
                    var scanIncidents = validationCategory.ScanIncidents.ToDictionary(s => CreateScanDictionaryKey(s.FullPath, s.Operation), s => s, StringComparer.OrdinalIgnoreCase);

                    // validate that excluded files do not have scan incidents
                    foreach (var excludedItem in validation.ExcludedFiles)
                    {
                        // An excluded item fails the check only if an incident exists for the same
                        // path and the same operation; an incident with another operation on that
                        // path passes.
                        var key = CreateScanDictionaryKey(excludedItem.FileOrFolderPath, excludedItem.Operation);
                        if (scanIncidents.TryGetValue(key, out var incident))
                        {
                            throw new InvalidOperationException($"Unexpected scan incident found for: {excludedItem.FileOrFolderPath} ({excludedItem.Operation}) - this file should have been excluded from scan results");
                        }
                    }
                }
                else
                {
                    // Remaining option: every expected item needs an incident with the same path
                    // and operation and a status of Missing.
                    var scanIncidents = validationCategory.ScanIncidents.ToDictionary(s => CreateScanDictionaryKey(s.FullPath, s.Operation), s => s, StringComparer.OrdinalIgnoreCase);

                    // Validate that the incident exists and has the Missing status
                    foreach (var missingItem in validation.ExpectedMissingFilesOrFolders)
                    {
                        var key = CreateScanDictionaryKey(missingItem.FileOrFolderPath, missingItem.Operation);
                        if (scanIncidents.TryGetValue(key, out var incident))
                        {
                            if (incident.Status != LocalScanIncidentStatus.Missing)
                            {
                                throw new InvalidOperationException($"Scan incident found for: {missingItem} but has a status of {incident.Status} instead of Missing");
                            }
                        }
                        else
                        {
                            throw new InvalidOperationException($"Scan incident not found for: {missingItem}");
                        }
                    }
                }

                // The stored category stays undisposed until the next scan clears it or
                // FixScannedLocalChangesAsync takes it.
                var resultId = Guid.NewGuid().ToString();
                _scanResults[resultId] = validationCategory;

                return new ScanForLocalChangesResponse
                {
                    ScanResultId = resultId
                };
            }
        }

        /// <summary>
        /// Takes the stored scan result by id, removes it so the id can be used only once, and
        /// starts fixing its incidents on a background task.
        /// </summary>
        public Task FixScannedLocalChangesAsync(FixScannedLocalChangesRequest request, CancellationToken cancellationToken = default)
        {
            if (!_scanResults.TryGetValue(request.PriorScanResultId, out var category))
            {
                throw new InvalidOperationException("Scan results not found");
            }

            _scanResults.Remove(request.PriorScanResultId);

            // The returned task completes without awaiting this work, so the fix may still be
            // running when the call returns and its failures are not reported through it.
            _ = Task.Run(async () =>
            {
                await category.FixIncidentsAsync().ConfigureAwait(false);

                (category as ScanTroubleshootingCategory)?.Dispose();
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the requested status to the internal enum; an unlisted value leaves Unknown, which
        /// only matches an item whose status could not be computed.
        /// </summary>
        public Task ValidateLocalSyncStatusAsync(ValidateLocalSyncStatusRequest request, CancellationToken cancellationToken = default)
        {
            var status = SyncStatus.Unknown;

            switch (request.SyncStatus)
            {
                case LocalFileSyncStatus.NonCloudFile:
                    status = SyncStatus.NonCloudFile;
                    break;
                case LocalFileSyncStatus.OnlyInCloud:
                    status = SyncStatus.OnlyInCloud;
                    break;
                case LocalFileSyncStatus.OnlyOnDisk:
                    status = SyncStatus.OnlyOnDisk;
                    break;
                case LocalFileSyncStatus.Synced:
                    status = SyncStatus.Synced;
                    break;
            }

            ValidateLocalSyncStatus([request.FileOrFolderPath], status);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The update notification must match both the path and the byte-skipping flag the caller
        /// expects, so an update that transfers differently keeps waiting until the timeout.
        /// </summary>
        public async Task WaitForUpdateFileAsync(WaitForUpdateFileRequest request, WaitForUpdateValidation validation, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification =>
            {
                if (notification is RemoteFileUpdated fileUpdated)
                {
                    return fileUpdated.BytesNotTransferredBecauseTheyHaveNotChanged == validation.ValidateBytesNotTransferred &&
                           fileUpdated.Name.Equals(request.FilePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            }).ConfigureAwait(false);

            await ValidateFilesExistsOnServerAsync([request.FilePath], cancellationToken).ConfigureAwait(false);

            // Validate local sync status
            ValidateLocalSyncStatus([request.FilePath], SyncStatus.Synced);
        }

        /// <summary>
        /// One-to-one mapping between the request's status enum and the internal one; any other
        /// value throws ArgumentOutOfRangeException.
        /// </summary>
        private static SyncStatus ProxyToCoreSyncStatus(LocalFileSyncStatus proxyStatus)
        {
            return proxyStatus switch
            {
                LocalFileSyncStatus.NonCloudFile => SyncStatus.NonCloudFile,
                LocalFileSyncStatus.OnlyInCloud => SyncStatus.OnlyInCloud,
                LocalFileSyncStatus.OnlyOnDisk => SyncStatus.OnlyOnDisk,
                LocalFileSyncStatus.Synced => SyncStatus.Synced,
                _ => throw new ArgumentOutOfRangeException(nameof(proxyStatus))
            };
        }

        /// <summary>
        /// Builds the lookup key for scan incidents from the incident's path and operation name.
        /// </summary>
        private static string CreateScanDictionaryKey(FileSystemPath fileSystemPath, IWorkspaceScanResult.OperationType operation)
        {
            return CreateScanDictionaryKey(fileSystemPath, operation.ToString());
        }

        /// <summary>
        /// Builds the lookup key for caller-supplied items, so both sides produce matching strings
        /// when the operation names agree.
        /// </summary>
        private static string CreateScanDictionaryKey(string fileSystemPath, LocalChangeOperation operation)
        {
            return CreateScanDictionaryKey(fileSystemPath, operation.ToString());
        }

        /// <summary>
        /// Key is path, colon, operation name. Example: C:\Work\a.dwg with operation Create gives
        /// C:\Work\a.dwg:Create.
        /// </summary>
        private static string CreateScanDictionaryKey(string fileSystemPath, string operation)
        {
            return $"{fileSystemPath}:{operation}";
        }

        /// <summary>
        /// Resets the trace graph, creates a performance log named after the test, and takes
        /// Activity.Current as the root activity; collection is switched on last, so activities
        /// started before that point are not recorded.
        /// </summary>
        public Task StartPerformanceTraceAsync(string testName, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            lock (_perfLock)
            {
                _activities.Clear();
                _graph = new Graph<Activity>();
                _rootActivity = null;
            }

            // Created outside the lock; Activity.Current is read after this call.
            _performanceLog = _logger.CreatePerformanceLog(
                LogType.Info,
                Melvitia.Common.Utilities.Tags.Telemetry,
                ActivityKind.Internal,
                null,
                testName
            );

            // With no current activity, no root context is set and the root stays null, which
            // makes EndPerformanceTraceAsync throw.
            var rootActivity = Activity.Current;
            if (rootActivity != null)
            {
                _activityContextCarrier.SetRootActivityContext(rootActivity.Context);
            }

            lock (_perfLock)
            {
                _rootActivity = rootActivity;
                _isCollectingPerformanceData = true;
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Stops collection, clears the root activity context, and reports the root activity's
        /// duration to analytics and to the metrics recorder.
        /// </summary>
        public Task EndPerformanceTraceAsync(string testName)
        {
            // Disposed before the root's Duration is read below.
            _performanceLog?.Dispose();

            Activity? capturedRootActivity;
            // The root is taken and cleared under the lock, so a second End call without a new
            // Start finds null and throws.
            lock (_perfLock)
            {
                _isCollectingPerformanceData = false;
                capturedRootActivity = _rootActivity;
                _rootActivity = null;
            }

            _activityContextCarrier.SetRootActivityContext(null);

            var rootActivity = capturedRootActivity
                ?? throw new InvalidOperationException($"Performance trace root activity was not captured for test '{testName}'.");

            // Duration in whole milliseconds, rounded with Math.Round's default to-even mode.
            // Example: 1234.6 ms gives 1235 and 1234.5 ms gives 1234.
            var durationMs = (int)Math.Round(rootActivity.Duration.TotalMilliseconds);
            var analyticsEvent = new AnalyticsEvent(
                category: "PerformanceTest",
                action: testName,
                label: string.Empty,
                value: durationMs);

            // Added as a custom dimension only when non-blank, but passed to the metrics recorder
            // as read, including null.
            var commitSha = Environment.GetEnvironmentVariable("GIT_COMMIT_FULL");
            if (!string.IsNullOrWhiteSpace(commitSha))
            {
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.CommitSha] = commitSha;
            }

            _analytics.TrackEvent(analyticsEvent);
            _performanceTestMetricsRecorder.RecordDuration(
                testName,
                rootActivity.TraceId.ToString(),
                commitSha,
                durationMs);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Uploads a local file to a server path: creates it under the parent folder's id when the
        /// path is not tracked locally, otherwise updates the tracked file's content from the local
        /// path.
        /// </summary>
        public async Task CreateOrUpdateFileOnServerAsync(CreateOrUpdateFileOnServerRequest request, CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));

            var remoteFilePath = new FilePath(request.RemoteFilePath);
            var localFilePath = new FilePath(request.LocalFilePath);

            var mountedDrive = _driveSelector.FindDriveByPath(remoteFilePath);
            var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(mountedDrive.Settings.DriveType);

            // Check if file exists on server
            var fileSystemInfosByPath = mountedDrive.GetFileSystemInfos([remoteFilePath]);
            // Example: C:\Work\Acme\P1\a.dwg gives the name a.dwg and the parent C:\Work\Acme\P1.
            var fileName = new FileSystemName(Path.GetFileName(request.RemoteFilePath));
            var parentPath = new FilePath(Path.GetDirectoryName(request.RemoteFilePath));

            // Get parent folder ID
            FileSystemId parentFolderId;
            // The parent must be tracked in the local database, since only its stored id is sent
            // to the server.
            if (mountedDrive.GetFileSystemInfos([parentPath]).TryGetValue(parentPath, out var parentInfo))
            {
                parentFolderId = parentInfo.FileId;
            }
            else
            {
                throw new InvalidOperationException($"Parent folder not found: {parentPath.Value}");
            }

            // Whether to create or update is decided only by the local database entry for the
            // target path.
            if (fileSystemInfosByPath.Count == 0)
            {
                // Create new file
                await remoteFileSystem.CreateFileAsync(
                    ExecutionContext.Empty,
                    parentFolderId,
                    fileName,
                    Array.Empty<IFileSystemReference>(),
                    Array.Empty<IFileSystemReference>(),
                    localFilePath,
                    cancellationToken);
            }
            else
            {
                // Update existing file
                var existingFileId = fileSystemInfosByPath[remoteFilePath].FileId;

                // Both reference lists are passed empty.
                await remoteFileSystem.UpdateFileAsync(
                    ExecutionContext.Empty,
                    existingFileId,
                    Array.Empty<IFileSystemReference>(),
                    Array.Empty<IFileSystemReference>(),
                    localFilePath,
                    cancellationToken);
            }
        }

        /// <summary>
        /// Pauses a drive by instance id and keeps the returned handle so UnPauseDriveAsync can
        /// release it; Guid.Parse throws on an id that is not a valid GUID.
        /// </summary>
        public Task PauseDriveAsync(PauseDriveRequest request, CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            var driveId = Guid.Parse(request.DriveId);

            var mountedDrive = _driveSelector.FindDriveByInstanceId(driveId) ??
                               throw new InvalidOperationException($"Tried to pause drive with ID {driveId}, but drive not found");

            // Only pauses made through this class are tracked, so a second pause of the same drive
            // here is rejected.
            if (_drivePauseObjects.TryGetValue(driveId, out var pauseObj))
            {
                throw new InvalidOperationException($"Cannot pause drive {mountedDrive.Settings.Name} since the automation framework already paused it");
            }

            // The pause lasts until the returned object is disposed in UnPauseDriveAsync.
            var newPauseObj = mountedDrive.PauseDrive();
            _drivePauseObjects.Add(driveId, newPauseObj);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the same request type as PauseDriveAsync and releases the stored pause handle for
        /// the drive; the drive must still be found by id before the handle is released.
        /// </summary>
        public Task UnPauseDriveAsync(PauseDriveRequest request, CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            var driveId = Guid.Parse(request.DriveId);

            var mountedDrive = _driveSelector.FindDriveByInstanceId(driveId);
            if (mountedDrive == null)
            {
                throw new InvalidOperationException($"Tried to unpause drive with ID {driveId}, but drive not found");
            }

            // The entry is removed before disposal, so the drive can be paused again afterwards.
            if (_drivePauseObjects.TryGetValue(driveId, out var driveDisposable))
            {
                _drivePauseObjects.Remove(driveId);
                driveDisposable.Dispose();
            }
            else
            {
                throw new InvalidOperationException("Cannot unpause drive as automation framework has no record of pausing it.");
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// On each JobsChanged notification, searches all jobs for one in a conflict error at the
        /// requested path, finds its ResolveConflict command with the requested conflict type, and
        /// runs the matching action from inside the predicate.
        /// </summary>
        public async Task VerifyAndResolveConflictAsync(FileConflictRequest request, CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            var conflictPath = new FileSystemPath(request.Path);

            await WaitForEventAsync(notification =>
            {
                if (notification is JobsChanged)
                {
                    // The whole job set is scanned each time jobs change; the first matching
                    // action is resolved and the wait ends there.
                    foreach (var job in _jobProcessor.GetJobSet())
                    {
                        // Only jobs whose error details mark a conflict are considered.
                        if (job.State is Melvitia.Core.JobProcessor.JobState.Error error && error.Details.IsConflict)
                        {
                            if (job.Path != null && job.Path.Equals(conflictPath))
                            {
                                var jobCommands = job.GetOrderedCommands();

                                foreach (var JobCommand in jobCommands)
                                {
                                    if (JobCommand.Id == JobCommandId.ResolveConflict)
                                    {
                                        // The resolution is read from the command's display
                                        // parameter and must match the converted conflict type.
                                        if (JobCommand.DisplayUiParameter is ConflictResolution resolution)
                                        {
                                            if (resolution.Type == ConvertConflictType(request.Type))
                                            {
                                                foreach (var action in resolution.Actions)
                                                {
                                                    if (action.ActionType == ConvertActionType(request.Action))
                                                    {
                                                        // Resolving here, inside the predicate, means the
                                                        // action runs on the notification delivery path
                                                        // before the wait completes.
                                                        action.Resolve();
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// Maps each request action to the core action type one to one; any other value throws
        /// ArgumentException.
        /// </summary>
        private static ActionType ConvertActionType(ConflictResolutionAction action)
        {
            var actionType = action switch
            {
                ConflictResolutionAction.KeepLocal => Melvitia.Core.ConflictManagement.ActionType.KeepLocal,
                ConflictResolutionAction.KeepBoth => Melvitia.Core.ConflictManagement.ActionType.KeepBoth,
                ConflictResolutionAction.TakeRemote => Melvitia.Core.ConflictManagement.ActionType.TakeRemote,
                ConflictResolutionAction.Delete => Melvitia.Core.ConflictManagement.ActionType.Delete,
                ConflictResolutionAction.Restore => Melvitia.Core.ConflictManagement.ActionType.Restore,
                ConflictResolutionAction.ResolveManually => Melvitia.Core.ConflictManagement.ActionType.ResolveManually,
                ConflictResolutionAction.AutoRename => Melvitia.Core.ConflictManagement.ActionType.AutoRename,
                ConflictResolutionAction.DoNothing => Melvitia.Core.ConflictManagement.ActionType.DoNothing,
                _ => throw new ArgumentException(nameof(action)),
            };
            return actionType;
        }

        /// <summary>
        /// Maps each request conflict type to the core conflict type one to one; any other value
        /// throws ArgumentException.
        /// </summary>
        private static ConflictType ConvertConflictType(FileConflictType conflictType)
        {
            var convertedConflictType = conflictType switch
            {
                FileConflictType.Name => ConflictType.Name,
                FileConflictType.RemoteDelete => ConflictType.RemoteDelete,
                FileConflictType.LocalDelete => ConflictType.LocalDelete,
                FileConflictType.MoveRename => ConflictType.MoveRename,
                FileConflictType.Update => ConflictType.Update,
                FileConflictType.Unknown => ConflictType.Unknown,
                _ => throw new ArgumentException(nameof(conflictType)),
            };
            return convertedConflictType;
        }

        /// <summary>
        /// Completes on the next SyncChangesCalculated notification of any kind, with no path or
        /// drive filter.
        /// </summary>
        public async Task WaitForSyncChangesCalculatedAsync(CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(notification => notification is SyncChangesCalculated).ConfigureAwait(false);
        }

        /// <summary>
        /// Central wait helper: uses overrideTimeout or two minutes by default, and passes no
        /// timeout at all while a debugger is attached so pausing in the debugger does not end the
        /// wait.
        /// </summary>
        private Task WaitForEventAsync(Func<INotification, bool> eventPredicate, TimeSpan? overrideTimeout = null)
        {
            TimeSpan? timeout = Debugger.IsAttached ? null : overrideTimeout ?? TimeSpan.FromMinutes(2);
            return _notificationWaiter.WaitForEventAsync(eventPredicate, timeout);
        }

        /// <summary>
        /// Returns at once when no scan is pending; otherwise waits for one automatic scan to
        /// complete and fails if paths still need scanning afterwards rather than waiting for
        /// another scan.
        /// </summary>
        public async Task WaitForAutomaticScansAsync(CancellationToken cancellationToken = default)
        {
            if (!_pathsRequiringScanTracker.ScanNeeded)
            {
                // no need to wait for scan as its not needed
                return;
            }

            await WaitForEventAsync(notification => notification is AutomaticScanCompleted);

            if (_pathsRequiringScanTracker.ScanNeeded)
            {
                throw new InvalidOperationException("Scan was not completed as expected");
            }
        }

        /// <summary>
        /// A null timeout falls back to the two-minute default in WaitForEventAsync.
        /// </summary>
        public Task WaitForAutomaticScanStartedAsync(TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            return WaitForEventAsync(notification => notification is AutomaticScanStarted, timeout);
        }
        
        /// <summary>
        /// Waits for the next completed automatic scan with no check on ScanNeeded, unlike
        /// WaitForAutomaticScansAsync.
        /// </summary>
        public Task WaitForAutomaticScanCompletedAsync(CancellationToken cancellationToken = default)
        {
            return WaitForEventAsync(notification => notification is AutomaticScanCompleted);
        }

        /// <summary>
        /// Returns the tracker's current flag without waiting.
        /// </summary>
        public Task<bool> IsScanNeededAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(_pathsRequiringScanTracker.ScanNeeded);
        }

        /// <summary>
        /// Matches the FileDehydrated notification whose path string equals the requested path,
        /// ignoring case.
        /// </summary>
        public async Task WaitForFileDehydratedAsync(WaitForFileDehydratedRequest request, CancellationToken cancellationToken = default)
        {
            await WaitForEventAsync(e =>
            {
                if (e is FileDehydrated fileDehydrated)
                {
                    return fileDehydrated.FilePath.Value.Equals(request.FilePath, StringComparison.OrdinalIgnoreCase);
                }

                return false;
            });
        }

        /// <summary>
        /// Sets project subscriptions for the drive type named by the provider: every requested
        /// project id must match a known project whose hub is known, checked before any change is
        /// made, then unsubscribe ids and the project-hub pairs to subscribe go in a single call.
        /// </summary>
        public async Task SubscribeCWProjectsAsync(SubscribeCWProjectsRequest request, CancellationToken cancellationToken = default)
        {
            // Projects and hubs are fetched concurrently and awaited together.
            var projectsTask = _cwProjectProvider.GetProjectsAsync(cancellationToken);
            var hubsTask = _cwProjectProvider.GetHubsAsync(cancellationToken);

            await Task.WhenAll(projectsTask, hubsTask).ConfigureAwait(false);

            var projects = await projectsTask.ConfigureAwait(false);
            // Hub ids match ignoring case; ToDictionary throws if two hubs share an id that way.
            var hubs = (await hubsTask.ConfigureAwait(false)).ToDictionary(h => h.HubId, StringComparer.OrdinalIgnoreCase);

            var toSubscribe = new List<(CWHubInfo Hub, CWProjectInfo Project)>();
            foreach (var projectId in request.ProjectIdsToSubscribe)
            {
                var project = projects.FirstOrDefault(p => string.Equals(p.ProjectId, projectId, StringComparison.OrdinalIgnoreCase));
                if (project == null)
                {
                    throw new InvalidOperationException($"CW project not found: {projectId}");
                }

                // A project whose hub is missing from the hub list stops the whole request, so no
                // subscription change is made.
                if (!hubs.TryGetValue(project.HubId, out var hub))
                {
                    throw new InvalidOperationException($"CW hub not found for project {projectId} (HubId: {project.HubId})");
                }

                toSubscribe.Add((hub, project));
            }

            await _subscriptionManager.SetCWSubscriptionsAsync(request.ProjectIdsToUnsubscribe.ToList(), toSubscribe, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Internal status compared by the validations; names match the request status enum, which
        /// ProxyToCoreSyncStatus and ValidateLocalSyncStatusAsync map onto it.
        /// </summary>
        private enum SyncStatus
        {
            /// <summary>
            /// Unknown is both the starting value in ValidateLocalSyncStatus and the result when
            /// placeholder and sync flags fit no other case.
            /// </summary>
            Unknown = 0,
            NonCloudFile = 1,
            OnlyOnDisk = 2,
            OnlyInCloud = 3,
            Synced = 4,
        }
    }
}
