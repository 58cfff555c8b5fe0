/*
 * Event data raised when a subscription is marked for removal. It carries the subscription, which
 * is checked for null, and the reason it was marked.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;

    using Autodesk.Extensions;

    public sealed class SubscriptionMarkedForRemovalEventArgs : EventArgs
    {
        public SubscriptionMarkedForRemovalEventArgs(
            ISubscription subscription,
            SubscriptionMarkForRemovalReason reason)
        {
            Check.IsNotNull(subscription, nameof(subscription));
            Subscription = subscription;
            Reason = reason;
        }

        public ISubscription Subscription { get; }

        public SubscriptionMarkForRemovalReason Reason { get; }
    }
}
