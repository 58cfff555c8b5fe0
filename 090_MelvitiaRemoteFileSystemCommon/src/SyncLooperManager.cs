/*
 * Keeps at most one sync looper per sync folder, keyed by the folder's unique id string compared
 * ordinally. StartSyncLooperAsync registers and starts a looper, then returns once its SyncEvent
 * is set; a looper whose key is already registered is disposed and never started.
 * StopSyncLooperAsync lets concurrent callers share one stop: the first caller to swap in a slot
 * that carries a stop task stops, disposes and removes the looper, and later callers await that
 * task.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    internal sealed class SyncLooperManager : ISyncLooperManager
    {
        private readonly ConcurrentDictionary<string, SyncLooperSlot> _currentSyncLoopers = new(StringComparer.Ordinal);

        public async Task StartSyncLooperAsync(ISyncLooper syncLooper, IFileSystemId syncFolderId)
        {
            // TryAdd fails when this folder already has a looper, including one that is being
            // stopped.
            if (!_currentSyncLoopers.TryAdd(syncFolderId.UniqueId.Value, new SyncLooperSlot(syncLooper)))
            {
                syncLooper.Dispose();
                return;
            }

            StartSyncLooper(syncLooper, syncFolderId).AwaitTaskToPropagateExceptions();
            // Returns once the looper has finished a sync or been cancelled. While sync is
            // disabled and nothing cancels the looper, this keeps waiting.
            await syncLooper.SyncEvent.WaitAsync().ConfigureAwait(false);
        }

        private async Task StartSyncLooper(ISyncLooper syncLooper, IFileSystemId syncFolderId)
        {
            // A false result (normal end, or project unavailable) removes the looper here. A true
            // result leaves removal to whoever cancelled it.
            if (!await syncLooper.StartAsync().ConfigureAwait(false))
            {
                await StopSyncLooperAsync(syncFolderId).ConfigureAwait(false);
            }
        }

        public async Task StopSyncLooperAsync(IFileSystemId syncFolderId)
        {
            var key = syncFolderId.UniqueId.Value;
            do
            {
                if (!_currentSyncLoopers.TryGetValue(key, out var slot))
                {
                    return;
                }

                // A non-null StopTask means another caller is already stopping this looper, so
                // this call just waits for that stop to finish.
                var task = slot.StopTask;
                if (task is not null)
                {
                    await task.ConfigureAwait(false);
                    return;
                }

                var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                var updatedSlot = new SyncLooperSlot(slot.Looper, tcs.Task);
                // The update succeeds only if the stored slot is still the one read above;
                // otherwise the loop rereads and retries.
                if (_currentSyncLoopers.TryUpdate(key, updatedSlot, slot))
                {
                    try
                    {
                        await slot.Looper.StopAsync().ConfigureAwait(false);
                        slot.Looper.Dispose();
                    }
                    finally
                    {
                        // Removing the slot and completing the task in finally releases waiting
                        // callers even when StopAsync throws.
                        _currentSyncLoopers.TryRemove(key, out _);
                        tcs.TrySetResult(true);
                    }

                    return;
                }
            } while (true);
        }

        /// <summary>
        /// SyncLooperSlot is an immutable class without its own equality, so TryUpdate compares by
        /// reference and detects a slot replaced by another caller.
        /// </summary>
        private sealed class SyncLooperSlot
        {
            public SyncLooperSlot(ISyncLooper looper, Task stopTask = null)
            {
                Looper = looper;
                StopTask = stopTask;
            }

            public ISyncLooper Looper { get; }

            public Task StopTask { get; }
        }
    }
}
