/*
 * Decides which subscription state changes are written to the activity log and turns them into
 * logged data. IsLoggedState checks a state against a fixed set. CreatePayload builds a
 * SubscriptionActivityPayload from a subscription and an optional previous state. The two switch
 * methods turn states into stored strings and activity operations. ToActivityOperation accepts
 * exactly the eight states in LoggedStates and throws for the rest, so testing IsLoggedState first
 * avoids that exception.
 */
using Autodesk.Common.IO;
using Melvitia.Core.SubscriptionManager;
using System.Collections.Generic;

namespace Melvitia.Core.ActivityLogger
{
    internal static class SubscriptionActivityPersistence
    {
        /// <summary>
        /// Initial, SubscribePending, UpdateInProgress, UpdateFailed and UnsubscribePending are
        /// left out of this set. It must stay in step with the cases in ToActivityOperation, or a
        /// state that passes IsLoggedState would throw there.
        /// </summary>
        private static readonly HashSet<SubscriptionState> LoggedStates = new HashSet<SubscriptionState>
        {
            SubscriptionState.SubscribeInProgress,
            SubscriptionState.UnsubscribeInProgress,
            SubscriptionState.SubscribeFailed,
            SubscriptionState.UnsubscribeFailed,
            SubscriptionState.Subscribed,
            SubscriptionState.ResubscribeInProgress,
            SubscriptionState.ResubscribeFailed,
            SubscriptionState.ResubscribePending
        };

        internal static bool IsLoggedState(SubscriptionState state) =>
            LoggedStates.Contains(state);

        /// <summary>
        /// The subscription name and folder path are cast to RelativePath and then read through
        /// Value. A null previousState gives a null stored value through the null-conditional call.
        /// For example, SubscribeFailed gives "subscribe_failed".
        /// </summary>
        internal static SubscriptionActivityPayload CreatePayload(ISubscription subscription, SubscriptionState? previousState) =>
            new SubscriptionActivityPayload(
                subscription.UniqueId.Value,
                ((RelativePath)subscription.SubscriptionName).Value,
                subscription.DisplaySubscriptionName,
                ((RelativePath)subscription.SubscriptionFolderPath).Value,
                previousState?.ToPersistedValue());

        /// <summary>
        /// Maps each SubscriptionState member to a fixed snake_case string. A member that has no
        /// case here falls to default and throws instead of returning a value.
        /// </summary>
        internal static string ToPersistedValue(this SubscriptionState state)
        {
            switch (state)
            {
                case SubscriptionState.Initial:
                    return "initial";
                case SubscriptionState.SubscribePending:
                    return "subscribe_pending";
                case SubscriptionState.SubscribeInProgress:
                    return "subscribe_in_progress";
                case SubscriptionState.Subscribed:
                    return "subscribed";
                case SubscriptionState.SubscribeFailed:
                    return "subscribe_failed";
                case SubscriptionState.UpdateInProgress:
                    return "update_in_progress";
                case SubscriptionState.UpdateFailed:
                    return "update_failed";
                case SubscriptionState.UnsubscribePending:
                    return "unsubscribe_pending";
                case SubscriptionState.UnsubscribeInProgress:
                    return "unsubscribe_in_progress";
                case SubscriptionState.UnsubscribeFailed:
                    return "unsubscribe_failed";
                case SubscriptionState.ResubscribePending:
                    return "resubscribe_pending";
                case SubscriptionState.ResubscribeInProgress:
                    return "resubscribe_in_progress";
                case SubscriptionState.ResubscribeFailed:
                    return "resubscribe_failed";
                default:
                    // This also catches integers cast to SubscriptionState that match no named
                    // member.
                    throw new System.ArgumentOutOfRangeException(nameof(state), state, "Unknown subscription state.");
            }
        }

        /// <summary>
        /// Maps each logged state to the ActivityOperation of the same name.
        /// </summary>
        internal static ActivityOperation ToActivityOperation(SubscriptionState state)
        {
            switch (state)
            {
                case SubscriptionState.SubscribeInProgress:
                    return ActivityOperation.SubscribeInProgress;
                case SubscriptionState.UnsubscribeInProgress:
                    return ActivityOperation.UnsubscribeInProgress;
                case SubscriptionState.Subscribed:
                    return ActivityOperation.Subscribed;
                case SubscriptionState.SubscribeFailed:
                    return ActivityOperation.SubscribeFailed;
                case SubscriptionState.UnsubscribeFailed:
                    return ActivityOperation.UnsubscribeFailed;
                case SubscriptionState.ResubscribeInProgress:
                    return ActivityOperation.ResubscribeInProgress;
                case SubscriptionState.ResubscribeFailed:
                    return ActivityOperation.ResubscribeFailed;
                case SubscriptionState.ResubscribePending:
                    return ActivityOperation.ResubscribePending;
                default:
                    // Reached for the five states that are not in LoggedStates.
                    throw new System.ArgumentOutOfRangeException(nameof(state), state, "State is not a logged subscription state.");
            }
        }
    }
}
