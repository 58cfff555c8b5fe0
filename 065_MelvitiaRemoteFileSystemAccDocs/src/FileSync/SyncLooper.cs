/*
 * Runs one background sync loop for a single sync folder: each round calls SyncStep, which may run
 * the sync client, and then waits on a schedule obtained from the scheduler before the next round.
 * The loop ends when a sync reports no changes, or when the cancellation source created by
 * StartAsync is cancelled, either by StopAsync or by SyncStep itself after an error during the
 * initial sync. StartAsync may be called only once, and StopAsync awaits the running task before
 * disposing the sync client. The SyncEvent is reset on start and set after each completed sync
 * call and on stop.
 */
using Autodesk.Common.Logging;
using Autodesk.Forge.Dm.Client;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Hardware;
using Nito.AsyncEx;
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync
{
    internal sealed class SyncLooper : ISyncLooper, IDisposable
    {
        /// <summary>
        /// Data source type passed to the scheduler each time a schedule is created for this
        /// folder.
        /// </summary>
        private const string _accDocsDataSourceType = "Autodesk.DataSourceType.BIMDocs";
        private readonly ISyncClient _syncClient;
        private readonly ISyncClientSettings _syncClientSettings;
        private readonly ILogger _logger;
        private readonly FileSystemId _syncFolderId;
        private readonly string _projectId;
        private readonly ForgeDmUrn _originalRootUrn;
        private readonly IIdleProvider _idleProvider;
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly ISyncScheduler _syncScheduler;
        /// <summary>
        /// Null until StartAsync runs; a non-null value marks the looper as started and blocks a
        /// second start.
        /// </summary>
        private CancellationTokenSource? _taskCancellation;
        /// <summary>
        /// Reset on start and set after every SyncAsync call that returns and again in StopAsync,
        /// so code waiting on SyncEvent is released at those points.
        /// </summary>
        private readonly AsyncManualResetEvent _syncEvent;
        AsyncManualResetEvent ISyncLooper.SyncEvent => _syncEvent;

        public SyncLooper(ISyncClient syncClient,
            ISyncClientSettings syncClientSettings,
            ILogger logger,
            FileSystemId syncFolderId,
            IRemoteFileSystemSubscriber subscriber,
            IIdleProvider idleProvider,
            ISyncStatusEnabled syncStatusEnabled,
            ISyncScheduler syncScheduler,
            string? projectId,
            ForgeDmUrn originalRootUrn
        )
        {
            // projectId and originalRootUrn are not checked here; they are only written into log
            // messages.
            Check.IsNotNull(syncClient, nameof(syncClient));
            Check.IsNotNull(syncClientSettings, nameof(syncClientSettings));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(syncFolderId, nameof(syncFolderId));
            Check.IsNotNull(subscriber, nameof(subscriber));
            Check.IsNotNull(idleProvider, nameof(idleProvider));
            Check.IsNotNull(syncStatusEnabled, nameof(syncStatusEnabled));
            Check.IsNotNull(syncScheduler, nameof(syncScheduler));

            _syncClient = syncClient;
            _syncClientSettings = syncClientSettings;
            _syncFolderId = syncFolderId;
            _idleProvider = idleProvider;
            _syncStatusEnabled = syncStatusEnabled;
            _syncScheduler = syncScheduler;
            _logger = logger;
            _taskCancellation = null;
            _syncEvent = new AsyncManualResetEvent();
            _syncTask = null;
            _projectId = projectId;
            _originalRootUrn = originalRootUrn;
        }

        public Task<bool> StartAsync()
        {
            if (_taskCancellation is not null)
            {
                throw new NotImplementedException(
                    $"Cannot restart a previously started {nameof(SyncClient)}.");
            }
            _taskCancellation = new CancellationTokenSource();
            _syncEvent.Reset();
            CancellationToken cancellationToken = _taskCancellation.Token;

            _logger.Log(LogType.Info, "Starting sync task for {ProjectId} at {OriginalRootUrn}", _projectId, _originalRootUrn);

            // The task is kept in _syncTask so StopAsync can await it; RunSyncLoop yields first,
            // so StartAsync returns to its caller before any sync work runs.
            _syncTask = RunSyncLoop(cancellationToken);
            return _syncTask;
        }


        private Task<bool>? _syncTask;

        /// <summary>
        /// Returns true when the loop ended through an OperationCanceledException and false when it
        /// ended normally, which includes a sync with no changes and a cancellation seen by the
        /// while check rather than by a throw.
        /// </summary>
        private async Task<bool> RunSyncLoop(CancellationToken cancellationToken)
        {
            await Task.Yield();
            try
            {
                await SyncLoop(cancellationToken).ConfigureAwait(false);

                return false;
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }


        private async Task SyncLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (!await SyncStep(cancellationToken).ConfigureAwait(false))
                    break;

                // After an initial-sync error SyncStep cancels the source and still returns true,
                // so this throw is what ends the loop in that case.
                cancellationToken.ThrowIfCancellationRequested();

                ISyncSchedule? syncSchedule = null;

                try
                {
                    // A fresh schedule is created each round and destroyed in the finally block,
                    // so it is released even when the wait is cancelled.
                    syncSchedule = _syncScheduler.CreateSyncSchedule(_accDocsDataSourceType, _syncFolderId);
                    await InnerSyncLoopAsync(syncSchedule, cancellationToken).ConfigureAwait(false);
                }
                finally
                {
                    if (syncSchedule is not null)
                    {
                        _syncScheduler.DestroySyncSchedule(syncSchedule);
                    }
                }

                syncSchedule = null;
            }
        }

        /// <summary>
        /// Returns false only when the sync client ran and reported no changes; a disabled sync, a
        /// skipped idle round, a round with changes and any caught exception all return true so the
        /// loop goes on to the wait.
        /// </summary>
        private async Task<bool> SyncStep(CancellationToken cancellationToken)
        {
            try
            {
                if (!_syncStatusEnabled.IsSyncEnabled())
                {
                    return true;
                }

                // Skip the main sync when intelligent polling is disabled and the user is idle
                if (_syncClientSettings.UseIntelligentPolling || !_idleProvider.IsIdle())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    bool anyChanges = await _syncClient.SyncAsync(cancellationToken).ConfigureAwait(false);
                    _syncEvent.Set();

                    // Stop doing sync steps if no changes we detected froma cloud provider
                    if (!anyChanges)
                    {
                        return false;
                    }
                }
            }
            catch (Exception e) when (!e.IsKnownProgrammingException())
            {

                // Known programming exceptions are excluded by the filter and fault the sync task;
                // all others, including cancellation, are logged here and swallowed.
                if (e is OperationCanceledException)
                {
                    _logger.Log(LogType.Warning, "Cancellation token thrown during SyncStep. This cancellation may have occurred because the user unsubscribed, or because the request timed out");
                }

                _logger.Log(LogType.Error, null, null, e, string.Empty);

                // If this is the initial sync, throwing an unhandled error will cancel all other sync folder's sync steps
                // We only want this to be cancelled. This is done at the Sync Client Manager level.
                if (_syncClient.IsInitialSync)
                {
                    _taskCancellation?.Cancel(false);
                }
            }

            return true;
        }

        private async Task InnerSyncLoopAsync(ISyncSchedule syncSchedule, CancellationToken cancellationToken)
        {
            // The wake time stays tied to this start time, so each repeated wait only covers what
            // is left: with a five-minute delay begun at 10:00:00, a wait that returns true at
            // 10:02:00 leads to a second wait of three minutes. Delay is re-read on every pass, so
            // a changed delay moves the wake time relative to the same start.
            DateTime delayFrom = DateTime.Now;
            bool shouldWait = true;

            while (shouldWait)
            {
                cancellationToken.ThrowIfCancellationRequested();

                DateTime wakeTime = delayFrom.Add(syncSchedule.Delay);
                TimeSpan timeRemaining = wakeTime - DateTime.Now;

                // Once the delay has passed the loop exits without waiting; a false result from
                // the wait also ends it.
                if (timeRemaining.TotalSeconds < 0) break;

                _logger.Log(LogType.Info, "Next sync for project {SyncFolderId} scheduled for {DelayTimeRemaining}",
                    _syncFolderId.UniqueId, timeRemaining.ToString());

                shouldWait = await syncSchedule.UpdateEvent.WaitAsync(timeRemaining, cancellationToken).ConfigureAwait(false);
            }
        }

        public async Task StopAsync()
        {
            // Calling StopAsync before StartAsync only logs a warning and leaves the sync client
            // undisposed.
            if (_syncTask is null)
            {
                _logger.Log(LogType.Warning, "Attempting to stop sync task that isn't running.");
                return;
            }

            // The event is set before cancelling so anything waiting on SyncEvent is released
            // along with the loop.
            _syncEvent.Set();
            _taskCancellation?.Cancel();
            try
            {
                _logger.Log(LogType.Info, "Waiting for sync task '{0}' to stop.", _syncFolderId.UniqueId);
                // Cancellation exceptions from the task are ignored; any other fault is rethrown
                // here after the finally block logs, and ReleaseResources is then skipped.
                await _syncTask.IgnoreCancellationException().ConfigureAwait(false);
            }
            finally
            {
                _logger.Log(LogType.Info, "Sync task '{0}'  has stopped.", _syncFolderId.UniqueId);
            }

            ReleaseResources();
        }

        private void ReleaseResources()
        {
            _syncClient.Dispose();
        }

        public void Dispose()
        {
            // Disposes the sync client whether or not StopAsync already did.
            ReleaseResources();
            _taskCancellation?.Dispose();
        }
    }
}
