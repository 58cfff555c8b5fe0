/*
 * Reports whether a subscription has completed a sync during the current session.
 */
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core
{
    public interface ISubscriptionSyncTracker
    {
        bool HasSyncCompletedThisSession(ISubscription subscription);
    }
}
