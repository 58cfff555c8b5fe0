namespace Melvitia.Core.SubscriptionManager;

/// <summary>Why a subscription was marked to be removed.</summary>
public enum SubscriptionMarkForRemovalReason
{
    SubscriptionsSetByUser,
    EmptySubscriptionAutoRemove
}
