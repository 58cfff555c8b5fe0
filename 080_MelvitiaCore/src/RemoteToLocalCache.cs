/*
 * Keeps, for each subscription, the remote-to-local changes still left to apply, and raises
 * CachedValueChanged when an entry is stored or removed. Entries are keyed by the subscription's
 * UniqueId rather than by the subscription object itself.
 */
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    public class CachedValueChangedEventArgs : EventArgs
    {
        public ISubscription Subscription { get; }
        public CachedValueChangedEventArgs(ISubscription subscription)
        {
            Check.IsNotNull(subscription, nameof(subscription));
            this.Subscription = subscription;
        }
    }


    class RemoteToLocalCache : IRemoteToLocalCache
    {
        public event EventHandler<CachedValueChangedEventArgs> CachedValueChanged;

        private readonly Dictionary<SubscriptionUniqueId, IEnumerable<RemoteToLocalChange>> _cache
            = new Dictionary<SubscriptionUniqueId, IEnumerable<RemoteToLocalChange>>();
        public IEnumerable<RemoteToLocalChange> TryGetRemainingChanges(ISubscription subscription)
        {
            // A subscription with no entry yields an empty array instead of null.
            if (_cache.TryGetValue(subscription.UniqueId, out var remainingChanges))
            {
                return remainingChanges;
            }
            return Array.Empty<RemoteToLocalChange>();
        }

        public void SetRemainingChanges(ISubscription subscription, IEnumerable<RemoteToLocalChange> remainingChanges)
        {
            // Overwrites any earlier entry, and the event is raised on every call, even if the
            // same sequence is stored again.
            _cache[subscription.UniqueId] = remainingChanges;
            CachedValueChanged?.Invoke(this, new CachedValueChangedEventArgs(subscription));
        }

        public void Clear(ISubscription subscription)
        {
            // The event fires only when an entry was actually removed, so clearing an uncached
            // subscription stays silent.
            if (_cache.Remove(subscription.UniqueId))
            {
                CachedValueChanged?.Invoke(this, new CachedValueChangedEventArgs(subscription));
            }
        }
    }

}
