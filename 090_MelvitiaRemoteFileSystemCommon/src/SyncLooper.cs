/*
 * Runs a background loop that calls the sync client's SyncAsync, then waits on a schedule from the
 * scheduler until its delay runs out or its wait returns false, and repeats until cancelled or the
 * client returns false. StartAsync creates the single cancellation source and starts the loop.
 * StopAsync cancels that source, awaits the loop task and then disposes the sync client. SyncEvent
 * is set after a SyncAsync call returns and again when the loop is cancelled, so callers can wait
 * for a first sync. The task result is false when the loop ends normally; on cancellation it is
 * the project-available flag, which OnSyncStepException clears on 404 or 400 responses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System.Net;
using Nito.AsyncEx;

namespace Melvitia.RemoteFileSystem.Common
{
    public sealed class SyncLooper : ISyncLooper, IDisposable
    {
        private readonly string _rfsType;
        private readonly ISyncClient _syncClient;
        private readonly ILogger _logger;
        private readonly FileSystemId _syncFolderId;
        private readonly string _projectId;
        private readonly string _originalRootUrn;
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly ISyncScheduler _syncScheduler;
        /// <summary>
        /// Stays null until StartAsync runs; once it is non-null, the looper counts as started and
        /// a second StartAsync throws.
        /// </summary>
        private CancellationTokenSource _taskCancellation;
        /// <summary>
        /// Holds the loop task. StopAsync treats null as "never started" and only logs a warning.
        /// </summary>
        private Task<bool> _syncTask;
        /// <summary>
        /// Created unset. It is set after a sync returns or when the loop is cancelled, and it is
        /// exposed through ISyncLooper so a caller can await the first sync.
        /// </summary>
        private readonly AsyncManualResetEvent _syncEvent;

        AsyncManualResetEvent ISyncLooper.SyncEvent => _syncEvent;

        /// <summary>
        /// Starts true and is only cleared in OnSyncStepException. RunSyncLoop returns it when the
        /// loop ends through cancellation.
        /// </summary>
        private bool _projectAvailable = true;

        public SyncLooper(ISyncClient syncClient, ILogger logger, FileSystemId syncFolderId, IRemoteFileSystemSubscriber subscriber, ISyncStatusEnabled syncStatusEnabled, ISyncScheduler syncScheduler, string remoteFileSystemType, string projectId, string originalRootUrn)
        {
            Check.IsNotNull(syncClient, nameof(syncClient));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(syncFolderId, nameof(syncFolderId));
            Check.IsNotNull(subscriber, nameof(subscriber));
            Check.IsNotNull(syncStatusEnabled, nameof(syncStatusEnabled));
            Check.IsNotNull(syncScheduler, nameof(syncScheduler));

            _syncClient = syncClient;
            _syncFolderId = syncFolderId;
            _syncStatusEnabled = syncStatusEnabled;
            _syncScheduler = syncScheduler;
            _logger = logger;
            _rfsType = remoteFileSystemType;
            _taskCancellation = null;
            _syncEvent = new AsyncManualResetEvent(false);
            _syncTask = null;
            _projectId = projectId;
            _originalRootUrn = originalRootUrn;
        }

        public Task<bool> StartAsync()
        {
            // Each instance can be started once; even after StopAsync, a second call throws here.
            if (_taskCancellation != null)
            {
                throw new NotImplementedException("Cannot restart a previously started SyncClient.");
            }

            _taskCancellation = new CancellationTokenSource();
            // Resetting ensures waiters block until this run has completed a sync or been
            // cancelled.
            _syncEvent.Reset();
            var cancellationToken = _taskCancellation.Token;

            _logger.Log(LogType.Info, "Starting sync task for {ProjectId} at {OriginalRootUrn}", _projectId, _originalRootUrn);
            _syncTask = RunSyncLoop(cancellationToken);
            return _syncTask;
        }

        private async Task<bool> RunSyncLoop(CancellationToken cancellationToken)
        {
            // Yielding first lets StartAsync return the task before any sync work runs on the
            // caller's thread.
            await Task.Yield();
            try
            {
                await SyncLoop(cancellationToken).ConfigureAwait(false);
                // The loop ends normally when SyncAsync returns false, or when the while check
                // sees cancellation after a schedule wait that ended by its delay. Either way the
                // result is false.
                return false;
            }
            catch (OperationCanceledException)
            {
                // Setting the event here releases anyone still waiting for a first sync that never
                // finished. The result is true for a plain stop, and false when a 404 or 400
                // response cleared _projectAvailable.
                _syncEvent.Set();
                return _projectAvailable;
            }
        }

        private async Task SyncLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (!await SyncStep(cancellationToken).ConfigureAwait(false))
                {
                    return;
                }

                // OnSyncStepException cancels this loop's own source, and that cancellation
                // surfaces here as OperationCanceledException. RunSyncLoop then catches it.
                cancellationToken.ThrowIfCancellationRequested();
                ISyncSchedule syncSchedule = null;
                try
                {
                    // Each round creates a new schedule, and the finally block destroys it even
                    // when the wait is cancelled or throws.
                    syncSchedule = _syncScheduler.CreateSyncSchedule(_rfsType, _syncFolderId);
                    await InnerSyncLoopAsync(syncSchedule, cancellationToken).ConfigureAwait(false);
                }
                finally
                {
                    if (syncSchedule != null)
                    {
                        _syncScheduler.DestroySyncSchedule(syncSchedule);
                    }
                }
            }
        }

        private async Task<bool> SyncStep(CancellationToken cancellationToken)
        {
            // While sync is disabled, the step counts as success without syncing. The loop still
            // waits on the schedule and checks the setting again in the next round.
            if (!_syncStatusEnabled.IsSyncEnabled())
            {
                return true;
            }
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                var continueLoop = await _syncClient.SyncAsync(cancellationToken).ConfigureAwait(false);
                // The event is only set when SyncAsync returns. A handled exception does not set
                // it.
                _syncEvent.Set();
                if (!continueLoop)
                {
                    return false;
                }
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is IExpectedException || ex is StorageException)
            {
                // Only cancellation, IExpectedException and StorageException are handled here; any
                // other exception escapes and faults the loop task. After handling, the step
                // returns true, so the loop goes on unless the source was cancelled.
                OnSyncStepException(ex, cancellationToken);
            }

            return true;
        }

        private void OnSyncStepException(Exception ex, CancellationToken cancellationToken)
        {
            // A cancellation that came from this loop's own token is logged at Debug level. Every
            // other handled exception, including a cancellation from a different token, is logged
            // as a Warning.
            LogType logType;
            if (ex is OperationCanceledException ce
                && ce.CancellationToken == cancellationToken)
            {
                logType = LogType.Debug;
            }
            else
            {
                logType = LogType.Warning;
            }

            _logger.Log(logType, ex, "SyncStep exception for {RfsType} subscription {SyncFolderId}.", _rfsType , _syncFolderId.UniqueId.Value);

            const HttpStatusCode NotFound = HttpStatusCode.NotFound;
            const HttpStatusCode BadRequest = HttpStatusCode.BadRequest;
            var exceptionNotFoundOrBadRequest = ex.InnerException is AutodeskHttpResponseException inner && (inner.StatusCode == NotFound || inner.StatusCode == BadRequest);
            // Only the ProjectCreation and ProjectRename sync reasons count as not started by a
            // user.
            var reasonNotUser = _syncClient.SyncReason switch
            {
                SubscriptionSyncReason.ProjectCreation => true,
                SubscriptionSyncReason.ProjectRename => true,
                _ => false
            };

            // The project is marked unavailable only for a 404 or 400 response outside those two
            // reasons. For example, a 404 during a ProjectRename sync stops the loop but leaves
            // the flag true, so RunSyncLoop returns true.
            if (!reasonNotUser && exceptionNotFoundOrBadRequest)
            {
                _projectAvailable = false;
            }

            // With either reason or response present, the loop's own source is cancelled, unless
            // it already is. This means any handled exception during a creation or rename sync
            // also stops the loop.
            if ((reasonNotUser || exceptionNotFoundOrBadRequest) && !cancellationToken.IsCancellationRequested)
            {
                _taskCancellation?.Cancel();
            }
        }

        private async Task InnerSyncLoopAsync(ISyncSchedule syncSchedule, CancellationToken cancellationToken)
        {
            // The delay is measured from entry, not from each wake-up. For example, with a 60 s
            // delay, a wait that returns true after 20 s leads to a next wait of about 40 s.
            var delayFrom = DateTime.Now;
            var isOk = true;
            while (isOk)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var delayTimeRemaining = delayFrom.Add(syncSchedule.Delay) - DateTime.Now;
                // A negative remaining time means the delay has passed, so the loop goes on to the
                // next sync. Exactly zero still causes one wait with a zero timeout.
                if (delayTimeRemaining.TotalSeconds < 0)
                {
                    break;
                }
                _logger.Log(LogType.Info, "Next sync for project {SyncFolderId} scheduled for {DelayTimeRemaining}", _syncFolderId.UniqueId.Value, delayTimeRemaining.ToString());
                isOk = await syncSchedule.UpdateEvent.WaitAsync(delayTimeRemaining,
                    cancellationToken).ConfigureAwait(false);
            }
        }

        public async Task StopAsync()
        {
            if (_syncTask is null)
            {
                _logger.Log(LogType.Warning, "Attempting to stop sync task that isn't running.", Array.Empty<object>());
                return;
            }

            _taskCancellation?.Cancel();
            try
            {
                _logger.Log(LogType.Info, "Waiting for sync task '{0}' to stop.", _syncFolderId.UniqueId.Value);

                // Awaiting the loop before releasing resources keeps the sync client from being
                // disposed while SyncAsync may still be running.
                await _syncTask.IgnoreCancellationException().ConfigureAwait(false);
            }
            finally
            {
                _logger.Log(LogType.Info, "Sync task '{0}'  has stopped.", _syncFolderId.UniqueId.Value);
            }

            ReleaseResources();
        }

        private void ReleaseResources()
        {
            _syncClient.Dispose();
        }
        /// <summary>
        /// Cancels the loop without waiting for it, then disposes the sync client and the
        /// cancellation source.
        /// </summary>
        public void Dispose()
        {
            _taskCancellation?.Cancel();
            ReleaseResources();
            _taskCancellation?.Dispose();
        }

    }
}
