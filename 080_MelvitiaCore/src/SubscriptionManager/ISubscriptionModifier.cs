using System;
using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>Applies changes to the set of subscriptions in storage.</summary>
public interface ISubscriptionModifier
{
    event EventHandler<SubscriptionMarkedForRemovalEventArgs> SubscriptionMarkedForRemoval;

    void MarkForUnsubscribe(ISubscription subscription, SubscriptionMarkForRemovalReason reason, CancellationToken ct);

    IReadOnlyCollection<ISubscription> ModifySubscriptions(
        ISubscriptionManagerStorage storage,
        IEnumerable<ISubscription> toAdd,
        IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToRemove);

    IReadOnlyCollection<ISubscription> SetSubscriptions(
        ISubscriptionManagerStorage storage,
        IEnumerable<ISubscription> candidates,
        IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsById);
}
