namespace Melvitia.Core.SubscriptionManager;

/// <summary>How a request to unsubscribe from a project ended.</summary>
public enum UnsubscribeResult
{
    Success,
    UnknownError
}
