using System;
using System.Collections.Concurrent;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace SyncEngine
{
    /// <summary>
    /// Holds the cache of various store state variables.
    /// </summary>
    public sealed class SyncStoreStateCache : ISyncStoreStateCache
    {
        private readonly ConcurrentDictionary<string, DateTime> _lastPrunedTimes;

        private readonly TimeSpan _pruneInterval;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncEngine.SyncStoreStateCache"/> class.
        /// </summary>
        /// <param name="syncStoreSettings">The source sync store settings.</param>
        public SyncStoreStateCache(ISyncStoreSettings syncStoreSettings)
        {
            Check.IsNotNull(syncStoreSettings, nameof(syncStoreSettings));

            // Keys are compared ordinally, so keys differing only in case or Unicode normalization
            // are tracked separately.
            _lastPrunedTimes = new ConcurrentDictionary<string, DateTime>(StringComparer.Ordinal);
            _pruneInterval = syncStoreSettings.GetSyncSubscriptionCompactionInterval();
        }

        /// <inheritdoc/>
        public void SetLastPrunedTime(string key)
        {
            // Overwrites any earlier time for the key; the interval is measured from the most
            // recent call.
            _lastPrunedTimes[key] = DateTime.UtcNow;
        }

        /// <inheritdoc/>
        public bool NeedsPrune(string key)
        {
            // A key never pruned, or removed with RemoveKey, always needs a prune. Otherwise the
            // elapsed time must strictly exceed the interval; with a 10 minute interval, a prune
            // at 12:00 is due only after 12:10.
            return !_lastPrunedTimes.TryGetValue(key, out var lastPrunedTime)
                || DateTime.UtcNow - lastPrunedTime > _pruneInterval;
        }

        /// <inheritdoc/>
        public void RemoveKey(string key)
        {
            // Removing a key that is absent does nothing.
            _lastPrunedTimes.TryRemove(key, out _);
        }
    }
}
