/*
 * Immutable result of a subscription change, holding the resulting subscriptions and per-item
 * outcomes. The constructor stores the given collections as they are.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System.Collections.Generic;
    using Melvitia.RemoteFileSystem.Contracts;

    /// <summary>
    /// The result of modifying subscriptions.
    /// </summary>
    internal sealed class ModifySubscriptionsResult : IModifySubscriptionsResult
    {
        public ModifySubscriptionsResult(
            IReadOnlyCollection<ISubscription> subscriptions,
            IReadOnlyDictionary<ProjectId, SubscribeResult> subscribeResultsByProjectId,
            IReadOnlyDictionary<SubscriptionUniqueId, UnsubscribeResult> unsubscribeResultsBySubscriptionId)
        {
            this.Subscriptions = subscriptions;
            this.SubscribeResultsByProjectId = subscribeResultsByProjectId;
            this.UnsubscribeResultsBySubscriptionId = unsubscribeResultsBySubscriptionId;
        }

        public IReadOnlyCollection<ISubscription> Subscriptions { get; }

        /// <summary>
        /// Subscribe outcomes are keyed by project id because a subscription may not exist yet for
        /// a project being subscribed.
        /// </summary>
        public IReadOnlyDictionary<ProjectId, SubscribeResult> SubscribeResultsByProjectId { get; }

        /// <summary>
        /// Unsubscribe outcomes are keyed by the unique id of the existing subscription being
        /// removed.
        /// </summary>
        public IReadOnlyDictionary<SubscriptionUniqueId, UnsubscribeResult> UnsubscribeResultsBySubscriptionId { get; }
    }
}
