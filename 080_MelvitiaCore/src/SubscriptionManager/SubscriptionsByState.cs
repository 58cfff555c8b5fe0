using System.Collections.Generic;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Subscriptions grouped by the action they require.
    /// </summary>
    internal record SubscriptionsByState(
        IReadOnlyCollection<ISubscription> ToSubscribe,
        IReadOnlyCollection<ISubscription> ToUnsubscribe,
        IReadOnlyCollection<ISubscription> ToResubscribe);
}
