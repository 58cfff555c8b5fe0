using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The subscriptions after a change, and how each subscribe and unsubscribe went.</summary>
public interface IModifySubscriptionsResult
{
    IReadOnlyCollection<ISubscription> Subscriptions { get; }

    IReadOnlyDictionary<ProjectId, SubscribeResult> SubscribeResultsByProjectId { get; }

    IReadOnlyDictionary<SubscriptionUniqueId, UnsubscribeResult> UnsubscribeResultsBySubscriptionId { get; }
}
