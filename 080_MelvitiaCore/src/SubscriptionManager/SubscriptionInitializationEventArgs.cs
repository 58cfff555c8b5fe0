/*
 * Reports to event handlers the outcome of subscription initialization: the full current set, plus
 * the subscriptions added and those removed.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;

    public sealed class SubscriptionInitializationEventArgs : EventArgs
    {
        public SubscriptionInitializationEventArgs(
            IReadOnlyCollection<ISubscription> allSubscriptions,
            IEnumerable<ISubscription> subscriptionsAdded,
            IEnumerable<ISubscription> subscriptionsRemoved)
        {
            // All three collections are required, and a null one throws ArgumentNullException
            // naming that parameter. Empty collections are accepted.
            AllSubscriptions = allSubscriptions ?? throw new ArgumentNullException(nameof(allSubscriptions));
            SubscriptionsAdded = subscriptionsAdded ?? throw new ArgumentNullException(nameof(subscriptionsAdded));
            SubscriptionsRemoved = subscriptionsRemoved ?? throw new ArgumentNullException(nameof(subscriptionsRemoved));
        }

        public IReadOnlyCollection<ISubscription> AllSubscriptions { get; }
        public IEnumerable<ISubscription> SubscriptionsAdded { get; }
        public IEnumerable<ISubscription> SubscriptionsRemoved { get; }
    }
}
