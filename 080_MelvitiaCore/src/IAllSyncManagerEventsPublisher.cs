/*
 * Raising counterpart of IAllSyncManagerEvents. It has one Fire method for each of the four
 * events, taking that event's argument type, so other components can trigger them.
 */
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.ActivityLogger;

namespace Melvitia.Core
{
    internal interface IAllSyncManagerEventsPublisher
    {
        void FireStorageFailureOccurred(StorageExceptionEventArgs args);
        void FireInitialSubscriptionSyncStarted(InitialSubscriptionSyncStartedEventArgs args);
        void FireInitialSubscriptionSyncCompleted(InitialSubscriptionSyncCompletedEventArgs args);
        void FireSubscriptionSyncApplyFailed(SubscriptionSyncApplyFailedEventArgs args);
    }
}
