using System.Collections.Generic;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>
    /// Helper class to provide groups of subscription states that match similar subscription states.
    /// </summary>
    internal static class SubscriptionStates
    {
        /// <summary>
        /// The <see cref="Subscription"/> states where the folder has subscribed successfully
        /// </summary>
        internal static IEnumerable<SubscriptionState> SubscribedStates { get; } =
        [
            SubscriptionState.Subscribed,
            SubscriptionState.UpdateInProgress,
            SubscriptionState.UpdateFailed
        ];

        /// <summary>
        /// The <see cref="Subscription"/> states of subscribing
        /// </summary>
        internal static IEnumerable<SubscriptionState> SubscribingStates { get; } =
        [
            SubscriptionState.SubscribePending,
            SubscriptionState.SubscribeInProgress
        ];

        /// <summary>
        /// The <see cref="Subscription"/> states of unsubscribing
        /// </summary>
        internal static IEnumerable<SubscriptionState> UnsubscribingStates { get; } =
        [
            SubscriptionState.UnsubscribePending,
            SubscriptionState.UnsubscribeInProgress
        ];

        /// <summary>
        /// The <see cref="Subscription"/> states where the folder has failed to subscribe successfully
        /// </summary>
        internal static IEnumerable<SubscriptionState> FailedStates { get; } =
        [
            SubscriptionState.SubscribeFailed,
            SubscriptionState.UnsubscribeFailed,
            SubscriptionState.UpdateFailed,
            SubscriptionState.ResubscribeFailed
        ];

        /// <summary>
        /// The <see cref="Subscription"/> states where the folder has either subscribed or attempted subscribe successfully
        /// </summary>
        internal static IEnumerable<SubscriptionState> SubscribedOrAttemptedSubscribeStates { get; } =
        [
            SubscriptionState.Subscribed,
            SubscriptionState.UpdateInProgress,
            SubscriptionState.UpdateFailed,
            SubscriptionState.SubscribeInProgress,
            SubscriptionState.SubscribePending,
            SubscriptionState.SubscribeFailed
        ];
    }
}
