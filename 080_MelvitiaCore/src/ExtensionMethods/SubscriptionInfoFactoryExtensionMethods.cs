/*
 * Deletes a subscription through the factory. It first captures the drive type, folder id, store
 * key and sync store, then disposes the property and backreference caches. Finally it returns the
 * factory's result.
 */
namespace Melvitia.Core.ExtensionMethods;

internal static class SubscriptionInfoFactoryExtensionMethods
{
    public static bool DeleteSubscription(this ISubscriptionInfoFactory subscriptionInfoFactory, ISubscriptionInfo subscriptionInfo)
    {
        var driveType = subscriptionInfo.Subscription.DriveType;
        var folderId = subscriptionInfo.Subscription.FolderId;
        var storeKey = subscriptionInfo.Subscription.StoreKey;
        var syncStore = subscriptionInfo.SyncStoreAccess.Store;

        subscriptionInfo.PropertyCache.Dispose();
        subscriptionInfo.BackreferenceCache.Dispose();

        return subscriptionInfoFactory.DeleteSubscription(driveType, folderId, storeKey, syncStore);
    }
}
