/*
 * Turns workspace activity hints into lock tracker updates after a settling delay. The dispatcher
 * handler keeps only hints whose path lies under the configured root and queues each one with its
 * UTC arrival time, unless the queue already holds the same path and event type. It then signals a
 * background loop, started once in the constructor. That loop waits until the oldest item is
 * QueueDelaySeconds old, dequeues it, updates the lock tracker and then asks the icon enforcer to
 * refresh the lock icon. Dispose unsubscribes and sets a flag that the loop checks only when it
 * returns to the top of its outer loop.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Comparison;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Tasks;
using Nito.AsyncEx;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Core
{
    /// <summary>
    /// This class is responsible for listening for file system activity that indicates that a file within a workspace is being locked.
    /// When this happens, implicitly invokes the <see cref="ILockTracker" /> to update its records of implicitly locked
    /// items within the same workspace.
    /// </summary>
    internal sealed class WorkspaceActivityImplicitLocking : IDisposable
    {
        private readonly IWorkspaceActivityHintDispatcher _hintDispatcher;
        private readonly ILockTracker _lockTracker;
        private readonly IWorkspaceActivityImplicitLockingIconEnforcer _iconEnforcer;
        private readonly IWorkplaceActivityImplicitLockingSettings _settings;
        /// <summary>
        /// FIFO order means the head is always the oldest item, so the delay is computed only from
        /// it.
        /// </summary>
        private readonly ConcurrentQueue<HintWithAddTime> _hintsToProcess = new ConcurrentQueue<HintWithAddTime>();
        /// <summary>
        /// An auto-reset signal given while the loop is busy stays set, so the next WaitAsync
        /// returns at once and no enqueued hint is left waiting.
        /// </summary>
        private readonly AsyncAutoResetEvent _resetEvent = new AsyncAutoResetEvent();
        /// <summary>
        /// Makes the duplicate check and the enqueue one atomic step between concurrent handlers;
        /// dequeuing does not take this lock.
        /// </summary>
        private readonly object _tryAddItemLock = new object();
        private bool _disposed;

        public WorkspaceActivityImplicitLocking(IWorkspaceActivityHintDispatcher hintDispatcher,
                                                ILockTracker lockTracker,
                                                IWorkplaceActivityImplicitLockingSettings settings,
                                                IWorkspaceActivityImplicitLockingIconEnforcer iconEnforcer,
                                                ITaskFactory taskFactory)
        {
            Check.IsNotNull(hintDispatcher, nameof(hintDispatcher));
            Check.IsNotNull(lockTracker, nameof(lockTracker));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(iconEnforcer, nameof(iconEnforcer));
            Check.IsNotNull(taskFactory, nameof(taskFactory));
            _hintDispatcher = hintDispatcher;
            _lockTracker = lockTracker;
            _iconEnforcer = iconEnforcer;
            _settings = settings;
            _hintDispatcher.WorkspaceActivity += HintDispatcher_WorkspaceActivity;
            taskFactory.Run(ProcessQueueAsync); // Scheduling background process to clear queue.
        }

        public void Dispose()
        {
            _disposed = true;
            _hintDispatcher.WorkspaceActivity -= HintDispatcher_WorkspaceActivity;
        }

        private void HintDispatcher_WorkspaceActivity(object sender, WorkspaceActivityEventArgs e)
        {
            // Hints for paths outside the root directory are ignored and never reach the lock
            // tracker.
            if (!Directory.IsDescendentOf((string)e.Hint.Path, (string)_settings.RootDirectory))
            {
                return;
            }

            // UtcNow keeps the delay arithmetic unaffected by local time changes such as daylight
            // saving.
            var itemToEnqueue = new HintWithAddTime(e.Hint, DateTime.UtcNow);
            var queueAdded = false;

            lock (_tryAddItemLock)
            {
                // Equality compares only path and event type, so a repeated hint is dropped while
                // an identical one still waits; once that one is dequeued, the same hint can be
                // queued again.
                var alreadyExistsInQueue = _hintsToProcess.Any(queuedItem => queuedItem.Equals(itemToEnqueue));

                if (!alreadyExistsInQueue)
                {
                    _hintsToProcess.Enqueue(itemToEnqueue);
                    queueAdded = true;
                }
            }

            if (queueAdded)
            {
                _resetEvent.Set();
            }
        }

        private async Task ProcessQueueAsync()
        {
            while (!_disposed)
            {
                // If the queue is empty, we should wait for the event to be signalled.
                while (_hintsToProcess.Count > 0)
                {
                    // A failed peek means the queue was emptied after the count check, so the loop
                    // falls through to waiting.
                    if (!_hintsToProcess.TryPeek(out var peekedItem))
                    {
                        break;
                    }

                    // Don't dequeue yet, because we want to avoid race condition where
                    // new events are enqueued (and signal the await to end). Dequeuing shortly before
                    // processing.

                    var messageProcessingDelay = TimeSpan.FromSeconds(_settings.QueueDelaySeconds)
                                                 - (DateTime.UtcNow - peekedItem.AddTime);
                    // With QueueDelaySeconds of 5, an item added 2 s ago waits 3 s more; one added
                    // 7 s ago gives −2 s and is processed at once.
                    if (messageProcessingDelay > TimeSpan.Zero)
                    {
                        await Task.Delay(messageProcessingDelay);
                    }

                    // Only this loop dequeues, so the item taken here is the one that was peeked.
                    if (_hintsToProcess.TryDequeue(out var hint))
                    {
                        try
                        {
                            // The lock tracker is updated before the icon, so the enforcer runs
                            // after the tracker has been told about the path.
                            _lockTracker.UpdateLocks(hint.Hint.Path, false);
                            await _iconEnforcer.EnforceLockIconIfNeededAsync(hint.Hint);
                        }
                        catch (Exception)
                        {
                            // A failed update for one hint does not stop processing of later hints.
                        }
                    }
                }

                await _resetEvent.WaitAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Pairs a hint with its enqueue time; the time drives the delay but plays no part in
        /// equality.
        /// </summary>
        private sealed class HintWithAddTime
        {
            private readonly IWorkspaceActivityHint _hint;
            private readonly DateTime _addTime;

            public HintWithAddTime(IWorkspaceActivityHint hint, DateTime addTime)
            {
                _hint = hint;
                _addTime = addTime;
            }

            public IWorkspaceActivityHint Hint => _hint;
            public DateTime AddTime => _addTime;

            public override bool Equals(object obj)
            {
                if (!(obj is HintWithAddTime msg))
                {
                    return false;
                }

                if (!Hint.Path.Equals(msg.Hint.Path))
                {
                    return false;
                }

                if (Hint.EventType != msg.Hint.EventType)
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // Uses the same two fields as Equals, so equal items share a hash.
                return HashCodeHelper.GetHashCode(Hint.Path, Hint.EventType);
            }
        }
    }
}
