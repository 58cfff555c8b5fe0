/*
 * Keeps implicit file locks in step with what callers want, using one background loop started in
 * the constructor. Acquire and release requests are queued, and each public signal sets an
 * auto-reset event. The loop wakes on that event or after 15 seconds, first turns queued requests
 * into Wanted flags on the locker's entries, then visits each locked entry concurrently. For each
 * entry it asks the locker to lock when Wanted lacks Have, or to unlock when Have lacks Wanted,
 * and then drops the entry if its state is None. ShutdownAsync stops the loop and waits for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Nito.AsyncEx;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <inheritdoc cref="IImplicitLockManager" />
    internal sealed class ImplicitLockManager : IImplicitLockManager, IDisposable
    {
        /// <summary>
        /// Several Set calls made before the loop waits collapse into a single wake, which is
        /// enough because each wake processes the whole queue and every locked entry.
        /// </summary>
        private readonly AsyncAutoResetEvent _event = new AsyncAutoResetEvent();

        /// <summary>
        /// Upper bound between passes, so entries that still need a lock or unlock are tried again
        /// even when no signal arrives.
        /// </summary>
        private readonly TimeSpan _lockRecheckTimeout = new TimeSpan(0, 0, 15);
                                                                
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        
        private readonly IImplicitLocker _locker;
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly ILogger _logger;
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly IAuthenticator _authenticator;
        private readonly Task _lockLoopTask;
        private readonly IAutomationNotifications _automationNotifications;

        /// <summary>
        /// Wait on the event that is carried over to the next pass when the timeout wins, so at
        /// most one waiter is outstanding on the event.
        /// </summary>
        private Task _currentEventWaitTask;


        /// <summary>
        /// Requests can arrive from any thread and are drained in FIFO order by the loop; isAcquire
        /// false marks a release, which carries no process info.
        /// </summary>
        private readonly ConcurrentQueue<(FilePath path, ProcessInfo info, bool isAcquire)> _pendingLockOps
            = new ConcurrentQueue<(FilePath, ProcessInfo, bool)>();

        /// <inheritdoc cref="IImplicitLockManager"/>
        public bool LengthenShortPathsEnabled { get; set; } = true;

        public ImplicitLockManager(
            IImplicitLocker locker,
            IVirtualFileSystemDispatcher dispatcher,
            ILogger logger, 
            ISyncStatusEnabled syncStatusEnabled,
            IAuthenticator authenticator,
            IAutomationNotifications automationNotifications)
        {
            Check.IsNotNull(locker, nameof(locker));
            Check.IsNotNull(dispatcher, nameof(dispatcher));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(syncStatusEnabled, nameof(syncStatusEnabled));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(automationNotifications, nameof(automationNotifications));

            _locker = locker;
            _dispatcher = dispatcher;
            _logger = logger.CreateContextLogger(new[] { nameof(ImplicitLockManager) }, null);
            _syncStatusEnabled = syncStatusEnabled;
            _authenticator = authenticator;
            _automationNotifications = automationNotifications;
            // The loop starts here, so a Set that arrives before the first wait leaves the event
            // set and the first wait returns at once.
            _lockLoopTask = MainLockLoopAsync(_cancellationTokenSource.Token);

            _lockLoopTask.AwaitTaskToPropagateExceptions();
        }

        /// <inheritdoc cref="IImplicitLockManager"/>
        public async Task ShutdownAsync()
        {
            _cancellationTokenSource.Cancel();
            // Set wakes the loop even if it is between waits, and once the token is cancelled the
            // while condition ends the loop.
            _event.Set();
            await _lockLoopTask.ConfigureAwait(false);
        }

        /// <inheritdoc cref="IImplicitLockManager"/>
        public void AcquireImplicitLock(FilePath path, ProcessInfo processInfo)
        {
            // The request is only queued here and the lock is taken later on the loop, so the
            // notification reports an attempt, not a held lock.
            _pendingLockOps.Enqueue((path, processInfo, true));
            _event.Set();
            _automationNotifications.SendImplicitLockObtainedNotification(path, ImplicitLockStatus.ObtainAttempted);
        }

        public void ReleaseImplicitLock(FilePath path)
        {
            // The loop clears Wanted first; the unlock itself follows in the processing step while
            // the entry still has Have.
            _pendingLockOps.Enqueue((path, null, false));
            _event.Set();
            _automationNotifications.SendImplicitLockObtainedNotification(path, ImplicitLockStatus.ReleaseAttempted);
        }

        private IFileSystemObjectInformation TryResolveInfo(FilePath path)
        {
            return _dispatcher.GetLocallyTrackedFileInfo(PathExtensionMethods.ToFileSystemPath(((FileSystemPath)path).Value));
        }

        /// <inheritdoc cref="IImplicitLockManager"/>
        public void FilePathSyced(FilePath path)
        {
            // Wakes the loop so that every locked entry is evaluated again on the next pass.
            _event.Set();
        }

        public IReadOnlyList<FilePath> RestorePersistedLocks(FolderPath subscriptionWorkspacePath = null)
        {
            var restoredLocks = _locker.RestorePersistedLocks(subscriptionWorkspacePath);

            // Signals only when something was restored, so the loop visits those entries without
            // waiting for the timeout.
            if (restoredLocks.Count > 0)
                _event.Set();

            return restoredLocks;
        }

        public void LockStatusChanged(FileSystemPath path)
        {
            _event.Set();
        }

        private async Task MainLockLoopAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await WaitForEventAndProcessLockChangesAsync(cancellationToken)
                    .IgnoreCancellationException().ConfigureAwait(false);
            }
        }

        private async Task WaitForEventAndProcessLockChangesAsync(CancellationToken cancellationToken)
        {
            await EventSetOrLockCheckTimeoutAsync(cancellationToken).ConfigureAwait(false);

            await ProcessAllLockChangesAsync(cancellationToken).ConfigureAwait(false);
        }

        private void DrainPendingLockOps()
        {
            while (_pendingLockOps.TryDequeue(out var op))
            {
                try
                {
                    var info = TryResolveInfo(op.path);
                    // A path the dispatcher does not track locally cannot hold lock state, so the
                    // request is logged and dropped, not retried.
                    if (info == null)
                    {
                        _logger.Log(LogType.Info,
                            "Cannot {Action} implicit lock: file not tracked locally '{Path}'",
                            op.isAcquire ? "acquire" : "release",
                            ((FileSystemPath)op.path).Value);
                        continue;
                    }

                    // Only the Wanted flag changes here; Have is left to the locker's lock and
                    // unlock calls.
                    if (op.isAcquire)
                        _locker.SetLockState(info, op.path, IImplicitLocker.LockState.Wanted, op.info);
                    else
                        _locker.ClearLockState(info, IImplicitLocker.LockState.Wanted);
                }
                catch (Exception e) when (!ExceptionUtils.IsKnownProgrammingException(e))
                {
                    // A failure on one request is logged, and the drain moves on to the next
                    // queued request.
                    _logger.Log(LogType.Error, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, e,
                        "Failed to resolve implicit lock for '{Path}'", ((FileSystemPath)op.path).Value);
                }
            }
        }

        private async Task ProcessAllLockChangesAsync(CancellationToken cancellationToken)
        {
            // Draining first puts newly wanted entries into the locker, so GetLockedEntries below
            // includes them in this same pass.
            DrainPendingLockOps();
            cancellationToken.ThrowIfCancellationRequested();

            // The pass completes only after every entry has finished processing.
            await Task.WhenAll(_locker.GetLockedEntries().Select(async info =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                await ProcessLockChangesAsync(info, cancellationToken).ConfigureAwait(false);
                // Runs after each entry is processed, so an entry that the processing left at None
                // is removed in the same pass.
                _locker.ClearEntryIfLockStateIsNone(info);
            })).ConfigureAwait(false);
        }

        private async Task EventSetOrLockCheckTimeoutAsync(CancellationToken ct)
        {
            // Reuses a wait that is still pending instead of adding another waiter, because an
            // abandoned waiter would take a later Set and the loop would miss that wake.
            if (_currentEventWaitTask == null)
                _currentEventWaitTask = _event.WaitAsync(ct);
            
            // A fresh delay is created each pass; when the event wins, the delay runs out or is
            // cancelled on its own.
            var lockCheckTimeout = Task.Delay(_lockRecheckTimeout, ct);

            await Task.WhenAny(_currentEventWaitTask, lockCheckTimeout).ConfigureAwait(false);
            
            // Cleared only once the wait has completed, so the next pass creates a new one; after
            // a timeout the same wait is kept.
            if (_currentEventWaitTask.IsCompleted)
                _currentEventWaitTask = null;
        }

        private async Task ProcessLockChangesAsync(IFileSystemObjectInformation info, CancellationToken ct)
        {
            // When sync is disabled or the user is not authenticated, the entry is left as it is
            // and looked at again on a later pass.
            if (!_syncStatusEnabled.IsSyncEnabled())
                return;

            if (!_authenticator.IsAuthenticated())
                return;

            var lockState = _locker.TryGetLockState(info);
            if (lockState == null)
                return;

            // Example: Wanted alone leads to a lock attempt and Have alone to an unlock attempt,
            // while Wanted with Have, or neither flag, needs no call.
            if (lockState.Value.HasFlag(IImplicitLocker.LockState.Wanted)
                && !lockState.Value.HasFlag(IImplicitLocker.LockState.Have))
            {
                await _locker.TryImplicitLockAsync(info, ct).ConfigureAwait(false);
            }
            else if (!lockState.Value.HasFlag(IImplicitLocker.LockState.Wanted)
                     && lockState.Value.HasFlag(IImplicitLocker.LockState.Have))
            {
                await _locker.TryImplicitUnlockAsync(info, ct).ConfigureAwait(false);
            }
        }

        internal IImplicitLocker.LockState? TryGetLockStateForTest(IFileSystemObjectInformation info)
        {
            return _locker.TryGetLockState(info);
        }

        /// <summary>
        /// Cancels the loop's token without waiting for the loop to end; ShutdownAsync is the call
        /// that waits for it to finish.
        /// </summary>
        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
}
