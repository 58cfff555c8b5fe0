namespace Melvitia.Core.SubscriptionManager;

/// <summary>Where a subscription stands in its life: subscribing, subscribed, updating, resubscribing or unsubscribing.</summary>
public enum SubscriptionState
{
    Unknown,
    Initial,
    SubscribePending,
    SubscribeInProgress,
    SubscribeFailed,
    Subscribed,
    UpdateInProgress,
    UpdateFailed,
    ResubscribePending,
    ResubscribeInProgress,
    ResubscribeFailed,
    UnsubscribePending,
    UnsubscribeInProgress,
    UnsubscribeFailed,

    // The states the internal API's project list maps to a project status.
    Running,
    Active,
    BackendSubscribe,
    Verifying,
    AddingSubscription,
    MetadataSubscription,
    Error,
    ErrorDeleted,
    LeaveError,
    Left,
    Leaving,
    Required
}
