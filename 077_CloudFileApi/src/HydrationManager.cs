/*
 * Queues file paths for hydration checks and runs them on a worker count taken from settings. Each
 * worker locks its path, opens the placeholder, awaits CheckAndHydrateAsync, and releases the lock
 * even when that throws. The queue is paused while sync is disabled and resumed when it is
 * enabled: this is applied once in the constructor and again on every SyncEnabledChanged event. A
 * path that finishes while sync is off is queued again unless the manager has been disposed.
 * Dispose unsubscribes from sync changes and disposes the queue.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Tasks;

namespace CloudFileApi
{
    internal sealed class HydrationManager : IHydrationManager, IDisposable
    {
        private readonly IDistinctConcurrentTaskQueue<string> _concurrentTaskQueue;
        private readonly IAsyncDuplicateLock<string> _filePathLock;
        private readonly IPlaceholderFactory _placeholderFactory;
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly object _gateLock = new object();
        private bool _disposed;

        public HydrationManager(IDistinctConcurrentTaskQueueFactory concurrentTaskQueueFactory, IAsyncDuplicateLockFactory asyncDuplicateLockFactory, IPlaceholderFactory placeholderFactory,
            IHydrationManagerSettings hydrationManagerSettings,
            ISyncStatusEnabled syncStatusEnabled)
        {
            // ProcessHydrationAsync is the worker callback the queue invokes for each dequeued
            // path.
            _concurrentTaskQueue = concurrentTaskQueueFactory.CreateConcurrentTaskQueue<string>(ProcessHydrationAsync, hydrationManagerSettings.GetHydrationManagerWorkerCount());
            _filePathLock = asyncDuplicateLockFactory.CreateAsyncDuplicateLock<string>();
            _placeholderFactory = placeholderFactory;
            _syncStatusEnabled = syncStatusEnabled;

            _syncStatusEnabled.SyncEnabledChanged += OnSyncEnabledChanged;
            ApplySyncState();
        }

        public async Task ShutDownAsync()
        {
            await _concurrentTaskQueue.AsyncShutdown(true).ConfigureAwait(false);
        }

        public void EnqueueFileForHydrationCheck(IFilePath filePath)
        {
            _concurrentTaskQueue.Enqueue(filePath.Value);
        }

        private async Task ProcessHydrationAsync(string filePath)
        {
            //To avoid a lot of possible situations of syncing while adding/deleting a file from this folder, we lock also the file path.
            await _filePathLock.LockAsync(filePath).ConfigureAwait(false);
            try
            {
                // The placeholder reference is disposed before the path lock is released in the
                // finally block.
                using (var placeholderRef = _placeholderFactory.OpenPlaceholder(filePath))
                {
                    await _placeholderFactory.CheckAndHydrateAsync(placeholderRef).ConfigureAwait(false);
                }
            }
            finally
            {
                _filePathLock.Release(filePath);
            }

            // If we just finished and sync is off, requeue so the item is not lost.
            if (!_disposed && !_syncStatusEnabled.IsSyncEnabled())
            {
                _concurrentTaskQueue.Enqueue(filePath);
            }
        }

        private void OnSyncEnabledChanged(object sender, EventArgs e)
        {
            ApplySyncState();
        }

        private void ApplySyncState()
        {
            // Serializes the constructor call and event-driven calls so that a Pause and a Resume
            // cannot interleave.
            lock (_gateLock)
            {
                if (_syncStatusEnabled.IsSyncEnabled())
                {
                    _concurrentTaskQueue.Resume();
                }
                else
                {
                    _concurrentTaskQueue.Pause();
                }
            }
        }

        public void Dispose()
        {
            // Repeated calls return here, so the handler is removed and the queue is disposed only
            // once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _syncStatusEnabled.SyncEnabledChanged -= OnSyncEnabledChanged;
            _concurrentTaskQueue?.Dispose();
        }
    }
}
