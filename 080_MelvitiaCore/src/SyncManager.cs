/*
 * Keeps the subscribed project folders of one drive type in step between a local root folder and a
 * remote file system. The constructor resolves the remote file system and its factory for
 * `settings.DriveType` and hooks dependency events. `InitializeAsync` must run first: it runs
 * migrations, may auto-unsubscribe missing project folders, and passes each subscribed entry to
 * `ConnectSubscription`. `StartSyncingAsync` then readies every subscription in the shared
 * path-to-subscription map and starts two background loops on one cancellation source.
 * `StopSyncingAsync` shuts down remote subscribers, cancels and awaits the loops, and clears this
 * drive's sync jobs.
 */
using Autodesk.Common.Exceptions.ErrorReporting;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Migrations;
using Melvitia.Core.Migrations.BulkChanges;
using Melvitia.Core.Migrations.CWMigration;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.SyncScheduler;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using MediatR;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using Nito.Disposables.Internals;
using Polly;
using SyncEngine;
using SyncEngine.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
    [ExcludeFromCodeCoverage]
    internal sealed partial class SyncManager :
        ISyncManager,
        ISyncManagerPausedProvider,
        ISyncManagerEvents,
        IDisposable,
        ISyncLocalActions,
        ISyncManagerTriggers,
        ISyncManagerServicesForJobRefresher,
        IVirtualFileSystemDispatcher
    {
        /// <summary>
        /// Set by the first `Dispose` call, so any later call returns at once.
        /// </summary>
        private bool _isDisposed;
        private readonly ISyncManagerSettings _settings;
        /// <summary>
        /// Holds the constructor's `syncManagerRemoteUpdates` argument under this field name.
        /// </summary>
        private readonly ISyncManagerInitialSyncRunningCache _syncManagerIntialSyncRunningCache;
        private readonly ISyncManagerRemoteUpdateNotifier _syncManagerRemoteUpdateNotifier;
        private readonly FolderPath _rootFolderPath;
        /// <summary>
        /// Keyed by a subscription's root path relative to `_rootFolderPath`. Start, stop, dispose
        /// and store lookups all enumerate or query this map.
        /// </summary>
        private readonly ConcurrentDictionary<IFolderRelativePath, ISubscriptionInfo> _subscriptionRootPathToSubscriptionInfo = new ConcurrentDictionary<IFolderRelativePath, ISubscriptionInfo>();
        private readonly DistinctConcurrentQueue<IFolderRelativePath> _remoteSyncQueue = new DistinctConcurrentQueue<IFolderRelativePath>();
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IRemoteFileSystemChangeNotifier _changeNotifier;
        private readonly IJobProcessor _jobProcessor;
        private readonly ILocalActivityTracker _localActivityTracker;
        private readonly IAuthenticator _authenticator;
        private readonly ISyncSchedulerActivityTracker _syncSchedulerActivityTracker;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ISyncOperations _syncOperations;
        private readonly IBulkChangesMigrator _bulkChangesMigrator;
        private readonly ISyncStoreMigrator _syncStoreMigrator;
        private readonly ICWMigrator _cwMigrator;
        private readonly ISubscriptionInfoFactory _subscriptionInfoFactory;
        private readonly IVirtualFileSystemComparer _vfsComparer;
        private readonly IRemoteToLocalWorkspaceChangeApplier _remoteChangeApplier;
        private readonly IModalActivityReader _modalActivityReader;
        private readonly IModalActivityWriter _modalActivityWriter;
        private readonly IFileSystemIdFactory _fileSystemIdFactory;
        private readonly IFileSystemItemSyncedEventManager _fileSystemItemSyncedEventManager;
        private readonly ILogger _logger;
        private readonly IMediator _mediator;
        private readonly string _driveType;
        private readonly ConcurrentDictionary<IFolderRelativePath, int> _consecutiveFailuresByPath = new ConcurrentDictionary<IFolderRelativePath, int>();
        private readonly ConcurrentDictionary<IFolderRelativePath, IReadOnlyCollection<DiffRecord>> _lastChangesToLocal = new ConcurrentDictionary<IFolderRelativePath, IReadOnlyCollection<DiffRecord>>();
        private readonly ConcurrentDictionary<IFolderRelativePath, DateTime> _lastApplyChangesAttemptTime = new ConcurrentDictionary<IFolderRelativePath, DateTime>();
        /// <summary>
        /// Created here, not only in `StartSyncingAsync`, because `ConnectSubscriptionsAsync`
        /// passes its token to the CW migrator before syncing has started. `Dispose` also disposes
        /// whatever source is current.
        /// </summary>
        private CancellationTokenSource _cancelSyncTaskTokenSource = new CancellationTokenSource();
        /// <summary>
        /// This field and `_remoteSyncTask` double as the started flag. They are both non-null from
        /// `StartSyncingAsync` until `StopSyncingAsync` clears them, and start refuses to run while
        /// either is set.
        /// </summary>
        private Task _refreshJobsTask;
        private Task _remoteSyncTask;
        private readonly int[] _remoteSyncRefreshTimes = new[] { 5, 10, 30, 60 };
        private readonly IEnumerable<IJobRefresher> _jobRefreshers;
        private readonly IHydrationManager _hydrationManager;
        private readonly IRemoteFileSystemFactory _remoteFileSystemFactory;
        private readonly IPostFullSyncHandler _postFullSyncHandler;
        private readonly IPostUnsubscribeHandler _postUnsubscribeHandler;
        private readonly bool _useCWStorage;
        private (ISubscriptionInfo subscription, Task task)? _currentlyProcessingSubscription = null;
        private readonly IAsyncLock _currentProcessingSubscriptionAsyncLock;
        /// <summary>
        /// `Paused` is true whenever this count is not zero, so a negative count also reads as
        /// paused.
        /// </summary>
        private int _pausedCount;
        /// <summary>
        /// Set only after `ConnectSubscriptionsAsync` finishes without throwing. If that call
        /// fails, a later `InitializeAsync` runs the whole connect sequence again.
        /// </summary>
        private bool _initialized;
        private bool _timerStateHasLocalChanges = false;
        private readonly ISettleDownTimer _settleDownTimer;
        private Task<IWorkspaceScanResult> _workspaceScanTask;

        public event Action RefreshJobsStarted;

        public event Action RefreshJobsCompleted;

        public event Action<IFolderRelativePath> SubscriptionSyncingFromCloudStarted;

        public event Action<IFolderRelativePath> SubscriptionSyncingFromCloudCompleted;

        public event Action ProjectActivityDetected;

        public event Action ProjectActivityIgnored;

        public event Action<IEnumerable<ISubscriptionInfo>> SyncStarted;

        public event Action<StorageExceptionEventArgs> StorageFailureOccurred;

        public event Action<InitialSubscriptionSyncStartedEventArgs> InitialSubscriptionSyncStarted;

        public event Action<InitialSubscriptionSyncCompletedEventArgs> InitialSubscriptionSyncCompleted;

        public event Action<SubscriptionSyncApplyFailedEventArgs> SubscriptionSyncApplyFailed;

        public bool Paused => _pausedCount != 0;

        /// <summary>
        /// Checks the dependencies for null, copies them into fields, and subscribes five event
        /// handlers.
        /// </summary>
        public SyncManager(
            [NotNull] ISyncManagerSettings settings,
            [NotNull] ISyncManagerInitialSyncRunningCache syncManagerRemoteUpdates,
            [NotNull] ISyncManagerRemoteUpdateNotifier syncManagerRemoteUpdateNotifier,
            [NotNull] ISubscriptionManager subscriptionManager,
            [NotNull] IRemoteFileSystemResolver remoteFileSystemResolver,
            [NotNull] IRemoteFileSystemChangeNotifier changeNotifier,
            [NotNull] ILocalReferenceGatherer referenceGatherer,
            [NotNull] IJobProcessor jobProcessor,
            [NotNull] IAuthenticator authenticator,
            [NotNull] ILocalActivityTracker localActivityTracker,
            [NotNull] ISyncSchedulerActivityTracker syncSchedulerActivityTracker,
            [NotNull] IFileSystem fileSystem,
            [NotNull] IFileSystemUtils fileSystemUtils,
            [NotNull] ISyncOperationLevelerFactory syncOperationLevelerFactory,
            [NotNull] ISyncOperations syncOperations,
            [NotNull] IBulkChangesMigrator bulkChangesMigrator,
            [NotNull] ISyncStoreMigrator syncStoreMigrator,
            [NotNull] ICWMigrator cwMigrator,
            [NotNull] ISubscriptionInfoFactory subscriptionInfoFactory,
            [NotNull] IVirtualFileSystemComparer vfsComparer,
            [NotNull] IRemoteToLocalWorkspaceChangeApplier remoteChangeApplier,
            [NotNull] IModalActivityReader modalActivityReader,
            [NotNull] IModalActivityWriter modalActivityWriter,
            [NotNull] IFileSystemIdFactory fileSystemIdFactory,
            [NotNull] IUpdateFileJobOptimizerFactory updateFileJobOptimizerFactory,
            [NotNull] ILogger logger,
            [NotNull] IMediator mediator,
            [NotNull] ISynchronizationFactory synchronizationFactory,
            [NotNull] IInventorProjectResolverFactory inventorProjectResolverFactory,
            [NotNull] ISystemStatusSender systemStatusReceiver,
            [NotNull] IScanProjectWorkspaceJobFactory scanProjectWorkspaceJobFactory,
            [NotNull] IEnumerable<IJobRefresher> jobRefreshers,
            [NotNull] IFileSystemItemSyncedEventManager fileSystemItemSyncedEventManager,
            [NotNull] ISettleDownTimer settleDownTimer,
            [NotNull] IHydrationManager hydrationManager,
            [NotNull] IDriveTypeServiceSelector<IRemoteFileSystemFactory> remoteFileSystemFactorySelector,
            [NotNull] IPostFullSyncHandler postFullSyncHandler,
            [NotNull] IPostUnsubscribeHandler postUnsubscribeHandler
        )
        {
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(syncManagerRemoteUpdates, nameof(syncManagerRemoteUpdates));
            Check.IsNotNull(syncManagerRemoteUpdateNotifier, nameof(syncManagerRemoteUpdateNotifier));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(referenceGatherer, nameof(referenceGatherer));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(localActivityTracker, nameof(localActivityTracker));
            Check.IsNotNull(syncSchedulerActivityTracker, nameof(syncSchedulerActivityTracker));
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(fileSystemUtils, nameof(fileSystemUtils));
            Check.IsNotNull(syncOperationLevelerFactory, nameof(syncOperationLevelerFactory));
            Check.IsNotNull(syncOperations, nameof(syncOperations));
            Check.IsNotNull(bulkChangesMigrator, nameof(bulkChangesMigrator));
            Check.IsNotNull(syncStoreMigrator, nameof(syncStoreMigrator));
            Check.IsNotNull(cwMigrator, nameof(cwMigrator));
            Check.IsNotNull(subscriptionInfoFactory, nameof(subscriptionInfoFactory));
            Check.IsNotNull(vfsComparer, nameof(vfsComparer));
            Check.IsNotNull(remoteChangeApplier, nameof(remoteChangeApplier));
            Check.IsNotNull(modalActivityReader, nameof(modalActivityReader));
            Check.IsNotNull(modalActivityWriter, nameof(modalActivityWriter));
            Check.IsNotNull(fileSystemIdFactory, nameof(fileSystemIdFactory));
            Check.IsNotNull(updateFileJobOptimizerFactory, nameof(updateFileJobOptimizerFactory));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(mediator, nameof(mediator));
            Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
            Check.IsNotNull(inventorProjectResolverFactory, nameof(inventorProjectResolverFactory));
            Check.IsNotNull(systemStatusReceiver, nameof(systemStatusReceiver));
            Check.IsNotNull(scanProjectWorkspaceJobFactory, nameof(scanProjectWorkspaceJobFactory));
            Check.IsNotNull(jobRefreshers, nameof(jobRefreshers));
            Check.IsNotNull(fileSystemItemSyncedEventManager, nameof(fileSystemItemSyncedEventManager));
            Check.IsNotNull(settleDownTimer, nameof(settleDownTimer));
            Check.IsNotNull(hydrationManager, nameof(hydrationManager));
            Check.IsNotNull(remoteFileSystemFactorySelector, nameof(remoteFileSystemFactorySelector));
            Check.IsNotNull(postFullSyncHandler, nameof(postFullSyncHandler));
            Check.IsNotNull(postUnsubscribeHandler, nameof(postUnsubscribeHandler));
            _useCWStorage = settings.EnableProjectSelectionWithSearch;
            _rootFolderPath = settings.RootFolderPath;
            _syncManagerIntialSyncRunningCache = syncManagerRemoteUpdates;
            _syncManagerRemoteUpdateNotifier = syncManagerRemoteUpdateNotifier;
            _subscriptionManager = subscriptionManager;
            _jobProcessor = jobProcessor;
            _authenticator = authenticator;
            _settings = settings;
            _localActivityTracker = localActivityTracker;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _syncOperations = syncOperations;
            _bulkChangesMigrator = bulkChangesMigrator;
            _syncStoreMigrator = syncStoreMigrator;
            _cwMigrator = cwMigrator;
            _syncSchedulerActivityTracker = syncSchedulerActivityTracker;
            _subscriptionInfoFactory = subscriptionInfoFactory;
            _vfsComparer = vfsComparer;
            _remoteChangeApplier = remoteChangeApplier;
            _modalActivityReader = modalActivityReader;
            _modalActivityWriter = modalActivityWriter;
            _fileSystemIdFactory = fileSystemIdFactory;
            _hydrationManager = hydrationManager;
            // Log entries from this class carry the "SyncManager" context.
            _logger = logger.CreateContextLogger("SyncManager");
            _driveType = settings.DriveType;
            _mediator = mediator;
            _currentProcessingSubscriptionAsyncLock = synchronizationFactory.CreateAsyncLock();
            _jobRefreshers = jobRefreshers;
            // The remote file system here and the factory below are both chosen by
            // `settings.DriveType`, so one instance serves a single drive type.
            _remoteFileSystem = remoteFileSystemResolver.GetRemoteFileSystem(settings.DriveType);
            _changeNotifier = changeNotifier;
            _fileSystemItemSyncedEventManager = fileSystemItemSyncedEventManager;
            _settleDownTimer = settleDownTimer;
            _remoteFileSystemFactory = remoteFileSystemFactorySelector.Select(settings.DriveType);
            _postFullSyncHandler = postFullSyncHandler;
            _postUnsubscribeHandler = postUnsubscribeHandler;

            // `Dispose` detaches the job processor, authenticator, modal activity and
            // change-applier handlers wired here.
            _jobProcessor.ManualSyncRequest += JobProcessor_ManualSyncRequest;
            _authenticator.LoginStatusChanged += Authenticator_LoginStatusChanged;
            _modalActivityReader.ModalActivityEnded += ModalActivityReader_ModalActivityEnded;
            _settleDownTimer.TimerTicked += SettleDownTimerTicked;
            _remoteChangeApplier.DiffRefreshNeeded += RemoteChangeApplier_DiffRefreshNeeded;
        }

        /// <summary>
        /// Returns at once after one successful run, so repeat calls don't repeat migrations or
        /// reconnect subscriptions.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (_initialized)
                return;

            await ConnectSubscriptionsAsync();
            _initialized = true;
        }

        /// <summary>
        /// Throws unless `InitializeAsync` has completed, and throws again if called a second time
        /// without an intervening `StopSyncingAsync`.
        /// </summary>
        public async Task StartSyncingAsync()
        {
            if (!_initialized)
                throw new InvalidOperationException("Sync manager is not initialized");

            if (_refreshJobsTask != null || _remoteSyncTask != null)
                throw new InvalidOperationException("Sync tasks are already started.");

            // Each subscription's folder is ensured before its events are registered. If
            // `EnsureSubscriptionFolderExists` throws, the start ends before any background task
            // exists, and the subscriptions handled before it stay registered.
            foreach (var subscription in _subscriptionRootPathToSubscriptionInfo.Select(x => x.Value.Subscription))
            {
                await EnsureSubscriptionFolderExists(subscription)
                    .ConfigureAwait(false);

                RegisterForSubscriptionEvents(subscription);
            }

            // Handlers receive a snapshot array rather than the live concurrent map.
            SyncStarted?.Invoke(_subscriptionRootPathToSubscriptionInfo.Values.ToArray());

            // A fresh source per start means the cancellation issued by the previous stop does not
            // immediately end the new loops.
            _cancelSyncTaskTokenSource = new CancellationTokenSource();
            CancellationToken cancelToken = _cancelSyncTaskTokenSource.Token;

            Task refreshJobsTask = StartRefreshJobsTask(cancelToken);
            // The stored tasks are the wrapped forms returned by `IgnoreCancellationException`,
            // and these wrapped tasks are what `StopSyncingAsync` awaits after cancelling.
            _refreshJobsTask = refreshJobsTask.IgnoreCancellationException();

            Task processRemoteChangesTask = StartProcessRemoteChangesTask(cancelToken);
            _remoteSyncTask = processRemoteChangesTask.IgnoreCancellationException();

            // These tasks are not awaited here, so `StartSyncingAsync` returns while both loops
            // keep running. `AwaitTaskToPropagateExceptions` is called on each instead.
            _refreshJobsTask.AwaitTaskToPropagateExceptions();
            _remoteSyncTask.AwaitTaskToPropagateExceptions();

            // Asks for a remote sync right away with a null argument, rather than waiting for the
            // first change notification.
            TriggerRemoteSync(null);
        }

        /// <summary>
        /// Does nothing when no loop was started. Otherwise the order is fixed: remote subscribers
        /// first, then cancel and await the loops, then clear the task fields, then replace the
        /// drive's sync jobs.
        /// </summary>
        public async Task StopSyncingAsync()
        {
            if (_refreshJobsTask == null && _remoteSyncTask == null)
            {
                return;
            }

            // `ToList` starts every cancellation before `WhenAll` waits, so subscribers shut down
            // concurrently rather than one after another.
            await Task.WhenAll(_subscriptionRootPathToSubscriptionInfo.Select(StopRemoteSubscriberAsync).ToList()).ConfigureAwait(false);

            _cancelSyncTaskTokenSource.Cancel();

            await Task.WhenAll(_refreshJobsTask, _remoteSyncTask).ConfigureAwait(false);

            _refreshJobsTask = null;
            _remoteSyncTask = null;

            // Hands the job processor an empty job list for the `Sync` family of this drive type.
            // This runs after the loops have ended, so no loop is left running to set jobs again.
            using (IJobSetter jobSetter = await _jobProcessor.AcquireJobSetterAsync())
            {
                jobSetter.SetJobs(
                    Array.Empty<IJob>(),
                    new DriveJobFamily(JobFamily.Sync, _driveType),
                    false);
            }
        }

        /// <summary>
        /// Cancels the remote subscriber by the subscription's folder id, then unregisters change
        /// notification for its absolute path. For example, root `C:\Drive` with key `Projects\A`
        /// gives `C:\Drive\Projects\A`.
        /// </summary>
        private async Task StopRemoteSubscriberAsync(KeyValuePair<IFolderRelativePath, ISubscriptionInfo> subscription)
        {
            await _remoteFileSystem
                .CancelRemoteFileSystemSubscriberAsync(subscription.Value.SyncStoreAccess.SubscriptionFolderId)
                .ConfigureAwait(false);

            FolderPath path = new FolderPath(Path.Combine(_rootFolderPath, subscription.Key.Value));
            _changeNotifier.UnregisterSubscription(path);
        }

        /// <summary>
        /// Disposes the token source without cancelling it, so running loops are not stopped here;
        /// `StopSyncingAsync` is the call that ends them.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            _cancelSyncTaskTokenSource.Dispose();

            _subscriptionManager.SubscriptionProcessed -= OnSubscriptionProcessed;
            _jobProcessor.ManualSyncRequest -= JobProcessor_ManualSyncRequest;
            _authenticator.LoginStatusChanged -= Authenticator_LoginStatusChanged;
            _modalActivityReader.ModalActivityEnded -= ModalActivityReader_ModalActivityEnded;
            _remoteChangeApplier.DiffRefreshNeeded -= RemoteChangeApplier_DiffRefreshNeeded;

            // Each connected subscription owns a property cache and a backreference cache, and
            // both are released here.
            foreach (ISubscriptionInfo subscriptionInfo in _subscriptionRootPathToSubscriptionInfo.Values)
            {
                subscriptionInfo.PropertyCache.Dispose();
                subscriptionInfo.BackreferenceCache.Dispose();
            }
        }

        /// <summary>
        /// Looks up by relative subscription root and throws `KeyNotFoundException` instead of
        /// returning null when the path is not connected.
        /// </summary>
        internal ISyncStore GetSyncStoreForSubscriptionFolder(FolderRelativePath path)
        {
            if (!_subscriptionRootPathToSubscriptionInfo.TryGetValue(path, out var subscriptionInfo))
            {
                throw new KeyNotFoundException($"Could not find sync store for path {path}");
            }
            return subscriptionInfo.SyncStoreAccess.Store;
        }

        /// <summary>
        /// Steps run in order: attach `SubscriptionProcessed` (detached in `Dispose`), migrate bulk
        /// changes under the root, run the sync store and CW migrators, then re-read subscriptions
        /// and connect them.
        /// </summary>
        private async Task ConnectSubscriptionsAsync()
        {
            _subscriptionManager.SubscriptionProcessed += OnSubscriptionProcessed;
            await _bulkChangesMigrator.MigrateBulkChangesIfNeededAsync(_settings.RootFolderPath);

            // Drive types match ordinally, so the comparison is case-sensitive: "Abc" and "abc"
            // count as different drives. This query is lazy and is enumerated by the sync store
            // migrator.
            IEnumerable<ISubscription> driveSubscribed = _subscriptionManager.GetAll()
                .Subscribed()
                .Where(x => x.DriveType.Equals(_settings.DriveType, StringComparison.Ordinal));

            _syncStoreMigrator.TryMigrateIfNeeded(driveSubscribed);

            await _cwMigrator.TryMigrateAsync(_settings.DriveType, _cancelSyncTaskTokenSource.Token);

            // Queried again and materialised after the migrations, so the list reflects
            // subscription state after they have run.
            List<ISubscription> driveSubscribedList = _subscriptionManager.GetAll()
                .Subscribed()
                .Where(x => x.DriveType.Equals(_settings.DriveType, StringComparison.Ordinal))
                .ToList();

            AutoUnsubscribeConfirmedMissingProjectFolders(driveSubscribedList);

            foreach (ISubscription subscription in driveSubscribedList)
            {
                // A failing subscription is logged and the loop moves on to the next one. Known
                // programming exceptions escape instead, which aborts `InitializeAsync` and leaves
                // `_initialized` false.
                try
                {
                    ConnectSubscription(subscription);
                }
                catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
                {
                    _logger.Log(LogType.Error, ex, "Failed to connect subscription during startup. DriveType={driveType}, FolderId={folderId}, SubscriptionPath={path}",
                        subscription.DriveType, subscription.FolderId, subscription.SubscriptionFolderPath);
                }
            }
        }

        /// <summary>
        /// Auto-unsubscribe is attempted only when the drive root is confirmed present. Both an
        /// unreadable root (null) and an absent root (false) skip every subscription.
        /// </summary>
        private void AutoUnsubscribeConfirmedMissingProjectFolders(IReadOnlyList<ISubscription> driveSubscribed)
        {
            bool? driveRootExists = GetDriveRootExistenceForAutoUnsubscribe(driveSubscribed.Count);

            if (driveRootExists != true)
            {
                return;
            }

            foreach (ISubscription subscription in driveSubscribed)
            {
                TryAutoUnsubscribeIfProjectFolderConfirmedMissing(subscription);
            }
        }

        /// <summary>
        /// Returns the tri-state result of the existence check unchanged. Null means the check
        /// itself failed and `rootCheckException` is logged; false means the root is absent. Both
        /// cases log a warning that includes the subscription count.
        /// </summary>
        private bool? GetDriveRootExistenceForAutoUnsubscribe(int subscriptionCount)
        {
            bool? exists = _fileSystemUtils.DirectoryExists(_rootFolderPath.Value, out var rootCheckException);

            if (!exists.HasValue)
            {
                _logger.Log(LogType.Warning,
                    rootCheckException,
                    "Skipping missing-project-folder auto-unsubscribe for drive type {driveType}: drive root '{rootPath}' could not be read (existence indeterminate). Treating as a transient/early mount state rather than user intent to remove {count} project(s).",
                    _settings.DriveType, _rootFolderPath.Value, subscriptionCount);
            }
            else if (exists.Value == false)
            {
                _logger.Log(LogType.Warning,
                    "Skipping missing-project-folder auto-unsubscribe for drive type {driveType}: drive root '{rootPath}' is confirmed absent. Treating as a transient/early mount state rather than user intent to remove {count} project(s).",
                    _settings.DriveType, _rootFolderPath.Value, subscriptionCount);
            }

            return exists;
        }
    }
}
