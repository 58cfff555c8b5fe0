/*
 * Filters subscriptions by their State. Each named filter passes a fixed state set, or a single
 * state, to GetByState. GetByState returns a new list of the matching subscriptions. A mapping
 * helper indexes subscriptions by UniqueId, and IsInUnsubscribeState checks for the two
 * in-progress unsubscribe states.
 */
using System.Collections.Generic;
using System.Linq;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.ExtensionMethods;

public static class SubscriptionExtensions
{
    public static IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> CreateSubscriptionsByUniqueIdMapping(
        this IEnumerable<ISubscription> subscriptions)
    {
        // ToDictionary throws ArgumentException if two subscriptions share a UniqueId, so the
        // input must have unique ids.
        return subscriptions.ToDictionary(s => s.UniqueId, s => s);
    }


    internal static bool IsInUnsubscribeState(this ISubscription subscription)
    {
        // Only these two states count. UnsubscribeFailed, for instance, returns false here.
        return subscription.State == SubscriptionState.UnsubscribeInProgress || subscription.State == SubscriptionState.UnsubscribePending;
    }

    public static IReadOnlyCollection<ISubscription> GetByState(this IEnumerable<ISubscription> subscriptions,
        params SubscriptionState[] states)
    {
        // The result is materialized, so it reflects each State at call time, not when it is later
        // read. An empty states array always yields an empty list.
        return subscriptions.Where(subscription => states.Contains(subscription.State)).ToList();
    }

    public static IReadOnlyCollection<ISubscription> GetByState(this IEnumerable<ISubscription> subscriptions,
        IEnumerable<SubscriptionState> states)
    {
        // Converts to an array so that both overloads share one filter.
        return GetByState(subscriptions, states.ToArray());
    }

    /// <summary>
    /// Returns the subscriptions that are in the middle of an attempt to subscribe
    /// </summary>
    public static IReadOnlyCollection<ISubscription> Subscribing(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionStates.SubscribingStates);
    }

    /// <summary>
    /// Returns the subscriptions that are in the middle of an attempt to unsubscribe
    /// </summary>
    public static IReadOnlyCollection<ISubscription> Unsubscribing(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionStates.UnsubscribingStates);
    }

    /// <summary>
    /// Returns the subscriptions that are subscribed
    /// </summary>
    public static IReadOnlyCollection<ISubscription> Subscribed(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionStates.SubscribedStates);
    }

    /// <summary>
    /// Returns the subscriptions that are subscribed or in the middle of an attempt to subscribe
    /// </summary>
    public static IReadOnlyCollection<ISubscription> SubscribedOrAttemptedSubscribe(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionStates.SubscribedOrAttemptedSubscribeStates);
    }

    public static IReadOnlyCollection<ISubscription> Failed(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionStates.FailedStates);
    }

    public static IReadOnlyCollection<ISubscription> FailedToSubscribe(this IEnumerable<ISubscription> subscriptions)
    {
        // A single state goes through the params overload as a one-element array.
        return subscriptions.GetByState(SubscriptionState.SubscribeFailed);
    }

    public static IReadOnlyCollection<ISubscription> FailedToUnsubscribe(this IEnumerable<ISubscription> subscriptions)
    {
        return subscriptions.GetByState(SubscriptionState.UnsubscribeFailed);
    }
}
