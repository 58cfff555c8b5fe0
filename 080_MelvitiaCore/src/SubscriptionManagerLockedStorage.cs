using Melvitia.Common.Utilities.Synchronization;
using Melvitia.Core.SubscriptionManager;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    /// <summary>
    /// The locked storage of the subscription manager that allows for both readonly and write access to its members.
    /// </summary>
    /// <seealso cref="ISubscriptionManagerLockedStorage" />
    internal sealed class SubscriptionManagerLockedStorage : ISubscriptionManagerLockedStorage, IResourceLocker<ISubscriptionManagerStorage>
    {
        /// <summary>
        /// The resource locker.
        /// </summary>
        private readonly IResourceLocker<ISubscriptionManagerStorage> _locker;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionManagerLockedStorage" /> class.
        /// </summary>
        /// <param name="storage">The underlying subscription manager storage.</param>
        /// <param name="synchronizationFactory">The synchronization factory.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if any parameter is null.
        /// </exception>
        public SubscriptionManagerLockedStorage(ISubscriptionManagerStorage storage, ISynchronizationFactory synchronizationFactory)
        {
            // The storage is passed unchecked here, so a null storage reaches the locker and this
            // class without an exception.
            _locker = synchronizationFactory?.CreateResourceLocker(() => storage, nameof(SubscriptionManagerLockedStorage)) ?? throw new ArgumentNullException(nameof(synchronizationFactory));
            // Exposed through the read-only interface, but it is the same object the lock guards,
            // so it can change while being read.
            UnlockedReadonlyStorage = storage;
        }

        /// <summary>
        /// Gets the readonly unlocked data structure.
        /// WARNING: This member should be used with extreme care as there is no gurantee that during the time this structure is beign access other threads has already modified its state, hence, each interaction with this member can possibly lead to incorrect application beahvior.
        /// Prefer the other locking mechanism in this class instead.
        /// </summary>
        /// <value>
        /// The unlocked storage.
        /// </value>
        public ISubscriptionManagerStorageReadOnly UnlockedReadonlyStorage { get; }

        /// <summary>
        /// Locks the resource of type <see cref="T:Melvitia.Core.SubscriptionManager.ISubscriptionManagerStorage" /> allowing for exclusive thread-safe access.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="callerMemberName">Name of the caller member.</param>
        /// <returns>
        /// A locked resource object.
        /// </returns>
        public ILockedResource<ISubscriptionManagerStorage> Lock(CancellationToken ct, [CallerMemberName]string callerMemberName = null)
        {
            // Forwards the caller name so lock diagnostics name the real caller rather than this
            // wrapper.
            return _locker.Lock(ct, callerMemberName);
        }

        /// <summary>
        /// Asynchronously locks the resource of type <see cref="T:Melvitia.Core.SubscriptionManager.ISubscriptionManagerStorage" /> allowing for exclusive thread-safe access.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="callerMemberName">Name of the caller member.</param>
        /// <returns>
        /// A task that represents the result of an asynchronous operation, providing a locked resource object upon its completion.
        /// </returns>
        public Task<ILockedResource<ISubscriptionManagerStorage>> LockAsync(CancellationToken ct, [CallerMemberName]string callerMemberName = null)
        {
            // The caller owns the returned lock and must dispose it; cancellation while waiting is
            // handled by the underlying locker.
            return _locker.LockAsync(ct, callerMemberName);
        }
    }
}
