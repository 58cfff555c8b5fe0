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
    /// <seealso cref="ISubscriptionManagerCWLockedStorage" />
    /// <seealso cref="Melvitia.Common.Utilities.Synchronization.IResourceLocker{Melvitia.Core.SubscriptionManager.ISubscriptionManagerCWStorage}" />
    internal sealed class SubscriptionManagerCWLockedStorage : ISubscriptionManagerCWLockedStorage, IResourceLocker<ISubscriptionManagerCWStorage>
    {
        /// <summary>
        /// The resource locker.
        /// </summary>
        private readonly IResourceLocker<ISubscriptionManagerCWStorage> _locker;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionManagerCWLockedStorage" /> class.
        /// </summary>
        /// <param name="storage">The underlying subscription manager storage.</param>
        /// <param name="synchronizationFactory">The synchronization factory.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if any parameter is null.
        /// </exception>
        public SubscriptionManagerCWLockedStorage(ISubscriptionManagerCWStorage storage, ISynchronizationFactory synchronizationFactory)
        {
            // The null check on the factory happens first, so a null storage with a valid factory
            // is still caught by the next line; the lambda only captures the storage for the
            // locker to hand out under lock.
            _locker = synchronizationFactory?.CreateResourceLocker(() => storage, nameof(SubscriptionManagerCWLockedStorage)) ?? throw new ArgumentNullException(nameof(synchronizationFactory));
            // This reference points at the same object the locker guards, so reads through it race
            // with writers holding the lock.
            UnlockedReadonlyStorage = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        /// <summary>
        /// Gets the readonly unlocked data structure.
        /// WARNING: This member should be used with extreme care as there is no gurantee that during the time this structure is beign access other threads has already modified its state, hence, each interaction with this member can possibly lead to incorrect application beahvior.
        /// Prefer the other locking mechanism in this class instead.
        /// </summary>
        /// <value>
        /// The unlocked storage.
        /// </value>
        public ISubscriptionManagerCWStorage UnlockedReadonlyStorage { get; }

        /// <summary>
        /// Locks the resource of type <see cref="T:Melvitia.Core.SubscriptionManager.ISubscriptionManagerCWStorage" /> allowing for exclusive thread-safe access.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="callerMemberName">Name of the caller member.</param>
        /// <returns>
        /// A locked resource object.
        /// </returns>
        public ILockedResource<ISubscriptionManagerCWStorage> Lock(CancellationToken ct, [CallerMemberName]string callerMemberName = null)
        {
            // Passing the caller name through keeps the locker's own caller attribution instead of
            // recording this wrapper method.
            return _locker.Lock(ct, callerMemberName);
        }

        /// <summary>
        /// Asynchronously locks the resource of type <see cref="T:Melvitia.Core.SubscriptionManager.ISubscriptionManagerCWStorage" /> allowing for exclusive thread-safe access.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="callerMemberName">Name of the caller member.</param>
        /// <returns>
        /// A task that represents the result of an asynchronous operation, providing a locked resource object upon its completion.
        /// </returns>
        public Task<ILockedResource<ISubscriptionManagerCWStorage>> LockAsync(CancellationToken ct, [CallerMemberName]string callerMemberName = null)
        {
            // Forwarded unchanged; the returned locked resource must be disposed by the caller to
            // release the lock.
            return _locker.LockAsync(ct, callerMemberName);
        }
    }
}
