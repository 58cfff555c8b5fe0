/*
 * Lock-guarded access to subscription manager storage, plus a read-only storage view that can be
 * reached without taking the lock.
 */
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core
{
    internal interface ISubscriptionManagerLockedStorage : IResourceLocker<ISubscriptionManagerStorage>
    {
        ISubscriptionManagerStorageReadOnly UnlockedReadonlyStorage { get; }
    }
}
