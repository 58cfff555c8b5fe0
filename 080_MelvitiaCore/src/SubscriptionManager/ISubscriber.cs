using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>Subscribes the user to projects and unsubscribes subscriptions, in one change.</summary>
public interface ISubscriber
{
    Task<IModifySubscriptionsResult> ModifySubscriptionsAsync(IEnumerable<ProjectId> projectIdsToSubscribe, IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToUnsubscribe, CancellationToken ct);
}
