/*
 * Records subscription state transitions, where the prior state is optional and null by default,
 * plus a separate unsubscribe event.
 */
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.ActivityLogger
{
    internal interface ISubscriptionActivityLogger
    {
        void LogStateChange(ISubscription subscription, SubscriptionState newState, SubscriptionState? previousState = null);
        void LogUnsubscribed(ISubscription subscription);
    }
}
