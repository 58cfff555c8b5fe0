/*
 * Chooses a subscription sync reason. Resubscribe wins even when a token exists. Otherwise a null
 * or empty token means InitialSync, and any other token means IncrementalUpdate, so ("t1", false)
 * gives IncrementalUpdate.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public static class SubscriptionSyncReasonHelper
    {
        public static SubscriptionSyncReason From(
            string syncToken,
            bool isResubscribe
        ) => isResubscribe
                 ? SubscriptionSyncReason.Resubscribe
                 : string.IsNullOrEmpty(syncToken)
                     ? SubscriptionSyncReason.InitialSync
                     : SubscriptionSyncReason.IncrementalUpdate;
    }
}
