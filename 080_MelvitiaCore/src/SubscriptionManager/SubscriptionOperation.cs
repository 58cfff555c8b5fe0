namespace Melvitia.Core.SubscriptionManager;

/// <summary>What is being done to a subscription.</summary>
public enum SubscriptionOperation
{
    Subscribe,
    Unsubscribe,
    Resubscribe,
    Update
}
