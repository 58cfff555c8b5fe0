/*
 * Lock-guarded access to ISubscriptionManagerCWStorage, plus a property that returns that storage
 * type without taking the lock.
 */
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core
{
    internal interface ISubscriptionManagerCWLockedStorage : IResourceLocker<ISubscriptionManagerCWStorage>
    {
        ISubscriptionManagerCWStorage UnlockedReadonlyStorage { get; }
    }
}
