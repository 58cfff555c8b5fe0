/*
 * Per-subscription store of remaining remote-to-local changes. Callers can set, read back or clear
 * them, and the CachedValueChanged event signals changes to the cache.
 */
using Melvitia.Core.SubscriptionManager;
using System.Collections.Generic;

namespace Melvitia.Core
{
    public interface IRemoteToLocalCache
    {
        IEnumerable<RemoteToLocalChange> TryGetRemainingChanges(ISubscription subscription);
        void SetRemainingChanges(ISubscription subscription, IEnumerable<RemoteToLocalChange> remainingChanges);
        event System.EventHandler<CachedValueChangedEventArgs> CachedValueChanged;
        void Clear(ISubscription subscription);
    }
}
