namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum SubscriptionState
    {
        NotSubscribed,
        QueuedSubscription,
        InProgress,
        Subscribed
    }
}
