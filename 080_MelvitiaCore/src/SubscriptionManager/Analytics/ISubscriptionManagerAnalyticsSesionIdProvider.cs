namespace Melvitia.Core.SubscriptionManager.Analytics;

/// <summary>The id of the analytics session of the subscription manager.</summary>
public interface ISubscriptionManagerAnalyticsSesionIdProvider
{
    string SessionId { get; }
}
