/*
 * Tracks project subscriptions in one of two stores, the legacy locked store or the CW locked
 * store, chosen once from a feature flag, and turns their states into jobs. Public calls write
 * pending states. PostSetSubscriptionsAsync and ProcessSubscriptionChanges then build subscribe,
 * unsubscribe and resubscribe jobs and hand them to the job processor. Those jobs report back
 * through the IRemoteSubscriptionActions members. These move rows to in-progress, Subscribed or
 * failed states, delete finished unsubscribes and raise the manager's events. Mutating calls hold
 * the reader side of a shutdown lock, and ShutdownAsync takes the writer side to stop the manager.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.ActivityLogger;
using Melvitia.FileSystem.Common.Contracts;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using MediatR;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.JobCommands;
using SyncEngine;
using SyncEngine.Model;
using Melvitia.Common.Utilities.ExtensionMethods;
using IOFile = Autodesk.Common.IO.File;
using Path = System.IO.Path;
using Melvitia.Core.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>
/// Every branch that reads or writes rows picks its store with _useCWStorage, so the CW and legacy
/// paths mirror each other. They differ mainly in whether a store lock is held while event handlers
/// run.
/// </summary>
internal sealed class SubscriptionManager : IAutomationSubscriptionManager, ISubscriptionManager, IReadOnlySubscriptionManager, IRemoteSubscriptionActions
{
    /// <summary>
    /// Legacy subscription store. Changes go through LockAsync or Lock, and lock-free reads go
    /// through UnlockedReadonlyStorage.
    /// </summary>
    private readonly ISubscriptionManagerLockedStorage _storage;
    /// <summary>
    /// CW subscription store, used instead of _storage when _useCWStorage is set. ResetAsync and
    /// ProcessIncompleteSubscriptionsAsync still touch the legacy store in that mode to clean up
    /// leftover legacy rows.
    /// </summary>
    private readonly ISubscriptionManagerCWLockedStorage _cwLockedStorage;
    /// <summary>
    /// Last fallback when ModifySubscriptionsAsync maps an older unique id to a CW project id.
    /// </summary>
    private readonly IFormaProjectIdMappingStorage _formaProjectIdMapping;
    /// <summary>
    /// Created in the constructor and shared by every subscribe job. SubscriptionInitializedAsync
    /// stores the trailing-whitespace paths reported for each subscription here.
    /// </summary>
    private readonly ISubscriptionWhitespaceChecker _subscriptionWhitespaceChecker;
    /// <summary>
    /// Created in the constructor and shared by every subscribe job. SubscriptionInitializedAsync
    /// stores the long paths reported for each subscription here.
    /// </summary>
    private readonly ISubscriptionLongPathChecker _subscriptionLongPathChecker;
    private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
    private readonly ISyncManagerInitialSyncRunningCache _syncManagerInitialSyncRunningCache;
    /// <summary>
    /// Its record for a subscription's folder path is cleared whenever that subscription is queued
    /// for unsubscribe or resubscribe.
    /// </summary>
    private readonly IScannedProjectCache _scannedProjectCache;
    /// <summary>
    /// Used only to publish SubscriptionAdded after a first-time subscribe succeeds.
    /// </summary>
    private readonly IMediator _mediator;
    private readonly ILogger _logger;
    private readonly IJobProcessor _jobProcessor;
    private readonly IVirtualFileSystemLocator _fileSystemLocator;
    private readonly ILogPathProvider _logPathProvider;
    /// <summary>
    /// Mutating operations hold its reader side. ShutdownAsync takes the writer side to flip
    /// _isRunning, so it waits until every in-flight reader has finished.
    /// </summary>
    private readonly IAsyncReaderWriterLock _shutdownLock;
    private readonly ISubscriptionFactory _subscriptionFactory;
    private readonly IValidatedFeatureFlags _validatedFeatureFlags;
    private readonly ISubscriptionModifier _subscriptionModifier;
    private readonly IWorkspaceLocationProvider _workspaceLocationProvider;
    private readonly IRemotePermissionsConsumerFactory _remotePermissionsConsumerFactory;
    private readonly Melvitia.Core.Migrations.CWMigration.ICWMigrationStatusResetter _cwMigrationStatusResetter;
    private readonly ISessionAuthenticationTracker _sessionAuthenticationTracker;
    private readonly ISubscriptionActivityLogger _subscriptionActivityLogger;
    /// <summary>
    /// 0 until UpdateExistingSubscriptionsAsync runs once, then 1. It is an int so
    /// Interlocked.CompareExchange can test and set it atomically.
    /// </summary>
    private int _priorSubscriptionsRenewed;
    /// <summary>
    /// Written only under the writer side of _shutdownLock and read under the reader side. A reader
    /// that sees true therefore keeps the manager running until it releases its lock.
    /// </summary>
    private bool _isRunning;
    /// <summary>
    /// Fixed at construction from EnableProjectSelectionWithSearch, so changing the flag later does
    /// not switch a live instance between stores.
    /// </summary>
    private readonly bool _useCWStorage;

    public event EventHandler<SubscriptionInitializationEventArgs>? OnSubscriptionInitializationStarted;
    public event EventHandler? SubscriptionInitializationEnded;
    public event EventHandler<SubscriptionProcessingEventArgs>? SubscriptionProcessing;
    public event EventHandler<SubscriptionProcessedEventArgs>? SubscriptionProcessed;
    public event EventHandler<SubscriptionFolderEventArgs>? SubscriptionFailed;
    /// <summary>
    /// Forwards add and remove to the modifier, so these handlers are raised by
    /// _subscriptionModifier, not by this class.
    /// </summary>
    public event EventHandler<SubscriptionMarkedForRemovalEventArgs>? SubscriptionMarkedForRemoval
    {
        add => _subscriptionModifier.SubscriptionMarkedForRemoval += value;
        remove => _subscriptionModifier.SubscriptionMarkedForRemoval -= value;
    }
    /// <summary>
    /// Raised after a row is deleted by RemoveSubscriptionImmediatelyAsync or by a successful
    /// unsubscribe completion.
    /// </summary>
    public event Action<ISubscription>? SubscriptionRemoved;

    /// <summary>
    /// Validates each dependency with Check.IsNotNull before any assignment. It then wires the
    /// manual-retry handler and builds its own path checkers; the logger is wrapped in a context
    /// logger named after the class.
    /// </summary>
    public SubscriptionManager(ISubscriptionManagerLockedStorage storage,
                               ISubscriptionManagerCWLockedStorage cwLockedStorage,
                               IFormaProjectIdMappingStorage formaProjectIdMapping,
                               IRemoteFileSystemResolver remoteFileSystemResolver,
                               ISyncManagerInitialSyncRunningCache syncManagerInitialSyncRunningCache,
                               IScannedProjectCache scannedProjectCache,
                               IMediator mediator,
                               ILogger logger,
                               IJobProcessor jobProcessor,
                               IVirtualFileSystemLocator fileSystemLocator,
                               ILogPathProvider logPathProvider,
                               ISynchronizationFactory synchronizationFactory,
                               ISubscriptionFactory subscriptionFactory,
                               IValidatedFeatureFlags validatedFeatureFlags,
                               ISubscriptionModifier subscriptionModifier,
                               IWorkspaceLocationProvider workspaceLocationProvider,
                               IRemotePermissionsConsumerFactory remotePermissionsConsumerFactory,
                               Melvitia.Core.Migrations.CWMigration.ICWMigrationStatusResetter cwMigrationStatusResetter,
                               ISessionAuthenticationTracker sessionAuthenticationTracker,
                               ISubscriptionActivityLogger subscriptionActivityLogger)
    {
        Check.IsNotNull(storage, nameof(storage));
        Check.IsNotNull(cwLockedStorage, nameof(cwLockedStorage));
        Check.IsNotNull(formaProjectIdMapping, nameof(formaProjectIdMapping));
        Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
        Check.IsNotNull(syncManagerInitialSyncRunningCache, nameof(syncManagerInitialSyncRunningCache));
        Check.IsNotNull(scannedProjectCache, nameof(scannedProjectCache));
        Check.IsNotNull(mediator, nameof(mediator));
        Check.IsNotNull(logger, nameof(logger));
        Check.IsNotNull(jobProcessor, nameof(jobProcessor));
        Check.IsNotNull(fileSystemLocator, nameof(fileSystemLocator));
        Check.IsNotNull(logPathProvider, nameof(logPathProvider));
        Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
        Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));
        Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));
        Check.IsNotNull(subscriptionModifier, nameof(subscriptionModifier));
        Check.IsNotNull(workspaceLocationProvider, nameof(workspaceLocationProvider));
        Check.IsNotNull(remotePermissionsConsumerFactory, nameof(remotePermissionsConsumerFactory));
        Check.IsNotNull(cwMigrationStatusResetter, nameof(cwMigrationStatusResetter));
        Check.IsNotNull(sessionAuthenticationTracker, nameof(sessionAuthenticationTracker));
        Check.IsNotNull(subscriptionActivityLogger, nameof(subscriptionActivityLogger));

        // The shutdown lock comes from the factory and belongs to this instance alone.
        _shutdownLock = synchronizationFactory.CreateAsyncReaderWriterLock();

        _storage = storage;
        _cwLockedStorage = cwLockedStorage;
        _formaProjectIdMapping = formaProjectIdMapping;
        _remoteFileSystemResolver = remoteFileSystemResolver;
        _syncManagerInitialSyncRunningCache = syncManagerInitialSyncRunningCache;
        _scannedProjectCache = scannedProjectCache;
        _mediator = mediator;
        _logger = logger.CreateContextLogger(nameof(SubscriptionManager));
        _jobProcessor = jobProcessor;
        _fileSystemLocator = fileSystemLocator;
        _logPathProvider = logPathProvider;

        // Starts in the running state; only ShutdownAsync sets this to false.
        _isRunning = true;
        _validatedFeatureFlags = validatedFeatureFlags;
        _subscriptionModifier = subscriptionModifier;
        _workspaceLocationProvider = workspaceLocationProvider;
        _remotePermissionsConsumerFactory = remotePermissionsConsumerFactory;
        _cwMigrationStatusResetter = cwMigrationStatusResetter;
        _sessionAuthenticationTracker = sessionAuthenticationTracker;
        _subscriptionActivityLogger = subscriptionActivityLogger;
        _useCWStorage = validatedFeatureFlags.EnableProjectSelectionWithSearch;

        // Subscribed here and removed first thing in ShutdownAsync, so manual retry requests stop
        // reaching this instance once shutdown begins.
        _jobProcessor.ManualRetrySubscriptionsRequest += JobProcessor_ManualRetrySubscriptionsRequest;

        // One checker of each kind per manager, shared by all subscribe jobs and the initialized
        // callback.
        _subscriptionWhitespaceChecker = new SubscriptionWhitespaceChecker();
        _subscriptionLongPathChecker = new SubscriptionLongPathChecker();
        _subscriptionFactory = subscriptionFactory;
    }

    /// <summary>
    /// Read through on every access, so it reflects the flag object's current value.
    /// </summary>
    public int ProjectSubscriptionLimit => _validatedFeatureFlags.ProjectSubscriptionLimit;

    /// <summary>
    /// Lock-free read of whichever store is active. Callers get the store's collection as returned,
    /// without a copy.
    /// </summary>
    public IReadOnlyCollection<ISubscription> GetAll() =>
        _useCWStorage ? _cwLockedStorage.UnlockedReadonlyStorage.GetAll() : 
        _storage.UnlockedReadonlyStorage.GetAll();

    /// <summary>
    /// Returns one store's collection unchanged when the other is empty. Otherwise it copies both
    /// into a new list without removing duplicates: 3 CW rows and 2 legacy rows give 5 entries,
    /// even if one subscription is stored in both.
    /// </summary>
    public IReadOnlyCollection<ISubscription> GetAllAcrossStoresForMount()
    {
        // In CW mode, union both stores so whichever backend actually holds subscriptions is
        // exposed to the host's drive mounting pass.
        if (!_useCWStorage)
        {
            return _storage.UnlockedReadonlyStorage.GetAll();
        }

        IReadOnlyCollection<ISubscription> cw = _cwLockedStorage.UnlockedReadonlyStorage.GetAll();
        IReadOnlyCollection<ISubscription> alt = _storage.UnlockedReadonlyStorage.GetAll();
        if (alt.Count == 0)
        {
            return cw;
        }
        if (cw.Count == 0)
        {
            return alt;
        }

        List<ISubscription> merged = new(cw.Count + alt.Count);
        merged.AddRange(cw);
        merged.AddRange(alt);
        return merged;
    }

    /// <summary>
    /// Subscribes to a single Common Workspace project. This method is stateless: it resolves the project's
    /// root folder metadata on demand and writes the subscription to storage in <see cref="SubscriptionState.SubscribePending"/>.
    /// The caller is responsible for triggering the sync engine.
    /// </summary>
    public async Task<bool> SubscribeCWAsync(CommonWorkspaceProjectProvider.CWHubInfo hub, CommonWorkspaceProjectProvider.CWProjectInfo project, CancellationToken ct)
    {
        // The flag is checked before the arguments, so a disabled flag throws
        // InvalidOperationException even for null input.
        if (!_useCWStorage)
        {
            throw new InvalidOperationException("SubscribeCWAsync requires the EnableProjectSelectionWithSearch feature flag to be enabled.");
        }

        Check.IsNotNull(hub, nameof(hub));
        Check.IsNotNull(project, nameof(project));

        _logger.Info("SubscribeCWAsync: projectId={ProjectId} hubId={HubId} driveType={DriveType}",
            project.ProjectId, hub.HubId, project.DriveType);

        // Holds the shutdown reader lock until the method returns, covering both the network call
        // and the storage write. If the manager is stopped this throws OperationCanceledException.
        using var shutdownLock = await ObtainShutdownLockOrThrow(
            "SubscribeCW was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(project.DriveType);

        string rootFolderId;
        string fileSystemIdMetaData;
        // Only non-cancellation errors turn into a false result; cancellation propagates to the
        // caller.
        try
        {
            (rootFolderId, fileSystemIdMetaData) = await remoteFileSystem
                .ResolveSubscriptionMetaDataAsync(hub, project, ct)
                .ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.Warn(ex, "Failed to resolve metadata for project {ProjectId}", project.ProjectId);
            return false;
        }

        // A null or empty root folder id means there is nothing to subscribe to, so no row is
        // written and the caller gets false.
        if (string.IsNullOrEmpty(rootFolderId))
        {
            _logger.Warn("Skipping subscribe for project {ProjectId}: metadata resolution returned empty rootFolderId", project.ProjectId);
            return false;
        }

        _logger.Info("SubscribeCWAsync: metadata resolved for project {ProjectId} rootFolderId={RootFolderId}",
            project.ProjectId, rootFolderId);

        // Writes the row in SubscribePending without creating a job. The change only takes effect
        // after CommitCWSubscriptionChangesAsync or another call posts the stored rows.
        await WriteCWSubscriptionToStorageAsync(hub, project, rootFolderId, fileSystemIdMetaData, ct).ConfigureAwait(false);

        return true;
    }

    /// <summary>
    /// Marks a CW project subscription as <see cref="SubscriptionState.UnsubscribePending"/> in the CW storage.
    /// The caller is responsible for running the sync engine which will pick up the unsubscription.
    /// </summary>
    public async Task UnsubscribeCWAsync(string projectId, CancellationToken ct)
    {
        if (!_useCWStorage)
        {
            throw new InvalidOperationException("UnsubscribeCWAsync requires the EnableProjectSelectionWithSearch feature flag to be enabled.");
        }

        _logger.Info("UnsubscribeCWAsync: projectId={ProjectId}", projectId);

        // Lock order here is the shutdown reader lock first, then the CW store lock, the same
        // order CommitCWSubscriptionChangesAsync and ModifySubscriptionsAsync use.
        using var shutdownLock = await ObtainShutdownLockOrThrow(
            "UnsubscribeCW was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

        using var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(UnsubscribeCWAsync)).ConfigureAwait(false);
        MarkProjectForUnsubscribe(lockedCWStorage.Resource, projectId);
    }

    /// <summary>
    /// Presence in the CW store is judged by the project having a sync database guid. A project
    /// without one is only logged and left untouched, so unknown ids do no harm.
    /// </summary>
    private void MarkProjectForUnsubscribe(ISubscriptionManagerCWStorage cwStorage, string projectId)
    {
        if (cwStorage.GetProjectSyncDbGuid(projectId) == null)
        {
            _logger.Warn("MarkProjectForUnsubscribe: project {ProjectId} not found in CW storage — nothing to unsubscribe", projectId);
            return;
        }
        // Only the state changes. The row stays until an unsubscribe job completes and
        // UnsubscribeJobCompleteCallbackAsync deletes it.
        cwStorage.UpdateState(projectId, SubscriptionState.UnsubscribePending);

        _logger.Info("MarkProjectForUnsubscribe: project {ProjectId} state set to UnsubscribePending", projectId);
    }

    /// <summary>
    /// Reads all CW subscriptions from storage and posts them to the sync algorithm for processing.
    /// Operation type is determined per subscription by its state (SubscribePending → subscribe,
    /// UnsubscribePending → unsubscribe).
    /// </summary>
    public async Task CommitCWSubscriptionChangesAsync(CancellationToken ct)
    {
        if (!_useCWStorage)
        {
            throw new InvalidOperationException("CommitCWSubscriptionChangesAsync requires the EnableProjectSelectionWithSearch feature flag to be enabled.");
        }

        _logger.Info("CommitCWSubscriptionChangesAsync: committing subscription changes");

        using var shutdownLock = await ObtainShutdownLockOrThrow(
            "CommitCWSubscriptionChanges was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

        IReadOnlyCollection<ISubscription> allSubs;
        // The snapshot is taken under the CW lock, and posting happens after the block closes. Job
        // creation during posting takes the same CW lock through StorageUpdateJobValueId.
        using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(CommitCWSubscriptionChangesAsync)).ConfigureAwait(false))
        {
            allSubs = lockedCWStorage.Resource.GetAll();
        }

        _logger.Info("CommitCWSubscriptionChangesAsync: committing {Count} total subscription(s)", allSubs.Count.ToString());
        // Every row is passed, not only the changed ones. PostSetSubscriptionsAsync picks those in
        // pending or failed states, so earlier failures are queued again as well.
        await PostSetSubscriptionsAsync(allSubs).ConfigureAwait(false);
    }

    /// <summary>
    /// Applies CW subscription changes: unsubscribes first, then subscribes,
    /// then calls <see cref="CommitCWSubscriptionChangesAsync"/> once to process all changes together.
    /// </summary>
    public async Task SetCWSubscriptionsAsync(
        IReadOnlyList<string> projectIdsToUnsubscribe,
        IReadOnlyList<(CommonWorkspaceProjectProvider.CWHubInfo Hub, CommonWorkspaceProjectProvider.CWProjectInfo Project)> toSubscribe,
        CancellationToken ct)
    {
        // Unlike the single-project calls, null lists are rejected before the feature flag is
        // checked.
        Check.IsNotNull(projectIdsToUnsubscribe, nameof(projectIdsToUnsubscribe));
        Check.IsNotNull(toSubscribe, nameof(toSubscribe));

        if (!_useCWStorage)
        {
            throw new InvalidOperationException("SetCWSubscriptionsAsync requires the EnableProjectSelectionWithSearch feature flag to be enabled.");
        }

        _logger.Info("SetCWSubscriptionsAsync: unsubscribe={UnsubscribeCount} subscribe={SubscribeCount}",
            projectIdsToUnsubscribe.Count.ToString(), toSubscribe.Count.ToString());

        // Mark projects for unsubscription before committing — commit reads all subs from storage
        // and posts them to the sync algorithm, so marks must land first.
        foreach (var projectId in projectIdsToUnsubscribe)
        {
            // Each call takes and releases the shutdown and CW locks on its own. Unknown ids are
            // skipped inside MarkProjectForUnsubscribe.
            await UnsubscribeCWAsync(projectId, ct).ConfigureAwait(false);
        }

        // Resolve metadata for all projects to subscribe in parallel, then write to storage sequentially.
        // Semaphore caps concurrent network calls.
        if (toSubscribe.Count > 0)
        {
            // Results come back in the same order as toSubscribe, because Task.WhenAll keeps input
            // order.
            IReadOnlyList<ResolvedSubscriptionMetaData> resolved = await ResolveSubscriptionMetaDataBatchAsync(toSubscribe, ct).ConfigureAwait(false);
            foreach (var r in resolved)
            {
                // A failed project is only logged; the rest of the batch is still written and
                // committed.
                if (!r.Success)
                {
                    _logger.Warn("SetCWSubscriptionsAsync: metadata resolution failed for project {ProjectId} — skipped", r.Project.ProjectId);
                    continue;
                }
                // Storage writes run one after another because each takes the CW lock, so the
                // local path of each project is decided in turn.
                await WriteCWSubscriptionToStorageAsync(r.Hub, r.Project, r.RootFolderId, r.FileSystemIdMetaData, ct).ConfigureAwait(false);
            }
        }

        // Runs even when both lists are empty, so a call with no changes still reposts every
        // stored row.
        await CommitCWSubscriptionChangesAsync(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Caps how many metadata requests run at once; for example, 10 projects resolve with at most 4
    /// in flight.
    /// </summary>
    private const int MaxConcurrentMetadataResolutions = 4;

    private async Task<IReadOnlyList<ResolvedSubscriptionMetaData>> ResolveSubscriptionMetaDataBatchAsync(
        IReadOnlyList<(CommonWorkspaceProjectProvider.CWHubInfo Hub, CommonWorkspaceProjectProvider.CWProjectInfo Project)> toSubscribe,
        CancellationToken ct)
    {
        // Disposed only after Task.WhenAll completes, so no task touches it after disposal.
        using var semaphore = new SemaphoreSlim(MaxConcurrentMetadataResolutions);
        return await Task.WhenAll(toSubscribe.Select(async entry =>
        {
            // The wait happens before the try, so a cancelled wait throws without reaching the
            // finally and without releasing a slot it never took.
            await semaphore.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                // Hold the shutdown reader lock for the whole metadata resolution so ShutdownAsync
                // cannot stop the manager while the request is in flight.
                using var lease = await ObtainShutdownLockOrThrow(
                    "Metadata resolution was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

                // The resolver is looked up per entry, so projects of different drive types in one
                // batch go to their own remote file systems.
                var (rootFolderId, fileSystemIdMetaData) = await _remoteFileSystemResolver
                    .GetRemoteFileSystem(entry.Project.DriveType)
                    .ResolveSubscriptionMetaDataAsync(entry.Hub, entry.Project, ct)
                    .ConfigureAwait(false);

                // An empty root id produces a failed result instead of an exception, matching how
                // SubscribeCWAsync treats it.
                if (string.IsNullOrEmpty(rootFolderId))
                {
                    _logger.Warn("ResolveSubscriptionMetaDataBatchAsync: empty rootFolderId for project {ProjectId}", entry.Project.ProjectId);
                    return new ResolvedSubscriptionMetaData(entry.Hub, entry.Project, string.Empty, string.Empty, false);
                }

                _logger.Info("ResolveSubscriptionMetaDataBatchAsync: resolved project {ProjectId} rootFolderId={RootFolderId}",
                    entry.Project.ProjectId, rootFolderId);

                return new ResolvedSubscriptionMetaData(entry.Hub, entry.Project, rootFolderId, fileSystemIdMetaData, true);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Per-project errors become failed results, so one bad project does not fail the
                // batch. Cancellation, including the OperationCanceledException from a stopped
                // manager, is not caught and fails the whole Task.WhenAll.
                _logger.Warn(ex, "ResolveSubscriptionMetaDataBatchAsync: failed for project {ProjectId}", entry.Project.ProjectId);
                return new ResolvedSubscriptionMetaData(entry.Hub, entry.Project, string.Empty, string.Empty, false);
            }
            finally
            {
                // Runs on success, failure and cancellation once a slot was taken, freeing that
                // slot for the next waiting entry.
                semaphore.Release();
            }
        })).ConfigureAwait(false);
    }

    /// <summary>
    /// Carries one resolution result. On failure both id strings are empty and Success is false.
    /// </summary>
    private readonly record struct ResolvedSubscriptionMetaData(
        CommonWorkspaceProjectProvider.CWHubInfo Hub,
        CommonWorkspaceProjectProvider.CWProjectInfo Project,
        string RootFolderId,
        string FileSystemIdMetaData,
        bool Success);

    private async Task WriteCWSubscriptionToStorageAsync(CommonWorkspaceProjectProvider.CWHubInfo hub, CommonWorkspaceProjectProvider.CWProjectInfo project, string rootFolderId, string fileSystemIdMetaData, CancellationToken ct)
    {
        // The candidate path is the workspace folder, then the hub name, then the project name,
        // each name stripped of characters invalid in file names. It is built before the lock is
        // taken.
        var localPath = Path.Combine(
            _workspaceLocationProvider.WorkspacePath,
            IOFile.RemoveInvalidFileNameCharacters(hub.HubName),
            IOFile.RemoveInvalidFileNameCharacters(project.ProjectName));

        using var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(WriteCWSubscriptionToStorageAsync)).ConfigureAwait(false);

        ISubscriptionManagerCWStorage cwStorage = lockedCWStorage.Resource;

        // Decided while holding the CW lock, so IsLocalPathTaken sees every row written so far and
        // two concurrent writes cannot both claim the same folder.
        localPath = Melvitia.Core.Utils.SubscriptionManagerUtils.ComputeUniqueLocalPath(localPath, project.ProjectId, cwStorage.IsLocalPathTaken);

        string? existingGuid = cwStorage.GetProjectSyncDbGuid(project.ProjectId);
        // Reusing an existing guid keeps a re-subscribed project tied to its earlier sync
        // database. Only a project with no row yet gets a fresh guid.
        string syncDbGuid = existingGuid ?? Guid.NewGuid().ToString();
        _logger.Info("WriteCWSubscriptionToStorageAsync: re-subscribe guard for project {ProjectId} — {GuardResult}", project.ProjectId, existingGuid is not null ? "reusing existing SyncDbGuid" : "generating new SyncDbGuid");

        // Missing web URLs and a missing collection id are stored as empty strings, and the row is
        // written with no flags.
        cwStorage.AddOrUpdate(
            hub.HubId, hub.HubName, hub.HubWebUrl ?? string.Empty,
            project.ProjectId, project.ProjectName, project.ProjectWebUrl ?? string.Empty,
            project.CollectionId ?? string.Empty,
            rootFolderId,
            fileSystemIdMetaData,
            syncDbGuid, localPath, project.DriveType, SubscriptionFlags.None);

        // Set after AddOrUpdate so the state lands on the row just written, whether that row was
        // new or already present.
        cwStorage.UpdateState(project.ProjectId, SubscriptionState.SubscribePending);
    }

    /// <summary>
    /// Returns the project IDs of all CW project subscriptions that are not in
    /// <see cref="SubscriptionState.UnsubscribePending"/>. Returns an empty collection when CW mode is not active.
    /// </summary>
    public IReadOnlyCollection<string> GetActiveCWProjectIds()
    {
        // Outside CW mode this returns an empty array instead of throwing, unlike the mutating CW
        // calls.
        if (!_useCWStorage)
        {
            return Array.Empty<string>();
        }

        return _cwLockedStorage.UnlockedReadonlyStorage.GetActiveProjectIds();
    }

    /// <summary>
    /// Returns info about all subscribed CW projects.
    /// </summary>
    public IReadOnlyCollection<CWSubscribedProject> GetSubscribedCWProjects()
    {
        // Returns an empty array outside CW mode. In CW mode it reads the store without taking the
        // lock.
        if (!_useCWStorage)
        {
            return Array.Empty<CWSubscribedProject>();
        }

        var projects = _cwLockedStorage.UnlockedReadonlyStorage.GetSubscribedProjects();
        _logger.Info("GetSubscribedCWProjects: returning {Count} subscribed project(s)", projects.Count.ToString());
        return projects;
    }

    public async Task ShutdownAsync()
    {
        _logger.Info("Stopping Subscription Manager...");

        // Detached before the writer lock so no new manual retry starts while shutdown waits.
        _jobProcessor.ManualRetrySubscriptionsRequest -= JobProcessor_ManualRetrySubscriptionsRequest;

        // Taking the writer side waits for every operation holding the reader side. Afterwards
        // ObtainShutdownLockOrThrow and ExecuteWithShutdownLockIfRunningAsync see _isRunning as
        // false. CancellationToken.None means this wait cannot be abandoned.
        using (await _shutdownLock.WriterLockAsync(CancellationToken.None).ConfigureAwait(false))
        {
            _isRunning = false;
        }

        // Runs after the running flag is cleared, so no guarded call can post new subscription
        // jobs in between.
        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);

        // Sets an empty subscription job list scoped to all drives.
        jobSetter.SetJobs([], new DriveJobFamily(JobFamily.Subscription, DriveJobFamily.AllDrives), false);

        _logger.Info("Subscription Manager stoped.");
    }

    /// <summary>
    /// Cancels the remote subscriber of every subscription in the active store concurrently. It
    /// does not take the shutdown lock and leaves stored states unchanged.
    /// </summary>
    public async Task StopAllSyncAsync() =>
        await Task.WhenAll(GetAll().Select(StopSyncAsync).ToList()).ConfigureAwait(false);

    /// <summary>
    /// Looks up the remote file system by the subscription's drive type and cancels its subscriber
    /// for the subscription folder id.
    /// </summary>
    private async Task StopSyncAsync(ISubscription subscription)
    {
        await _remoteFileSystemResolver
                    .GetRemoteFileSystem(subscription.DriveType)
                    .CancelRemoteFileSystemSubscriberAsync(subscription.FolderId)
                    .ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes a row only when it is in SubscribeFailed or UnsubscribeFailed; ResubscribeFailed and
    /// UpdateFailed rows are refused. Returns false for a missing row, any other state or a delete
    /// that reports failure, and true once the remaining rows are reprocessed.
    /// </summary>
    public async Task<bool> RemoveFailedSubscriptionAsync(JobValueId jobValueId, CancellationToken ct)
    {
        if (_useCWStorage)
        {
            IEnumerable<ISubscription> cwSubscriptions;
            using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(RemoveFailedSubscriptionAsync)).ConfigureAwait(false))
            {
                var cwStorage = lockedCWStorage.Resource;
                var subscription = cwStorage.SingleOrDefault(jobValueId);

                if (subscription == null)
                {
                    _logger.Warn("Could not remove failed subscription: subscription with Job Value ID = {JobValueId} does not exist", jobValueId.Value);
                    return false;
                }

                if (subscription.State != SubscriptionState.UnsubscribeFailed && subscription.State != SubscriptionState.SubscribeFailed)
                {
                    _logger.Warn("Could not remove failed subscription: subscription with Job Value ID = {JobValueId}, Name = {SubscriptionName}, State = {SubscriptionState} is not in a failed state", jobValueId.Value, subscription.SubscriptionName, subscription.State);
                    return false;
                }

                // The id is passed to the CW store's Delete as IJobValueId.
                var didDelete = cwStorage.Delete((IJobValueId)jobValueId);

                if (!didDelete)
                {
                    _logger.Warn("Could not remove failed subscription: failed to remove subscription with Job Value ID = {JobValueId}, Name = {SubscriptionName} from the database", jobValueId.Value, subscription.SubscriptionName);
                    return false;
                }

                // The snapshot is taken after the delete while still inside the lock. The job
                // setter is acquired only after the lock is released.
                cwSubscriptions = cwStorage.GetAll();
            }

            // Process remaining CW subscriptions for incomplete state
            using var cwJobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
            // Reprocesses all remaining rows, in-progress ones included, so removing one failed
            // row also requeues other unfinished work.
            var cwSubscriptionsByState = GetSubscriptionsByStateForProcessIncompleteSubscriptions(cwSubscriptions);
            await ProcessIncompleteSubscriptionsInternalAsync(cwJobSetter, cwSubscriptionsByState, ct).ConfigureAwait(false);

            return true;
        }

        IEnumerable<ISubscription> subscriptions;
        using (var lockedStorage = await _storage.LockAsync(ct, nameof(RemoveFailedSubscriptionAsync)).ConfigureAwait(false))
        {
            var storage = lockedStorage.Resource;
            var subscription = storage.SingleOrDefault(jobValueId);

            if (subscription == null)
            {
                _logger.Warn("Could not remove failed subscription: subscription with Job Value ID = {JobValueId} does not exist", jobValueId.Value);
                return false;
            }

            if (subscription.State != SubscriptionState.UnsubscribeFailed && subscription.State != SubscriptionState.SubscribeFailed)
            {
                _logger.Warn("Could not remove failed subscription: subscription with Job Value ID = {JobValueId}, Name = {SubscriptionName}, State = {SubscriptionState} is not in a failed state", jobValueId.Value, subscription.SubscriptionName, subscription.State);
                return false;
            }

            var didDelete = storage.Delete(jobValueId);

            if (!didDelete)
            {
                _logger.Warn("Could not remove failed subscription: failed to remove subscription with Job Value ID = {JobValueId}, Name = {SubscriptionName} from the database", jobValueId.Value, subscription.SubscriptionName);
                return false;
            }

            subscriptions = storage.GetAll();
        }

        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
        var subscriptionsByState = GetSubscriptionsByStateForProcessIncompleteSubscriptions(subscriptions);
        await ProcessIncompleteSubscriptionsInternalAsync(jobSetter, subscriptionsByState, ct).ConfigureAwait(false);

        return true;
    }

    /// <summary>
    /// Deletes a row by drive type and folder id without running an unsubscribe job.
    /// SubscriptionRemoved is raised with the caller's object, not with a reread row.
    /// </summary>
    public async Task<bool> RemoveSubscriptionImmediatelyAsync(ISubscription subscription, CancellationToken ct)
    {
        var driveType = subscription.DriveType;
        var fileSystemId = subscription.FolderId;

        if (_useCWStorage)
        {
            using var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(RemoveSubscriptionImmediatelyAsync)).ConfigureAwait(false);
            var cwStorage = lockedCWStorage.Resource;

            if (cwStorage.SingleOrDefault(driveType, fileSystemId) == null)
            {
                _logger.Warn("Could not remove subscription with drive {driveType} and ID {fileSystemId} - The subscription does not exist in storage", driveType, fileSystemId);
                return false;
            }

            // CW mode ignores Delete's return value.
            cwStorage.Delete(driveType, fileSystemId);

            // Raised while the CW lock is still held, because the using declaration lasts until
            // the enclosing block ends.
            SubscriptionRemoved?.Invoke(subscription);
            return true;
        }

        using var lockedStorage = await _storage.LockAsync(ct, nameof(RemoveSubscriptionImmediatelyAsync)).ConfigureAwait(false);
        var storage = lockedStorage.Resource;

        if (storage.SingleOrDefault(driveType, fileSystemId) == null)
        {
            _logger.Warn("Could not remove subscription with drive {driveType} and ID {fileSystemId} - The subscription does not exist in storage", driveType, fileSystemId);
            return false;
        }

        // Legacy mode, unlike CW mode, returns false when Delete reports that no row was removed.
        if (!storage.Delete(driveType, fileSystemId))
        {
            _logger.Warn("Could not remove subscription with drive {driveType} and ID {fileSystemId} - Delete operation returned false", driveType, fileSystemId);
            return false;
        }

        SubscriptionRemoved?.Invoke(subscription);
        return true;
    }

    /// <summary>
    /// In CW mode only the removal ids are read and toAdd is not used. In legacy mode, empty inputs
    /// return an empty array without posting anything.
    /// </summary>
    public async Task<IReadOnlyCollection<ISubscription>> ModifySubscriptionsAsync(IEnumerable<ISubscription> toAdd, IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToRemove, CancellationToken ct)
    {
        // Checked before any lock is taken, so an already-cancelled token throws in both modes.
        ct.ThrowIfCancellationRequested();

        if (_useCWStorage)
        {
            using (await ObtainShutdownLockOrThrow(
                  "ModifySubscriptions was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false))
            {
                IReadOnlyCollection<ISubscription> allSubscriptions;
                using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(ModifySubscriptionsAsync)).ConfigureAwait(false))
                {
                    var cwStorage = lockedCWStorage.Resource;

                    foreach (var uniqueId in subscriptionUniqueIdsToRemove.Select(uniqueId => uniqueId.Value))
                    {
                        // Each id is tried as a CW project id, then as a root folder id, then
                        // through the older-id mapping store. For example, an id with no sync guid
                        // and no matching root folder falls through to the mapping store.
                        var projectId = cwStorage.GetProjectSyncDbGuid(uniqueId) != null
                            ? uniqueId
                            : cwStorage.GetProjectIdByRootFolderId(uniqueId) ??
                              _formaProjectIdMapping.TryGetCwProjectIdByOldUniqueId(uniqueId);

                        if (projectId == null)
                        {
                            _logger.Warn("ModifySubscriptionsAsync: could not resolve unique ID {UniqueId} to a CW project — skipping", uniqueId);
                            continue;
                        }

                        // Already under the CW lock here, so the helper gets the locked store
                        // instead of going through UnsubscribeCWAsync.
                        MarkProjectForUnsubscribe(cwStorage, projectId);
                    }
                    allSubscriptions = cwStorage.GetAll();
                }

                await PostSetSubscriptionsAsync(allSubscriptions).ConfigureAwait(false);
                // Reads the store again after posting, so rows changed while jobs were created are
                // reflected in the result.
                return _cwLockedStorage.UnlockedReadonlyStorage.GetAll();
            }
        }

        var hasSubscriptionsToRemove = subscriptionUniqueIdsToRemove.Any();

        if (!toAdd.Any() && !hasSubscriptionsToRemove)
        {
            return Array.Empty<ISubscription>();
        }

        using var shutdownLock = await ObtainShutdownLockOrThrow(
              "Modifying subscriptions was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

        // Legacy path: the modifier applies additions and removals under the store lock and
        // returns the new full set. That set is posted for job creation after the lock is
        // released.
        var newAllSubscriptions = await ModifySubscriptionsImplAsync(toAdd, subscriptionUniqueIdsToRemove, ct).ConfigureAwait(false);

        await PostSetSubscriptionsAsync(newAllSubscriptions).ConfigureAwait(false);

        return newAllSubscriptions;
    }

    private async Task<IReadOnlyCollection<ISubscription>> ModifySubscriptionsImplAsync(
        IEnumerable<ISubscription> toAdd,
        IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToRemove,
        CancellationToken ct)
    {
        // The store lock is scoped to this helper, so it is released before
        // PostSetSubscriptionsAsync runs.
        using var lockedStorage = await _storage.LockAsync(ct, nameof(ModifySubscriptionsImplAsync)).ConfigureAwait(false);
        return _subscriptionModifier.ModifySubscriptions(lockedStorage.Resource, toAdd, subscriptionUniqueIdsToRemove);
    }

    /// <summary>
    /// Moves every subscription toward removal. In legacy mode this is SetSubscriptionsAsync with
    /// an empty candidate list. In CW mode every CW row is marked UnsubscribePending, and legacy
    /// rows are cleaned up too unless an authenticated user has been seen this session.
    /// </summary>
    public async Task ResetAsync(CancellationToken ct)
    {
        if (_useCWStorage)
        {
            using (await ObtainShutdownLockOrThrow(
                "Reset was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false))
            {
                IReadOnlyCollection<ISubscription> snapshotCw;
                using (var lockedCW = await _cwLockedStorage.LockAsync(ct, nameof(ResetAsync)).ConfigureAwait(false))
                {
                    var cw = lockedCW.Resource;
                    // ToList copies the rows first so their states can be changed while iterating.
                    foreach (var sub in cw.GetAll().ToList())
                    {
                        cw.UpdateState(sub.DriveType, sub.FolderId, SubscriptionState.UnsubscribePending);
                    }
                    snapshotCw = cw.GetAll();
                }

                // Once an authenticated user has been seen this session, only CW rows are posted,
                // and the legacy store and migration status are left alone.
                if (_sessionAuthenticationTracker.HasObservedAuthenticatedUserInThisSession)
                {
                    await PostSetSubscriptionsAsync(snapshotCw).ConfigureAwait(false);
                    return;
                }

                IReadOnlyCollection<ISubscription> snapshotLegacy;
                using (var lockedLegacy = await _storage.LockAsync(ct, nameof(ResetAsync)).ConfigureAwait(false))
                {
                    var legacy = lockedLegacy.Resource;
                    // Rows whose drive type the resolver no longer knows are deleted first, before
                    // any legacy row is marked.
                    ForceDeleteUnresolvableLegacyRows(legacy);
                    var legacyByUniqueId = SubscriptionManagerStorageUtilities.GetAllSubscriptionsByUniqueIdMapping(legacy);
                    // Applies an empty candidate list to the legacy store through the modifier,
                    // the same call legacy SetSubscriptionsAsync makes.
                    _subscriptionModifier.SetSubscriptions(legacy, new List<ISubscription>(), legacyByUniqueId);
                    // Then any row the modifier left outside an unsubscribe state is forced to
                    // UnsubscribePending, so every remaining legacy row is queued for removal.
                    ForceMarkLegacyStatesForCleanup(legacy);
                    snapshotLegacy = legacy.GetAll();
                }

                var merged = snapshotCw.Concat(snapshotLegacy).ToList();
                // CW and legacy rows are posted together with isPreviousUserCleanup set, and that
                // value reaches each unsubscribe job.
                await PostSetSubscriptionsAsync(merged, isPreviousUserCleanup: true).ConfigureAwait(false);
                // Cleared only after the cleanup jobs have been posted.
                _cwMigrationStatusResetter.ClearForUserSwitchCleanup();
            }
            return;
        }

        await SetSubscriptionsAsync(new List<ISubscription>(), ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes, without an unsubscribe job, each legacy row whose drive type the resolver rejects;
    /// every other row is kept.
    /// </summary>
    private void ForceDeleteUnresolvableLegacyRows(ISubscriptionManagerStorage legacyStorage)
    {
        foreach (var sub in legacyStorage.GetAll().ToList())
        {
            if (!IsDriveTypeResolvable(sub.DriveType))
            {
                _logger.Warn(
                    "Legacy subscription {SubscriptionName} ({DriveType}) is unsupported in CW mode; force-deleting the DB row. On-disk workspace artifacts under this drive may remain (inert because the drive is not mounted).",
                    sub.SubscriptionName, sub.DriveType);
                legacyStorage.Delete(sub.DriveType, sub.FolderId);
            }
        }
    }

    /// <summary>
    /// Rows already in any unsubscribe state keep that state. Every other row, for example
    /// Subscribed or SubscribeFailed, becomes UnsubscribePending.
    /// </summary>
    private static void ForceMarkLegacyStatesForCleanup(ISubscriptionManagerStorage legacyStorage)
    {
        foreach (var sub in legacyStorage.GetAll().ToList())
        {
            switch (sub.State)
            {
                case SubscriptionState.UnsubscribeInProgress:
                case SubscriptionState.UnsubscribePending:
                case SubscriptionState.UnsubscribeFailed:
                    continue;
                default:
                    legacyStorage.UpdateState(sub.DriveType, sub.FolderId, SubscriptionState.UnsubscribePending);
                    break;
            }
        }
    }

    /// <summary>
    /// Only InvalidOperationException from the resolver counts as an unknown drive type; other
    /// exceptions propagate to the caller.
    /// </summary>
    private bool IsDriveTypeResolvable(string driveType)
    {
        try
        {
            _ = _remoteFileSystemResolver.GetRemoteFileSystem(driveType);
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    /// <summary>
    /// Legacy-only entry point: replaces the stored set with the candidates through the modifier,
    /// then posts the result. In CW mode it logs a warning and returns without any change.
    /// </summary>
    public async Task SetSubscriptionsAsync(IEnumerable<ISubscription> candidates, CancellationToken ct)
    {
        Check.IsNotNull(candidates, nameof(candidates));

        if (_useCWStorage)
        {
            _logger.Warn("SetSubscriptionsAsync is not supported when the CW storage backend is active. Use SubscribeCWAsync/UnsubscribeCWAsync instead.");
            return;
        }

        // If the manager is stopped, the action is skipped with a warning instead of throwing.
        await ExecuteWithShutdownLockIfRunningAsync("Not adding subscription candidates. SubscriptionManager has been stopped.", ct, async () =>
        {
            IReadOnlyCollection<ISubscription> newSubscriptions;
            using (var lockedStorage = await _storage.LockAsync(ct, nameof(SetSubscriptionsAsync)).ConfigureAwait(false))
            {
                var storage = lockedStorage.Resource;
                // The mapping is built from the locked store, so the modifier compares the
                // candidates against rows that cannot change in the meantime.
                var subscriptionsByUniqueId = SubscriptionManagerStorageUtilities.GetAllSubscriptionsByUniqueIdMapping(storage);
                newSubscriptions = _subscriptionModifier.SetSubscriptions(storage, candidates, subscriptionsByUniqueId);
            }
            // Posting runs after the store lock is released but still inside the shutdown reader
            // lock.
            await PostSetSubscriptionsAsync(newSubscriptions).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Groups rows by pending or failed state, leaving in-progress rows out. It raises
    /// OnSubscriptionInitializationStarted with the subscribe and unsubscribe groups, then creates
    /// jobs. The job setter is held for the whole call.
    /// </summary>
    private async Task PostSetSubscriptionsAsync(IReadOnlyCollection<ISubscription> allSubscriptions, bool isPreviousUserCleanup = false)
    {
        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);

        var toSubscribe = allSubscriptions
            .GetByState(SubscriptionState.SubscribePending, SubscriptionState.SubscribeFailed);
        var toUnsubscribe = allSubscriptions
            .GetByState(SubscriptionState.UnsubscribePending, SubscriptionState.UnsubscribeFailed);
        var toResubscribe = allSubscriptions
            .GetByState(SubscriptionState.ResubscribePending, SubscriptionState.ResubscribeFailed);

        var subscriptionsByState = new SubscriptionsByState(toSubscribe, toUnsubscribe, toResubscribe);

        OnSubscriptionInitializationStarted?.Invoke(this, new SubscriptionInitializationEventArgs(allSubscriptions, subscriptionsByState.ToSubscribe, subscriptionsByState.ToUnsubscribe));

        // An empty retry list means no job is marked for retry, so the null default of
        // ProcessSubscriptionChanges does not apply here.
        ProcessSubscriptionChanges(jobSetter, subscriptionsByState, Array.Empty<JobValueId>(), isPreviousUserCleanup: isPreviousUserCleanup);
    }

    /// <summary>
    /// Finds an account folder among the remote root's children and a project folder under it, both
    /// matched by case-insensitive name. It then adds a subscription for that pair to the currently
    /// subscribed set. A missing account or project throws InvalidOperationException.
    /// </summary>
    async Task IAutomationSubscriptionManager.FindAndSubscribeAsync(string driveType, string accountName, string projectName, CancellationToken ct)
    {
        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(driveType);
        var response = await remoteFileSystem.GetChildrenAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, remoteFileSystem.RootFolderId, ct).ConfigureAwait(false);
        var accountItem = response.Items.FirstOrDefault(a => string.Equals(a.Name.Value, accountName, StringComparison.InvariantCultureIgnoreCase))
                            ?? throw new InvalidOperationException($"Account '{accountName}' not found");
        var projectResponse = await remoteFileSystem.GetChildrenAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, accountItem.Id, ct).ConfigureAwait(false);
        var projectItem = projectResponse.Items.FirstOrDefault(a => string.Equals(a.Name.Value, projectName, StringComparison.InvariantCultureIgnoreCase))
                            ?? throw new InvalidOperationException($"Project '{projectName}' not found");

        // The account folder has no parent and its flag is false. The project folder records the
        // account id as its parent and is flagged true.
        var accountFolder = new SubscriptionFolder(driveType, accountItem.Id, new FileSystemName(accountName), accountItem.DisplayName, false, null, accountItem.Properties);
        var projectFolder = new SubscriptionFolder(driveType, projectItem.Id, new FileSystemName(projectName), projectItem.DisplayName, true, accountItem.Id, projectItem.Properties);

        // Created in the Initial state; SetSubscriptionsAsync decides how it joins the stored set.
        var newSubscription = _subscriptionFactory.CreateSubscription(driveType, [accountFolder, projectFolder], SubscriptionState.Initial);

        var subscribedSubscriptions = GetAll().Subscribed();
        var newAllSubscriptions = new List<ISubscription>();
        // Union keeps a single copy when the new subscription equals one already subscribed.
        newAllSubscriptions.AddRange(subscribedSubscriptions.Union([newSubscription]));

        // In CW mode SetSubscriptionsAsync only logs a warning, so this call adds nothing there.
        await SetSubscriptionsAsync(newAllSubscriptions, ct);
    }

    /// <summary>
    /// CW mode sets UnsubscribePending directly with a blocking lock and ignores reason. Legacy
    /// mode hands the subscription and reason to the modifier.
    /// </summary>
    public void MarkForUnsubscribe(ISubscription subscription, SubscriptionMarkForRemovalReason reason, CancellationToken ct)
    {
        if (_useCWStorage)
        {
            using var lockedCWStorage = _cwLockedStorage.Lock(ct, nameof(MarkForUnsubscribe));
            lockedCWStorage.Resource.UpdateState(subscription.DriveType, subscription.FolderId, SubscriptionState.UnsubscribePending);
            return;
        }

        _subscriptionModifier.MarkForUnsubscribe(subscription, reason, ct);
    }

    /// <summary>
    /// Turns grouped rows into jobs. It drops pending permission jobs for subscriptions leaving or
    /// resubscribing, marks retries, then hands the new subscription jobs to the setter. Creating
    /// each job also writes its value id to storage.
    /// </summary>
    private void ProcessSubscriptionChanges(IJobSetter jobSetter, SubscriptionsByState subscriptionsByState, IEnumerable<JobValueId>? jobsToRetry = null, bool isPreviousUserCleanup = false)
    {
        // An unsubscribe job is null when CW mode skips an unknown drive type; OfType<IJob> drops
        // those.
        var unsubscribeJobs = subscriptionsByState.ToUnsubscribe
                            .Select(sub => CreateUnsubscribeJob(sub, isPreviousUserCleanup))
                            .OfType<IJob>();
        // The LINQ chain is lazy until ToList, so every Create*Job call runs here, each taking a
        // store lock to write a job value id. The caller must not be holding a store lock that
        // those writes need.
        var allNew = subscriptionsByState.ToSubscribe
                            .Select(CreateSubscribeJob)
                            .Union(unsubscribeJobs)
                            .Union(subscriptionsByState.ToResubscribe
                            .Select(CreateResubscribeJob))
                            .ToList();

        // The scanned-project cache is cleared, by folder path, for every subscription about to be
        // unsubscribed or resubscribed.
        foreach (var failedSubscription in subscriptionsByState.ToUnsubscribe.Union(subscriptionsByState.ToResubscribe))
        {
            _scannedProjectCache.ClearRecordForPartialPath(failedSubscription.SubscriptionFolderPath);
        }

        // Discard pending permission jobs for subscriptions that are about to be unsubscribed
        // or resubscribed; running permission jobs are kept.
        var unsubscribingUniqueIds = new HashSet<SubscriptionUniqueId>(subscriptionsByState.ToUnsubscribe
            .Union(subscriptionsByState.ToResubscribe)
            .Select(s => s.UniqueId));
        // For example, two pending permission jobs and one running one for an unsubscribing
        // subscription leave only the running one. SetJobs is called only when at least one job
        // was dropped.
        if (unsubscribingUniqueIds.Count > 0)
        {
            var permissionJobs = _jobProcessor.GetJobSet().Where(j => j.Family == JobFamily.Permissions).ToList();
            if (permissionJobs.Count > 0)
            {
                var keptPermissionJobs = permissionJobs
                    .Where(j => !unsubscribingUniqueIds.Contains(j.Subscription.UniqueId) ||
                                j.State is JobState.Running)
                    .ToList();
                if (keptPermissionJobs.Count != permissionJobs.Count)
                {
                    jobSetter.SetJobs(keptPermissionJobs, new DriveJobFamily(JobFamily.Permissions, DriveJobFamily.AllDrives), false);
                }
            }
        }

        // A null jobsToRetry marks every new job for retry, an empty collection marks none, and a
        // list marks only the ids it contains.
        foreach (var jobValueId in jobsToRetry ?? allNew.Select(j => j.ValueId))
        {
            try
            {
                _jobProcessor.MarkJobForRetry(jobValueId);
            }
            catch (StorageException ex) when (ex.IsRetryable) 
            {
                // Retryable storage errors skip that job and the loop continues; any other
                // exception stops the loop and propagates.
                _logger.Warn(ex, "Transient storage error marking job {JobValueId} for retry; skipping.", jobValueId);
            }
        }
        if (_useCWStorage)
        {
            // CW jobs use AllDrives regardless of subscription state.
            jobSetter.SetJobs(allNew, new DriveJobFamily(JobFamily.Subscription, DriveJobFamily.AllDrives), false);
        }
        else
        {
            // The scope is the first job's drive type; with no jobs it falls back to all drives,
            // so an empty list is passed with the all-drives scope.
            var driveType = allNew.FirstOrDefault()?.Subscription.DriveType ?? DriveJobFamily.AllDrives;
            jobSetter.SetJobs(allNew, new DriveJobFamily(JobFamily.Subscription, driveType), false);
        }
    }

    /// <summary>
    /// Creates remote subscribers, with their stored sync tokens, for every subscribed row, at most
    /// once per instance.
    /// </summary>
    public async Task UpdateExistingSubscriptionsAsync(CancellationToken ct)
    {
        await ExecuteWithShutdownLockIfRunningAsync("Not updating existing subscriptions. SubscriptionManager has been stopped.", ct, async () =>
        {
            // This method should only be called once at the beginning of the application
            if (Interlocked.CompareExchange(ref _priorSubscriptionsRenewed, 1, 0) != 0)
            {
                _logger.Warn("UpdateExistingSubscriptionsAsync was attempted to be called more than once, ignoring");
                return;
            }

            // Runs all updates concurrently. The once flag stays set even if one of them throws.
            await Task.WhenAll(GetAll().Subscribed().Select(UpdateSubscriptionAsync)).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Acquires the job setter first, then reads the active store. In CW mode, legacy rows in
    /// unsubscribe states are appended so they still get unsubscribe jobs.
    /// </summary>
    public async Task ProcessIncompleteSubscriptionsAsync(CancellationToken ct)
    {
        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
        IEnumerable<ISubscription> subscriptions = GetAll();

        if (_useCWStorage)
        {
            IReadOnlyCollection<ISubscription> unsubscribeInProgress;
            using (var lockedStorage = await _storage.LockAsync(ct, nameof(ProcessIncompleteSubscriptionsAsync)).ConfigureAwait(false))
            {
                var storage = lockedStorage.Resource;
                // Unknown-drive legacy rows are deleted before selection, so only rows with a
                // resolvable drive type are appended.
                ForceDeleteUnresolvableLegacyRows(storage);
                unsubscribeInProgress = storage.GetAll()
                    .Where(s => s.State is SubscriptionState.UnsubscribeInProgress or SubscriptionState.UnsubscribePending or SubscriptionState.UnsubscribeFailed)
                    .ToList();
            }

            if (unsubscribeInProgress.Count > 0)
            {
                subscriptions = subscriptions.Concat(unsubscribeInProgress);
            }
        }

        var subscriptionsByState = GetSubscriptionsByStateForProcessIncompleteSubscriptions(subscriptions);
        await ProcessIncompleteSubscriptionsInternalAsync(jobSetter, subscriptionsByState, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike PostSetSubscriptionsAsync, this grouping includes in-progress states, so work left in
    /// progress gets a job again. For example, SubscribeInProgress goes to the subscribe group,
    /// while Subscribed and UpdateInProgress rows are not queued.
    /// </summary>
    private static SubscriptionsByState GetSubscriptionsByStateForProcessIncompleteSubscriptions(
        IEnumerable<ISubscription> subscriptions)
    {
        var toSubscribe = subscriptions.GetByState(
            SubscriptionState.SubscribePending,
            SubscriptionState.SubscribeInProgress,
            SubscriptionState.SubscribeFailed);
        var toUnsubscribe = subscriptions.GetByState(
            SubscriptionState.UnsubscribePending,
            SubscriptionState.UnsubscribeInProgress,
            SubscriptionState.UnsubscribeFailed);
        var toResubscribe = subscriptions.GetByState(
            SubscriptionState.ResubscribePending,
            SubscriptionState.ResubscribeInProgress,
            SubscriptionState.ResubscribeFailed);
        return new SubscriptionsByState(toSubscribe, toUnsubscribe, toResubscribe);
    }

    /// <summary>
    /// Runs ProcessSubscriptionChanges under the shutdown reader lock. Once the manager is stopped
    /// it only logs a warning.
    /// </summary>
    private Task ProcessIncompleteSubscriptionsInternalAsync(IJobSetter jobSetter, SubscriptionsByState subscriptionsByState, CancellationToken ct) =>
        ExecuteWithShutdownLockIfRunningAsync("ProcessIncompleteSubscriptions cancelled. SubscriptionManager has been stopped.", ct, () =>
        {
            ProcessSubscriptionChanges(jobSetter, subscriptionsByState, Array.Empty<JobValueId>());
            return Task.CompletedTask;
        });

    public async Task RetrySubscriptionJobAsync(JobValueId subscriptionJobValueId, CancellationToken ct)
    {
        await RetrySubscriptionJobsAsync(new[] { subscriptionJobValueId }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Considers only rows in failed states and marks exactly the given job ids for retry. Throws
    /// OperationCanceledException when the manager is stopped.
    /// </summary>
    public async Task RetrySubscriptionJobsAsync(IEnumerable<JobValueId> subscriptionJobValueIds, CancellationToken ct)
    {
        using var shutdownLock = await ObtainShutdownLockOrThrow("RetrySubscriptionJobs was cancelled: SubscriptionManager has been stopped.", ct).ConfigureAwait(false);

        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
        var subscriptions = GetAll();
        var toSubscribe = subscriptions.GetByState(SubscriptionState.SubscribeFailed);
        var toUnsubscribe = subscriptions.GetByState(SubscriptionState.UnsubscribeFailed);
        var toResubscribe = subscriptions.GetByState(SubscriptionState.ResubscribeFailed);
        var subscriptionsByState = new SubscriptionsByState(toSubscribe, toUnsubscribe, toResubscribe);
        ProcessSubscriptionChanges(jobSetter, subscriptionsByState, subscriptionJobValueIds);
    }

    /// <summary>
    /// As an async void event handler it must catch its own errors. Cancellation is absorbed by
    /// IgnoreCancellationException, and other exceptions are logged unless
    /// IsKnownProgrammingException matches them, in which case they escape the handler.
    /// </summary>
    private async void JobProcessor_ManualRetrySubscriptionsRequest(object? sender, JobsEventArgs e)
    {
        try
        {
            await RetrySubscriptionJobsAsync(e.JobIds, CancellationToken.None).IgnoreCancellationException();
        }
        catch (Exception ex) when (!ex.IsKnownProgrammingException())
        {
            _logger.Error(ex, "Unhandled error retrying subscription jobs");
        }
    }

    /// <summary>
    /// Rebuilds the remote subscriber for a subscription from its folder ids and stored sync token,
    /// with a permissions consumer for its store key.
    /// </summary>
    private async Task UpdateSubscriptionAsync(ISubscription subscription)
    {
        var subscriber = CreateRemoteSubscriptionListener(subscription);
        await _remoteFileSystemResolver
                .GetRemoteFileSystem(subscription.DriveType)
                .CreateRemoteFileSystemSubscriberAsync(subscription.FolderIds, subscription.SyncToken, false, subscriber, _remotePermissionsConsumerFactory.Create(subscription.StoreKey))
                .ConfigureAwait(false);
    }

    /// <summary>
    /// The listener receives this manager, which implements IRemoteSubscriptionActions, the
    /// callback members below.
    /// </summary>
    private RemoteSubscriptionListener CreateRemoteSubscriptionListener(ISubscription subscription) =>
        new(subscription.DriveType, this);

    /// <summary>
    /// Builds a subscribe job with the shared checkers and caches, attaches retry, remove and
    /// diagnostics commands, and writes the job's value id onto the stored row.
    /// </summary>
    private IJob CreateSubscribeJob(ISubscription subscription)
    {
        var subscriber = CreateRemoteSubscriptionListener(subscription);
        var fileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
        // The hash text depends only on the folder id, so one folder always yields the same
        // Subscribe- text.
        var job = new SubscribeToProjectJob(new ObjectHash($"Subscribe-{subscription.FolderId}"),
                                            subscription,
                                            subscriber,
                                            fileSystem,
                                            _fileSystemLocator,
                                            GetFinalSubscriptionFromStorage,
                                            _subscriptionWhitespaceChecker,
                                            _subscriptionLongPathChecker,
                                            _syncManagerInitialSyncRunningCache,
                                            _logPathProvider,
                                            _remotePermissionsConsumerFactory.Create(subscription.StoreKey));
        // The returned subscription carries the job's value id, and it is what
        // StorageUpdateJobValueId writes below.
        subscription = _subscriptionFactory.ChangeJobValueId(subscription, job.ValueId);
        List<IJobCommand> jobCommands = new()
        {
            new RetrySubscriptionErrorJobCommand(job, this),
            new RemoveSubscriptionErrorJobCommand(job, this),
            new SupportDiagnosticsJobCommand(job)
        };
        job.AddOrUpdateCommands(jobCommands);
        StorageUpdateJobValueId(subscription, job);
        return job;
    }

    /// <summary>
    /// Uses a blocking lock with CancellationToken.None, so the write is never abandoned; it
    /// targets whichever store is active.
    /// </summary>
    private void StorageUpdateJobValueId(ISubscription subscription, IJob job)
    {
        if (_useCWStorage)
        {
            using var locked = _cwLockedStorage.Lock(CancellationToken.None, nameof(StorageUpdateJobValueId));
            locked.Resource.UpdateJobValueId(subscription.DriveType, subscription.FolderId, job.ValueId);
        }
        else
        {
            using var locked = _storage.Lock(CancellationToken.None, nameof(StorageUpdateJobValueId));
            locked.Resource.UpdateJobValueId(subscription.DriveType, subscription.FolderId, job.ValueId);
        }
    }

    /// <summary>
    /// Same as CreateSubscribeJob but without the path checkers, the initial-sync cache or the log
    /// path provider.
    /// </summary>
    private IJob CreateResubscribeJob(ISubscription subscription)
    {
        var subscriber = CreateRemoteSubscriptionListener(subscription);
        var fileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
        var job = new ResubscribeProjectJob(new ObjectHash($"Resubscribe-{subscription.FolderId}"),
                                            subscription,
                                            subscriber,
                                            fileSystem,
                                            _fileSystemLocator,
                                            GetFinalSubscriptionFromStorage,
                                            _remotePermissionsConsumerFactory.Create(subscription.StoreKey));
        subscription = _subscriptionFactory.ChangeJobValueId(subscription, job.ValueId);
        List<IJobCommand> jobCommands = new()
        {
            new RetrySubscriptionErrorJobCommand(job, this),
            new RemoveSubscriptionErrorJobCommand(job, this),
            new SupportDiagnosticsJobCommand(job)
        };
        job.AddOrUpdateCommands(jobCommands);
        StorageUpdateJobValueId(subscription, job);
        return job;
    }

    /// <summary>
    /// Moves the row to the in-progress state matching reason, logs the change and raises
    /// SubscriptionProcessing after the lock is released. A row removed meanwhile is ignored.
    /// </summary>
    void IRemoteSubscriptionActions.SubscriptionSyncStarted(FileSystemId subscriptionFolderId, string driveType, SubscriptionSyncReason reason)
    {
        // Token-missing and token-resubscribe starts are flagged silent in the processing event;
        // other reasons are not.
        bool isSilentOperation = reason is SubscriptionSyncReason.TokenMissing or SubscriptionSyncReason.TokenReSubscribe;

        if (_useCWStorage)
        {
            SubscriptionOperation operation;
            ISubscription updatedSubscription;
            SubscriptionState? stateBeforeInProgress;
            using (var lockedCWStorage = _cwLockedStorage.Lock(CancellationToken.None, nameof(IRemoteSubscriptionActions.SubscriptionSyncStarted)))
            {
                var cwStorage = lockedCWStorage.Resource;
                var subscription = cwStorage.SingleOrDefault(driveType, subscriptionFolderId);
                if (subscription == null)
                {
                    _logger.Warn("Subscription for folder id {SubscriptionFolderId} sync started, but subscription was no longer found — likely removed concurrently. Ignoring.", subscriptionFolderId);
                    return;
                }
                // The previous state is captured before the change so the activity log can record
                // both sides.
                stateBeforeInProgress = subscription.State;
                (updatedSubscription, operation) = GetSubscriptionAndOperationForSyncStart(subscription, reason);
                cwStorage.UpdateState(driveType, subscriptionFolderId, updatedSubscription.State);
            }
            _subscriptionActivityLogger.LogStateChange(updatedSubscription, updatedSubscription.State, stateBeforeInProgress);
            var cwArgs = new SubscriptionProcessingEventArgs(updatedSubscription, operation, isSilentOperation);
            SubscriptionProcessing?.Invoke(this, cwArgs);
            return;
        }

        SubscriptionState? legacyStateBeforeInProgress;
        ISubscription legacyUpdatedSubscription;
        SubscriptionOperation legacyOperation;
        using (var lockedStorage = _storage.Lock(CancellationToken.None, nameof(IRemoteSubscriptionActions.SubscriptionSyncStarted)))
        {
            var storage = lockedStorage.Resource;
            var subscription = storage.SingleOrDefault(driveType, subscriptionFolderId);
            if (subscription == null)
            {
                _logger.Warn("Subscription for folder id {SubscriptionFolderId} sync started, but subscription was no longer found — likely removed concurrently. Ignoring.", subscriptionFolderId);
                return;
            }
            legacyStateBeforeInProgress = subscription.State;
            (legacyUpdatedSubscription, legacyOperation) = GetSubscriptionAndOperationForSyncStart(subscription, reason);
            storage.UpdateState(driveType, subscriptionFolderId, legacyUpdatedSubscription.State);
        }
        _subscriptionActivityLogger.LogStateChange(legacyUpdatedSubscription, legacyUpdatedSubscription.State, legacyStateBeforeInProgress);
        var processingArgs = new SubscriptionProcessingEventArgs(legacyUpdatedSubscription, legacyOperation, isSilentOperation);
        SubscriptionProcessing?.Invoke(this, processingArgs);
    }

    /// <summary>
    /// TokenMissing gives SubscribeInProgress with a Subscribe operation, and TokenReSubscribe
    /// gives ResubscribeInProgress with Resubscribe. Any other reason gives UpdateInProgress with
    /// Update.
    /// </summary>
    private (ISubscription updatedSubscription, SubscriptionOperation operation) GetSubscriptionAndOperationForSyncStart(ISubscription subscription, SubscriptionSyncReason reason) =>
        reason switch
        {
            SubscriptionSyncReason.TokenMissing => (_subscriptionFactory.ChangeState(subscription, SubscriptionState.SubscribeInProgress), SubscriptionOperation.Subscribe),
            SubscriptionSyncReason.TokenReSubscribe => (_subscriptionFactory.ChangeState(subscription, SubscriptionState.ResubscribeInProgress), SubscriptionOperation.Resubscribe),
            _ => (_subscriptionFactory.ChangeState(subscription, SubscriptionState.UpdateInProgress), SubscriptionOperation.Update),
        };

    /// <summary>
    /// Finishes a first sync: event handlers decide success, then the row becomes Subscribed with
    /// the new sync token, or SubscribeFailed. CW mode runs handlers between two CW lock sections;
    /// legacy mode runs them while holding the store lock.
    /// </summary>
    async Task IRemoteSubscriptionActions.SubscriptionInitializedAsync(string driveType, ISyncResponse response, CancellationToken ct)
    {
        if (_useCWStorage)
        {
            _logger.Info("SubscriptionInitializedAsync: driveType={DriveType} folderId={FolderId}", driveType, response.SyncFolderId.UniqueId.Value);

            ISubscription cwSubscription;
            bool isCWResubscribe;
            SubscriptionProcessedEventArgs cwArgs;
            using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionInitializedAsync)).ConfigureAwait(false))
            {
                var cwStorage = lockedCWStorage.Resource;
                // A missing row throws here, unlike SubscriptionSyncStarted, which ignores one.
                cwSubscription = cwStorage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} completed but no longer found in SubscriptionManager.");
                // Only a Full response whose reason is IsResubscribe counts as a resubscribe. That
                // choice sets the operation and suppresses SubscriptionAdded.
                isCWResubscribe = response.ResponseType is SyncResponseType.Full { SyncReason: SyncResponseType.Full.Reason.IsResubscribe };
                cwArgs = new SubscriptionProcessedEventArgs(cwSubscription, isCWResubscribe ? SubscriptionOperation.Resubscribe : SubscriptionOperation.Subscribe, response);
            }
            _logger.Info("SubscriptionInitializedAsync: lock released, invoking event handlers for subscription {SubscriptionName}", cwSubscription.SubscriptionName);
            // Handlers run with no CW lock held, so a handler can reach the store without waiting
            // on this callback.
            var cwSuccess = await InvokeOnSubscriptionProcessedAsync(cwArgs).ConfigureAwait(false);
            _logger.Info("SubscriptionInitializedAsync: re-acquiring lock to persist final state for subscription {SubscriptionName}", cwSubscription.SubscriptionName);

            // Re-acquire CW lock to persist final subscription state
            SubscriptionState? cwStateBeforeFinal = null;
            using (var lockedCW = await _cwLockedStorage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionInitializedAsync)).ConfigureAwait(false))
            {
                var cwStorage2 = lockedCW.Resource;
                // The row may have been deleted while handlers ran. In that case no state is
                // written and only the ended check runs.
                if (cwStorage2.SingleOrDefault(cwSubscription.DriveType, cwSubscription.FolderId) == null)
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} was removed while processing initialized callback; skipping final state update", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    FireEndedEventIfPendingJobsComplete(cwStorage2);
                    return;
                }
                else if (!cwSuccess)
                {
                    _logger.Error("Subscription processed event subscriber failed while initializing subscription {SubscriptionName} of drive type {DriveType}", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    LogErrors("subscribe to", cwArgs.Errors, cwSubscription);
                    cwStateBeforeFinal = cwSubscription.State;
                    cwStorage2.UpdateState(cwSubscription.DriveType, cwSubscription.FolderId, SubscriptionState.SubscribeFailed);
                }
                else
                {
                    // A response that is neither incremental nor full throws while the CW lock is
                    // held; the using block still releases the lock.
                    var cwNewSyncToken2 = response.ResponseType switch
                    {
                        SyncResponseType.Incremental { SyncToken: var t } => t,
                        SyncResponseType.Full { SyncToken: var t } => t,
                        _ => throw new InvalidOperationException("Unexpected response type from subscription initialized"),
                    };
                    cwStateBeforeFinal = cwSubscription.State;
                    // Writes the token, the Subscribed state and the long-path flag in a single
                    // update.
                    cwStorage2.UpdateAllProperties(cwSubscription.DriveType, cwSubscription.FolderId, cwNewSyncToken2, SubscriptionState.Subscribed, null, cwArgs.HasLongPaths);
                    _subscriptionWhitespaceChecker.SetTrailingWhitespacePaths(cwSubscription.DriveType, cwSubscription.FolderId, cwArgs.TrailingWhitespacePaths);
                    _subscriptionLongPathChecker.SetLongPaths(cwSubscription.DriveType, cwSubscription.FolderId, cwArgs.LongPaths);
                    _logger.Info("SubscriptionInitializedAsync: subscription {SubscriptionName} state set to Subscribed", cwSubscription.SubscriptionName);
                }
                // Checked while the lock is still held, so the decision sees the state just
                // written.
                FireEndedEventIfPendingJobsComplete(cwStorage2);
            }
            if (cwStateBeforeFinal.HasValue)
            {
                _subscriptionActivityLogger.LogStateChange(cwSubscription, cwSuccess ? SubscriptionState.Subscribed : SubscriptionState.SubscribeFailed, cwStateBeforeFinal.Value);
            }

            if (!cwSuccess)
            {
                // Events and the SubscriptionAdded publish happen after the lock is released; a
                // successful resubscribe publishes nothing.
                SubscriptionFailed?.Invoke(this, cwArgs);
            }
            else if (!isCWResubscribe)
            {
                await _mediator.Publish(new SubscriptionAdded(driveType, cwSubscription.SubscriptionName)).ConfigureAwait(false);
            }
            return;
        }

        ISubscription subscription;
        bool isResubscribe;
        (SubscriptionState Previous, SubscriptionState New)? stateChange = default;
        using (var storageLock = await _storage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionInitializedAsync)).ConfigureAwait(false))
        {
            var storage = storageLock.Resource;
            subscription = storage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} completed but no longer found in SubscriptionManager.");
            isResubscribe = response.ResponseType is SyncResponseType.Full { SyncReason: SyncResponseType.Full.Reason.IsResubscribe };
            var operation = isResubscribe ? SubscriptionOperation.Resubscribe : SubscriptionOperation.Subscribe;
            var args = new SubscriptionProcessedEventArgs(subscription, operation, response);
            // In legacy mode handlers run while the store lock is held, and SubscriptionFailed is
            // also raised inside it.
            var processed = await InvokeOnSubscriptionProcessedAsync(args).ConfigureAwait(false);
            if (!processed)
            {
                _logger.Error("Subscription processed event subscriber failed while initializing subscription {SubscriptionName} of drive type {DriveType}", subscription.SubscriptionName, subscription.DriveType);
                LogErrors("subscribe to", args.Errors, subscription);
                stateChange = (subscription.State, SubscriptionState.SubscribeFailed);
                storage.UpdateState(subscription.DriveType, subscription.FolderId, SubscriptionState.SubscribeFailed);
                SubscriptionFailed?.Invoke(this, args);
            }
            else
            {
                var newSyncToken = response.ResponseType switch
                {
                    SyncResponseType.Incremental { SyncToken: var token } => token,
                    SyncResponseType.Full { SyncToken: var token } => token,
                    _ => throw new InvalidOperationException("Unexpected response type from subscription initialized")
                };
                stateChange = (subscription.State, SubscriptionState.Subscribed);
                storage.UpdateAllProperties(subscription.DriveType, subscription.FolderId, newSyncToken, SubscriptionState.Subscribed, null, args.HasLongPaths);
                _subscriptionWhitespaceChecker.SetTrailingWhitespacePaths(subscription.DriveType, subscription.FolderId, args.TrailingWhitespacePaths);
                _subscriptionLongPathChecker.SetLongPaths(subscription.DriveType, subscription.FolderId, args.LongPaths);
            }
            FireEndedEventIfPendingJobsComplete(storage);
        }
        // Set in both branches, so the state change is logged whenever the lock block completes.
        if (stateChange.HasValue)
        {
            _subscriptionActivityLogger.LogStateChange(subscription, stateChange.Value.New, stateChange.Value.Previous);
        }

        // Only publish SubscriptionAdded for new subscriptions, not resubscriptions
        if (!isResubscribe && stateChange is { New: SubscriptionState.Subscribed })
        {
            await _mediator.Publish(new SubscriptionAdded(driveType, subscription.SubscriptionName)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Queues a resubscribe: sets ResubscribePending, then reprocesses every incomplete row. The
    /// request is dropped when a resubscribe is already pending or running, or when the row is
    /// being unsubscribed.
    /// </summary>
    async Task IRemoteSubscriptionActions.SubscriptionResetSyncStateAsync(string driveType, ISyncResponse response, CancellationToken ct)
    {
        if (_useCWStorage)
        {
            // The job setter is acquired before the CW lock and held until the method returns,
            // early returns included.
            using var cwJobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
            IEnumerable<ISubscription> allSubscriptions;
            ISubscription cwSubscription;
            SubscriptionState cwStateBeforeContinue;
            using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionResetSyncStateAsync)).ConfigureAwait(false))
            {
                var cwStorage = lockedCWStorage.Resource;
                cwSubscription = cwStorage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} failed but no longer found in SubscriptionManager.");
                if (cwSubscription.State == SubscriptionState.ResubscribeInProgress)
                {
                    _logger.Warn($"Resubscription for folder id {response.SyncFolderId} was requested but is already in progress.");
                    return;
                }
                if (cwSubscription.State == SubscriptionState.ResubscribePending)
                {
                    _logger.Warn($"Resubscription for folder id {response.SyncFolderId} was requested but is already pending.");
                    return;
                }
                if (cwSubscription.IsInUnsubscribeState())
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved an update, but is being unsubscribed. Ignoring this update", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    return;
                }
                cwStateBeforeContinue = cwSubscription.State;
                cwStorage.UpdateState(driveType, response.SyncFolderId, SubscriptionState.ResubscribePending);
                allSubscriptions = cwStorage.GetAll();
            }
            _subscriptionActivityLogger.LogStateChange(cwSubscription, SubscriptionState.ResubscribePending, cwStateBeforeContinue);
            // All rows are regrouped, so this also requeues other pending, in-progress or failed
            // rows, not only the one being reset.
            var cwSubscriptionsByState = GetSubscriptionsByStateForProcessIncompleteSubscriptions(allSubscriptions);
            await ProcessIncompleteSubscriptionsInternalAsync(cwJobSetter, cwSubscriptionsByState, ct).ConfigureAwait(false);
            return;
        }

        using var jobSetter = await _jobProcessor.AcquireJobSetterAsync().ConfigureAwait(false);
        IEnumerable<ISubscription> subscriptions;
        ISubscription subscription;
        SubscriptionState stateBeforeContinue;
        using (var lockedStorage = await _storage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionResetSyncStateAsync)).ConfigureAwait(false))
        {
            var storage = lockedStorage.Resource;
            subscription = storage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} failed but no longer found in SubscriptionManager.");
            if (subscription.State == SubscriptionState.ResubscribeInProgress)
            {
                _logger.Warn($"Resubscription for folder id {response.SyncFolderId} was requested but is already in progress.");
                return;
            }
            if (subscription.State == SubscriptionState.ResubscribePending)
            {
                _logger.Warn($"Resubscription for folder id {response.SyncFolderId} was requested but is already pending.");
                return;
            }
            if (subscription.IsInUnsubscribeState())
            {
                _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved an update, but is being unsubscribed. Ignoring this update", subscription.SubscriptionName, subscription.DriveType);
                return;
            }
            stateBeforeContinue = subscription.State;
            storage.UpdateState(driveType, response.SyncFolderId, SubscriptionState.ResubscribePending);
            subscriptions = storage.GetAll();
        }
        _subscriptionActivityLogger.LogStateChange(subscription, SubscriptionState.ResubscribePending, stateBeforeContinue);
        var subscriptionsByState = GetSubscriptionsByStateForProcessIncompleteSubscriptions(subscriptions);
        await ProcessIncompleteSubscriptionsInternalAsync(jobSetter, subscriptionsByState, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Moves an in-progress row to its matching failed state and raises SubscriptionFailed. Rows
    /// being unsubscribed or with a resubscribe pending are left alone, and a missing row throws.
    /// </summary>
    void IRemoteSubscriptionActions.SubscriptionOperationFailed(string driveType, IFailedSyncResponse response)
    {
        if (_useCWStorage)
        {
            ISubscription cwSubscription;
            (SubscriptionState Previous, SubscriptionState New)? cwFailedPreviousState;
            using (var lockedCWStorage = _cwLockedStorage.Lock(CancellationToken.None, nameof(IRemoteSubscriptionActions.SubscriptionOperationFailed)))
            {
                var cwStorage = lockedCWStorage.Resource;
                cwSubscription = cwStorage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} failed but no longer found in SubscriptionManager.");
                if (cwSubscription.IsInUnsubscribeState())
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved a failed response, but is being unsubscribed. Ignoring this update", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    return;
                }
                // A pending resubscribe is kept rather than overwritten by a failed state.
                if (cwSubscription.State == SubscriptionState.ResubscribePending)
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} failed while a resubscription was pending. The queued resubscription will handle recovery.", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    return;
                }
                (cwSubscription, cwFailedPreviousState) = TransitionToFailedState(cwSubscription, response, state => cwStorage.UpdateState(driveType, cwSubscription.FolderId, state));
            }
            // No change is returned when the row was already failed; in that case only the error
            // log and the event run.
            if (cwFailedPreviousState.HasValue)
            {
                _subscriptionActivityLogger.LogStateChange(cwSubscription, cwFailedPreviousState.Value.New, cwFailedPreviousState.Value.Previous);
            }
            var cwArgs = new SubscriptionFolderEventArgs(cwSubscription, response.Exception);
            // The action text is built from member names at compile time.
            const string cwActionDescription = nameof(CreateSubscribeJob) + "-" + nameof(IRemoteSubscriptionActions.SubscriptionOperationFailed);
            LogErrors(cwActionDescription, cwArgs.Errors, cwSubscription);
            SubscriptionFailed?.Invoke(this, cwArgs);
            return;
        }

        ISubscription subscription;
        (SubscriptionState Previous, SubscriptionState New)? failedPreviousState = default;
        using (var lockedStorage = _storage.Lock(CancellationToken.None, nameof(IRemoteSubscriptionActions.SubscriptionOperationFailed)))
        {
            var storage = lockedStorage.Resource;
            subscription = storage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} failed but no longer found in SubscriptionManager.");
            if (subscription.IsInUnsubscribeState())
            {
                _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved a failed response, but is being unsubscribed. Ignoring this update", subscription.SubscriptionName, subscription.DriveType);
                return;
            }
            if (subscription.State == SubscriptionState.ResubscribePending)
            {
                _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} failed while a resubscription was pending. The queued resubscription will handle recovery.", subscription.SubscriptionName, subscription.DriveType);
                return;
            }
            (subscription, failedPreviousState) = TransitionToFailedState(subscription, response, state => storage.UpdateState(driveType, subscription.FolderId, state));
        }
        if (failedPreviousState.HasValue)
        {
            _subscriptionActivityLogger.LogStateChange(subscription, failedPreviousState.Value.New, failedPreviousState.Value.Previous);
        }
        var args = new SubscriptionFolderEventArgs(subscription, response.Exception);
        const string actionDescription = nameof(CreateSubscribeJob) + "-" + nameof(IRemoteSubscriptionActions.SubscriptionOperationFailed);
        LogErrors(actionDescription, args.Errors, subscription);
        SubscriptionFailed?.Invoke(this, args);
    }

    /// <summary>
    /// Maps each in-progress state to its failed counterpart and writes it through updateStorage,
    /// so one rule serves both stores. For example, UpdateInProgress becomes UpdateFailed.
    /// Already-failed rows return no change, and any other state throws with the sync failure as
    /// the inner exception.
    /// </summary>
    private (ISubscription Subscription, (SubscriptionState Previous, SubscriptionState New)? Change) TransitionToFailedState(ISubscription subscription, IFailedSyncResponse response, Action<SubscriptionState> updateStorage)
    {
        if (SubscriptionStates.FailedStates.Contains(subscription.State))
        {
            _logger.Warn($"Subscription {subscription.SubscriptionName} of drive type {subscription.DriveType} received a failure notification but is already in a failed state: ({subscription.State}). Skipping state transition.");
            return (subscription, default);
        }

        SubscriptionState failedState;
        switch (subscription.State)
        {
            case SubscriptionState.SubscribeInProgress:
                failedState = SubscriptionState.SubscribeFailed;
                break;
            case SubscriptionState.UnsubscribeInProgress:
                failedState = SubscriptionState.UnsubscribeFailed;
                break;
            case SubscriptionState.UpdateInProgress:
                failedState = SubscriptionState.UpdateFailed;
                break;
            case SubscriptionState.ResubscribeInProgress:
                failedState = SubscriptionState.ResubscribeFailed;
                break;
            default:
                throw new InvalidOperationException(
                    $"Subscription {subscription.SubscriptionName.Value} failed but did not have the correct 'in progress' state set (Actual State = {subscription.State})",
                    response.Exception);
        }

        // The previous state is kept so callers can log the transition after releasing their lock.
        var previousState = subscription.State;
        var updatedSubscription = _subscriptionFactory.ChangeState(subscription, failedState);
        updateStorage(failedState);
        return (updatedSubscription, (previousState, failedState));
    }

    /// <summary>
    /// Applies an incremental update: stores the new token, runs handlers, then settles the row in
    /// Subscribed or UpdateFailed. Empty responses are settled at once, and the handler result is
    /// not used for them.
    /// </summary>
    async Task IRemoteSubscriptionActions.SubscriptionUpdatedAsync(string driveType, ISyncResponse response, CancellationToken ct)
    {
        bool isEmpty = response.IsEmpty;

        if (_useCWStorage)
        {
            _logger.Info("SubscriptionUpdatedAsync: driveType={DriveType} folderId={FolderId} isEmpty={IsEmpty}", driveType, response.SyncFolderId.UniqueId.Value, isEmpty);

            ISubscription cwSubscription;
            SubscriptionProcessedEventArgs cwArgs;
            using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionUpdatedAsync)).ConfigureAwait(false))
            {
                var cwStorage = lockedCWStorage.Resource;
                cwSubscription = cwStorage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} updated but no longer found in SubscriptionManager.");
                if (cwSubscription.IsInUnsubscribeState())
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved an update, but is being unsubscribed. Ignoring this update", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                    return;
                }
                cwArgs = new SubscriptionProcessedEventArgs(cwSubscription, SubscriptionOperation.Update, response);
                // Empty responses leave the row Subscribed here. Non-empty ones leave it
                // UpdateInProgress until the final state is written after the handlers.
                UpdateSyncTokenAndState(cwStorage, driveType, response.SyncFolderId, response);
            }

            _logger.Info("SubscriptionUpdatedAsync: lock released, invoking event handlers for subscription {SubscriptionName}", cwSubscription.SubscriptionName);
            var cwSuccess = await InvokeOnSubscriptionProcessedAsync(cwArgs).ConfigureAwait(false);
            // Only non-empty updates need a final state, since empty ones were already marked
            // Subscribed.
            if (!isEmpty)
            {
                _logger.Info("SubscriptionUpdatedAsync: re-acquiring lock to persist final state for subscription {SubscriptionName}", cwSubscription.SubscriptionName);
                using (var lockedCW = await _cwLockedStorage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionUpdatedAsync)).ConfigureAwait(false))
                {
                    var cwStorage2 = lockedCW.Resource;
                    var cwPostSub = cwStorage2.SingleOrDefault(driveType, response.SyncFolderId);
                    // If the row was removed or started unsubscribing while handlers ran, its
                    // state is not overwritten.
                    if (cwPostSub == null || cwPostSub.IsInUnsubscribeState())
                    {
                        _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} was removed or is unsubscribing while processing update callback; skipping final state update", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                        FireEndedEventIfPendingJobsComplete(cwStorage2);
                        return;
                    }
                    else if (!cwSuccess)
                    {
                        _logger.Error("Subscription updated event subscriber failed while updating subscription {SubscriptionName} of drive type {DriveType}", cwSubscription.SubscriptionName, cwSubscription.DriveType);
                        LogErrors("subscribe to", cwArgs.Errors, cwSubscription);
                        cwStorage2.UpdateState(driveType, response.SyncFolderId, SubscriptionState.UpdateFailed);
                    }
                    else
                    {
                        cwStorage2.UpdateState(cwSubscription.DriveType, cwSubscription.FolderId, SubscriptionState.Subscribed);
                        _logger.Info("SubscriptionUpdatedAsync: subscription {SubscriptionName} state set to Subscribed", cwSubscription.SubscriptionName);
                    }
                }
                if (!cwSuccess)
                {
                    SubscriptionFailed?.Invoke(this, cwArgs);
                }
            }
            return;
        }

        // Legacy mode holds the store lock for the whole method, handlers included.
        using var storageLock = await _storage.LockAsync(ct, nameof(IRemoteSubscriptionActions.SubscriptionUpdatedAsync)).ConfigureAwait(false);
        var storage = storageLock.Resource;
        var subscription = storage.SingleOrDefault(driveType, response.SyncFolderId) ?? throw new InvalidOperationException($"Subscription for folder id {response.SyncFolderId} updated but no longer found in SubscriptionManager.");
        if (subscription.IsInUnsubscribeState())
        {
            _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} recieved an update, but is being unsubscribed. Ignoring this update", subscription.SubscriptionName, subscription.DriveType);
            return;
        }
        var args = new SubscriptionProcessedEventArgs(subscription, SubscriptionOperation.Update, response);

        UpdateSyncTokenAndState(storage, driveType, response.SyncFolderId, response);

        // Handlers still run for an empty response, but their result is ignored.
        if (isEmpty)
        {
            await InvokeOnSubscriptionProcessedAsync(args).ConfigureAwait(false);
        }
        else if (!await InvokeOnSubscriptionProcessedAsync(args).ConfigureAwait(false))
        {
            _logger.Error("Subscription updated event subscriber failed while updating subscription {SubscriptionName} of drive type {DriveType}", subscription.SubscriptionName, subscription.DriveType);
            LogErrors("subscribe to", args.Errors, subscription);
            storage.UpdateState(driveType, response.SyncFolderId, SubscriptionState.UpdateFailed);
            SubscriptionFailed?.Invoke(this, args);
        }
        else
        {
            storage.UpdateState(subscription.DriveType, subscription.FolderId, SubscriptionState.Subscribed);
        }
    }

    /// <summary>
    /// The two overloads differ only in the store interface they close over; both defer to the
    /// shared helper.
    /// </summary>
    private static void UpdateSyncTokenAndState(ISubscriptionManagerCWStorage storage, string driveType, FileSystemId folderId, ISyncResponse response) =>
        UpdateSyncTokenAndStateHelper(
            response,
            (token, state) => storage.UpdateSyncTokenAndState(driveType, folderId, token, state),
            state => storage.UpdateState(driveType, folderId, state));

    private static void UpdateSyncTokenAndState(ISubscriptionManagerStorage storage, string driveType, FileSystemId folderId, ISyncResponse response) =>
        UpdateSyncTokenAndStateHelper(
            response,
            (token, state) => storage.UpdateSyncTokenAndState(driveType, folderId, token, state),
            state => storage.UpdateState(driveType, folderId, state));

    /// <summary>
    /// An empty Incremental response stores its token with Subscribed, and a non-empty Full
    /// response stores its token with UpdateInProgress. An empty response of another type only sets
    /// Subscribed, and a non-empty one of another type throws InvalidOperationException.
    /// </summary>
    private static void UpdateSyncTokenAndStateHelper(
        ISyncResponse response,
        Action<string, SubscriptionState> updateSyncTokenAndState,
        Action<SubscriptionState> updateState)
    {
        var isEmpty = response.IsEmpty;

        string? syncToken = response.ResponseType switch
        {
            SyncResponseType.Incremental { SyncToken: var value } => value,
            SyncResponseType.Full { SyncToken: var value } => value,
            _ => isEmpty ? null : throw new InvalidOperationException("Unexpected response type from subscription update")
        };

        if (syncToken != null)
        {
            updateSyncTokenAndState(syncToken, isEmpty ? SubscriptionState.Subscribed : SubscriptionState.UpdateInProgress);
        }
        else
        {
            updateState(SubscriptionState.Subscribed);
        }
    }


    /// <summary>
    /// Builds an unsubscribe job whose completion runs UnsubscribeJobCompleteCallbackAsync; it gets
    /// retry and diagnostics commands but no remove command. Returns null only in CW mode when the
    /// drive type has no remote file system. In legacy mode that exception propagates.
    /// </summary>
    private IJob? CreateUnsubscribeJob(ISubscription subscription, bool isPreviousUserCleanup = false)
    {
        // A job counts as related when it is a subscription job, or a running permissions job, and
        // its subscription equals this one under SubscriptionEqualityComparer.
        static bool subscriptionMatch(IJob job, ISubscription subscription) =>
             (job.Family == JobFamily.Subscription
              || (job.Family == JobFamily.Permissions && job.State is JobState.Running))
             && SubscriptionEqualityComparer.Equals(job.Subscription, subscription);

        IRemoteFileSystem fileSystem;
        try
        {
            fileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
        }
        catch (InvalidOperationException ex) when (_useCWStorage)
        {
            _logger.Warn(ex,
                "Cannot create unsubscribe job for {SubscriptionName} ({DriveType}): no remote file system registered. Skipping.",
                subscription.SubscriptionName, subscription.DriveType);
            return null;
        }

        // The lambda captures the job processor and queries the job set each time it is called, so
        // the job sees the jobs current at that moment, not at creation.
        var jobProcessor = _jobProcessor;
        var job = new UnsubscribeFromProjectJob(
            new UnsubscribeFromProjectJobInfoFunctions(UnsubscribeJobCompleteCallbackAsync),
            new ObjectHash($"Unsubscribe-{subscription.FolderId}"),
            subscription,
            fileSystem,
            _fileSystemLocator,
            () => jobProcessor.GetJobSet().Where(j => subscriptionMatch(j, subscription)),
            isPreviousUserCleanup);
        subscription = _subscriptionFactory.ChangeJobValueId(subscription, job.ValueId);
        List<IJobCommand> jobCommands = new()
        {
            new RetrySubscriptionErrorJobCommand(job, this),
            new SupportDiagnosticsJobCommand(job)
        };
        job.AddOrUpdateCommands(jobCommands);
        StorageUpdateJobValueId(subscription, job);
        return job;
    }

    /// <summary>
    /// Finishes an unsubscribe: marks the row UnsubscribeInProgress and raises the processing and
    /// processed events. It then deletes the row on success or marks it UnsubscribeFailed, and
    /// returns whether the handlers succeeded.
    /// </summary>
    private async Task<bool> UnsubscribeJobCompleteCallbackAsync(ISubscription subscription, CancellationToken ct)
    {
        // Check if subscription still exists before processing
        var subscriptionExists = false;
        // When CW mode is off, or the CW store no longer holds the row, subscriptionExists stays
        // false and the legacy store path below runs.
        if (_useCWStorage)
        {
            using var lockedCheckCW = await _cwLockedStorage.LockAsync(ct, nameof(UnsubscribeJobCompleteCallbackAsync)).ConfigureAwait(false);
            subscriptionExists = lockedCheckCW.Resource.SingleOrDefault(subscription.DriveType, subscription.FolderId) != null;
        }
        if (subscriptionExists)
        {
            _logger.Info("UnsubscribeJobCompleteCallbackAsync: subscription {SubscriptionName} driveType={DriveType}", subscription.SubscriptionName, subscription.DriveType);

            var stateBeforeInProgress = subscription.State;
            using (var lockedCWStorage = await _cwLockedStorage.LockAsync(ct, nameof(UnsubscribeJobCompleteCallbackAsync)).ConfigureAwait(false))
            {
                var cwStorage = lockedCWStorage.Resource;
                subscription = _subscriptionFactory.ChangeState(subscription, SubscriptionState.UnsubscribeInProgress);
                cwStorage.UpdateState(subscription.DriveType, subscription.FolderId, subscription.State);
            }
            _subscriptionActivityLogger.LogStateChange(subscription, SubscriptionState.UnsubscribeInProgress, stateBeforeInProgress);
            _logger.Info("UnsubscribeJobCompleteCallbackAsync: lock released, invoking event handlers for subscription {SubscriptionName}", subscription.SubscriptionName);
            var cwProcessingArgs = new SubscriptionProcessingEventArgs(subscription, SubscriptionOperation.Unsubscribe, false);
            SubscriptionProcessing?.Invoke(this, cwProcessingArgs);
            var cwProcessedArgs = new SubscriptionProcessedEventArgs(subscription, SubscriptionOperation.Unsubscribe, false);
            // Handlers run with no CW lock held; the row is checked again afterwards under a fresh
            // lock.
            var cwSuccess = await InvokeOnSubscriptionProcessedAsync(cwProcessedArgs).ConfigureAwait(false);
            _logger.Info("UnsubscribeJobCompleteCallbackAsync: re-acquiring lock to persist final state for subscription {SubscriptionName}", subscription.SubscriptionName);

            // Re-acquire CW lock to persist final state
            SubscriptionState? cwStateBeforeFailed = null;
            using (var lockedCWFinal = await _cwLockedStorage.LockAsync(ct, nameof(UnsubscribeJobCompleteCallbackAsync)).ConfigureAwait(false))
            {
                var cwStorageFinal = lockedCWFinal.Resource;
                if (cwStorageFinal.SingleOrDefault(subscription.DriveType, subscription.FolderId) == null)
                {
                    _logger.Warn("Subscription {SubscriptionName} of drive type {DriveType} was already removed while processing unsubscribe callback; skipping final state update", subscription.SubscriptionName, subscription.DriveType);
                    FireEndedEventIfPendingJobsComplete(cwStorageFinal);
                    // A row that is already gone counts as success for the job, but
                    // SubscriptionRemoved is not raised.
                    return true;
                }
                else if (!cwSuccess)
                {
                    LogErrors(nameof(CreateUnsubscribeJob), cwProcessedArgs.Errors, subscription);
                    cwStateBeforeFailed = subscription.State;
                    cwStorageFinal.UpdateState(subscription.DriveType, subscription.FolderId, SubscriptionState.UnsubscribeFailed);
                    _logger.Info("UnsubscribeJobCompleteCallbackAsync: subscription {SubscriptionName} state set to UnsubscribeFailed", subscription.SubscriptionName);
                }
                else
                {
                    // Delete's result is not checked. SubscriptionRemoved and the unsubscribed log
                    // entry follow once the lock is released.
                    cwStorageFinal.Delete(subscription.DriveType, subscription.FolderId);
                    _logger.Info("UnsubscribeJobCompleteCallbackAsync: subscription {SubscriptionName} deleted from CW storage", subscription.SubscriptionName);
                }
                FireEndedEventIfPendingJobsComplete(cwStorageFinal);
            }
            if (cwStateBeforeFailed.HasValue)
            {
                _subscriptionActivityLogger.LogStateChange(subscription, SubscriptionState.UnsubscribeFailed, cwStateBeforeFailed.Value);
            }
            if (cwSuccess)
            {
                _subscriptionActivityLogger.LogUnsubscribed(subscription);
                SubscriptionRemoved?.Invoke(subscription);
            }
            return cwSuccess;
        }

        var previousState = subscription.State;
        bool success;
        SubscriptionState? failedPreviousState = default;
        // Legacy mode keeps the store lock across the state change, events, handlers, delete and
        // ended check.
        using (var storageLock = await _storage.LockAsync(ct, nameof(UnsubscribeJobCompleteCallbackAsync)).ConfigureAwait(false))
        {
            var storage = storageLock.Resource;
            subscription = _subscriptionFactory.ChangeState(subscription, SubscriptionState.UnsubscribeInProgress);
            storage.UpdateState(subscription.DriveType, subscription.FolderId, subscription.State);
            var processingArgs = new SubscriptionProcessingEventArgs(subscription, SubscriptionOperation.Unsubscribe, false);
            SubscriptionProcessing?.Invoke(this, processingArgs);
            var processedArgs = new SubscriptionProcessedEventArgs(subscription, SubscriptionOperation.Unsubscribe, false);
            success = await InvokeOnSubscriptionProcessedAsync(processedArgs).ConfigureAwait(false);
            if (!success)
            {
                LogErrors(nameof(CreateUnsubscribeJob), processedArgs.Errors, subscription);
                failedPreviousState = subscription.State;
                storage.UpdateState(subscription.DriveType, subscription.FolderId, SubscriptionState.UnsubscribeFailed);
            }
            else
            {
                storage.Delete(subscription.DriveType, subscription.FolderId);
                SubscriptionRemoved?.Invoke(subscription);
            }
            FireEndedEventIfPendingJobsComplete(storage);
        }
        // Activity logs are written after the lock: first the move to UnsubscribeInProgress, then
        // either the unsubscribed entry or the failure transition.
        _subscriptionActivityLogger.LogStateChange(subscription, SubscriptionState.UnsubscribeInProgress, previousState);
        if (success)
        {
            _subscriptionActivityLogger.LogUnsubscribed(subscription);
        }
        if (failedPreviousState.HasValue)
        {
            _subscriptionActivityLogger.LogStateChange(subscription, SubscriptionState.UnsubscribeFailed, failedPreviousState.Value);
        }
        return success;
    }

    /// <summary>
    /// Raises SubscriptionProcessed synchronously, then awaits every task collected in
    /// TasksToAwait; success is the negation of Failed. An exception from one of those tasks
    /// propagates out of Task.WhenAll.
    /// </summary>
    private async Task<bool> InvokeOnSubscriptionProcessedAsync(SubscriptionProcessedEventArgs processedArgs)
    {
        SubscriptionProcessed?.Invoke(this, processedArgs);
        await Task.WhenAll(processedArgs.TasksToAwait).ConfigureAwait(false);

        return !processedArgs.Failed;
    }

    /// <summary>
    /// Raises SubscriptionInitializationEnded when no row is SubscribePending, UnsubscribePending,
    /// SubscribeInProgress or UnsubscribeInProgress; resubscribe, update and failed rows do not
    /// hold it back. Callers invoke it with the store still locked, so handlers run under that
    /// lock.
    /// </summary>
    private void FireEndedEventIfPendingJobsComplete(ISubscriptionManagerStorage lockedStorage)
    {
        if (!lockedStorage.Any(new[]
            {
                SubscriptionState.SubscribePending,
                SubscriptionState.UnsubscribePending,
                SubscriptionState.SubscribeInProgress,
                SubscriptionState.UnsubscribeInProgress
            }))
        {
            this.SubscriptionInitializationEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// CW-store twin of the method above, with the same four blocking states.
    /// </summary>
    private void FireEndedEventIfPendingJobsComplete(ISubscriptionManagerCWStorage cwStorage)
    {
        if (!cwStorage.Any(new[]
            {
                SubscriptionState.SubscribePending,
                SubscriptionState.UnsubscribePending,
                SubscriptionState.SubscribeInProgress,
                SubscriptionState.UnsubscribeInProgress
            }))
        {
            this.SubscriptionInitializationEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Writes one error entry per exception; an empty sequence logs nothing.
    /// </summary>
    private void LogErrors(string actionDescription, IEnumerable<Exception> errors, ISubscription subscription)
    {
        foreach (var ex in errors)
        {
            _logger.Error(ex, "Error while attempting to {ActionDescription} subscription {SubscriptionName} of drive type {DriveType}",
                actionDescription, subscription.SubscriptionName, subscription.DriveType);
        }
    }

    /// <summary>
    /// Builds folder information for each requested path that matches a subscription folder;
    /// unmatched paths are absent. Timestamps are the current local time and the size is 0, and
    /// lock and compliance information are set to unsupported and unknown.
    /// </summary>
    public IDictionary<RelativePath, IFileSystemObjectExtendedInformation> GetSubscriptionFolderInformation(string driveType, IEnumerable<RelativePath> paths)
    {
        var dictionary = new Dictionary<RelativePath, IFileSystemObjectExtendedInformation>();

        var subscriptionFolders = _useCWStorage
            ? _cwLockedStorage.UnlockedReadonlyStorage.GetSubscriptionFolders(driveType, paths)
            : _storage.UnlockedReadonlyStorage.GetSubscriptionFolders(driveType, paths);
        foreach (var kvp in subscriptionFolders)
        {
            var subscriptionFolder = kvp.Value;

            var info = new FileSystemObjectExtendedInformation(
                new FileSystemObjectInformation(IFileSystemObjectInformation.Type.Folder,
                       subscriptionFolder.Id, subscriptionFolder.Name, kvp.Key, DateTime.Now, DateTime.Now, 0),
                FileLockInformation.UnsupportedLockInformation,
                FileComplianceInformation.UnknownCompliance(),
                FolderNamingStandard.Empty,
                subscriptionFolder.Properties,
                subscriptionFolder.IsSubscriptionFolder);

            // Assigning through the indexer lets a later entry for the same key replace an earlier
            // one instead of throwing.
            dictionary[kvp.Key] = info;
        }
        return dictionary;
    }

    /// <summary>
    /// Handed to subscribe and resubscribe jobs as a delegate. It reads the active store without
    /// locking and returns null once the row is gone.
    /// </summary>
    private ISubscription? GetFinalSubscriptionFromStorage(string driveType, FileSystemId folderId)
    {
        return _useCWStorage
            ? _cwLockedStorage.UnlockedReadonlyStorage.SingleOrDefault(driveType, folderId)
            : _storage.UnlockedReadonlyStorage.SingleOrDefault(driveType, folderId);
    }

    /// <summary>
    /// Classifies a relative path against Subscribed or UpdateInProgress subscriptions of the same
    /// drive type, compared case-insensitively. An empty path is the drive root. Otherwise the
    /// first subscription whose folder equals, contains or lies under the path decides.
    /// </summary>
    public PathLocation ValidatePath(string driveType, RelativePath path, out ISubscription? projectSubscription)
    {
        if (path.Equals(new RelativePath("")))
        {
            projectSubscription = null;
            return PathLocation.DriveRoot;
        }

        var location = PathLocation.Unrelated;
        var subscriptions = GetAll().GetByState(
            SubscriptionState.Subscribed,
            SubscriptionState.UpdateInProgress).Where(s => s.DriveType.Equals(driveType, StringComparison.OrdinalIgnoreCase));

        foreach (var sub in subscriptions)
        {
            // The subscription folder is its parent path joined with its name through
            // Path.Combine.
            RelativePath subscriptionPath = new RelativePath(Path.Combine(sub.ParentPath, sub.SubscriptionName));
            if (subscriptionPath.Equals(path))
            {
                projectSubscription = sub;
                return PathLocation.SubscriptionRoot;
            }

            // Both relative paths are placed under one fixed root so the full-path helper can
            // compare them as absolute paths.
            string root = @"c:\temp";
            string fullPath = Path.Combine(root, path.ToString());
            string fileSystemObjectFullPath = Path.Combine(root, subscriptionPath.ToString());

            // A non-null result with the subscription folder first means the path lies inside it,
            // for example A\B\c under A\B. Swapping the arguments detects the path being an
            // ancestor, such as A for A\B. Both checks pass 255 as the maximum path length.
            if (Directory.TryGetRelativePathFromFullPath(fileSystemObjectFullPath, fullPath, maxPathLength: 255) != null)
            {
                projectSubscription = sub;
                return PathLocation.SubscriptionDescendant;
            }
            else if (Directory.TryGetRelativePathFromFullPath(fullPath, fileSystemObjectFullPath, maxPathLength: 255) != null)
            {
                projectSubscription = sub;
                return PathLocation.SubscriptionParent;
            }
        }

        projectSubscription = null;
        // No match leaves the result Unrelated with no subscription.
        return location;
    }

    /// <summary>
    /// Same classification, discarding the matched subscription.
    /// </summary>
    public PathLocation ValidatePath(string driveType, RelativePath path) => ValidatePath(driveType, path, out ISubscription? _);

    /// <summary>
    /// Returns the held reader lock for the caller to dispose. If the manager is stopped, it
    /// releases the lock first and throws OperationCanceledException, which the non-cancellation
    /// catch filters in this class let through.
    /// </summary>
    private async Task<IDisposable> ObtainShutdownLockOrThrow(string notRunningMessage, CancellationToken ct)
    {
        var lck = await _shutdownLock.ReaderLockAsync(ct).ConfigureAwait(false);
        if (_isRunning)
        {
            return lck;
        }

        lck.Dispose();
        _logger.Warn(notRunningMessage);
        throw new OperationCanceledException(notRunningMessage);
    }

    /// <summary>
    /// Same running check as ObtainShutdownLockOrThrow, but a stopped manager only logs and
    /// returns. The action runs with the reader lock held, so ShutdownAsync waits for it to finish.
    /// </summary>
    private async Task ExecuteWithShutdownLockIfRunningAsync(string notRunningMessage, CancellationToken ct, Func<Task> action)
    {
        using var _ = await _shutdownLock.ReaderLockAsync(ct).ConfigureAwait(false);
        if (!_isRunning)
        {
            _logger.Warn(notRunningMessage);
            return;
        }

        await action().ConfigureAwait(false);
    }
}
