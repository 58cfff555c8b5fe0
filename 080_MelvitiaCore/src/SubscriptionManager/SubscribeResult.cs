namespace Melvitia.Core.SubscriptionManager;

/// <summary>How a request to subscribe to a project ended.</summary>
public enum SubscribeResult
{
    Success,
    ProjectDoesNotExistOrArchived,
    UnknownError
}
