/*
 * Builds a lookup from subscription unique id to subscription over everything the read-only
 * storage returns from GetAll, using CreateSubscriptionsByUniqueIdMapping.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System.Collections.Generic;

    using Melvitia.Core.ExtensionMethods;

    internal static class SubscriptionManagerStorageUtilities
    {
        public static IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> GetAllSubscriptionsByUniqueIdMapping(
            this ISubscriptionManagerStorageReadOnly storage)
        {
            return storage.GetAll().CreateSubscriptionsByUniqueIdMapping();
        }
    }
}
