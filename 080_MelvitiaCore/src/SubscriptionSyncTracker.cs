using Autodesk.Common;
using Autodesk.Common.Collections;
using Melvitia.Core.SubscriptionManager;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    /// <summary>
    /// Represents a subscription "SYNC" tracker.
    /// </summary>
    /// <seealso cref="ISubscriptionSyncTracker" />
    internal sealed class SubscriptionSyncTracker : ISubscriptionSyncTracker, IDisposable
    {
        /// <summary>
        /// The subscriptions which sync has completed.
        /// </summary>
        private readonly ConcurrentSet<ISubscription> _syncCompletedSubscriptions;

        /// <summary>
        /// The subscription manager.
        /// </summary>
        private readonly IReadOnlySubscriptionManager _subscriptionManager;

        /// <summary>
        /// The remote to local file system workspace changes.
        /// </summary>
        private readonly IAllRemoteToLocalWorkspaceChanges _allRemoteToLocalWorkspaceChanges;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionSyncTracker"/> class.
        /// </summary>
        /// <param name="subscriptionManager">The subscription manager.</param>
        /// <param name="allRemoteToLocalWorkspaceChanges">The remote to local file system workspace changes.</param>
        /// <param name="subscriptionComparer">The subscription comparer.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any parameter is null.</exception>
        public SubscriptionSyncTracker(IReadOnlySubscriptionManager subscriptionManager, IAllRemoteToLocalWorkspaceChanges allRemoteToLocalWorkspaceChanges, IEqualityComparer<ISubscription> subscriptionComparer)
        {
            _subscriptionManager = subscriptionManager ?? throw new ArgumentNullException(nameof(subscriptionManager));
            // Membership uses the supplied comparer, so two different subscription instances the
            // comparer treats as equal count as one.
            _syncCompletedSubscriptions = new ConcurrentSet<ISubscription>(subscriptionComparer ?? throw new ArgumentNullException(nameof(subscriptionComparer)));
            _allRemoteToLocalWorkspaceChanges = allRemoteToLocalWorkspaceChanges ?? throw new ArgumentNullException(nameof(allRemoteToLocalWorkspaceChanges));

            // Subscribing in the constructor ties this tracker's lifetime to both sources until
            // Dispose detaches the handlers.
            _subscriptionManager.SubscriptionRemoved += OnSubscriptionRemoved;
            _allRemoteToLocalWorkspaceChanges.SyncCompleted += OnSyncCompleted;
        }

        /// <summary>
        /// Determines whether synchronization has already been completed this application session.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        /// <returns>
        /// <c>true</c> if synchronization has already completed this session; <c>false</c> otherwise.
        /// </returns>
        public bool HasSyncCompletedThisSession(ISubscription subscription)
        {
            return _syncCompletedSubscriptions.Contains(subscription);
        }

        /// <summary>
        /// Called when the synchronization has completed.
        /// </summary>
        /// <param name="syncCompleted">The synchronize completed.</param>
        private void OnSyncCompleted(SyncCompleted syncCompleted)
        {
            // Adding an already present subscription leaves the set unchanged, so repeated
            // completions are harmless.
            _syncCompletedSubscriptions.Add(syncCompleted.Subscription);
        }

        /// <summary>
        /// Called when the subscription has been removed.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        private void OnSubscriptionRemoved(ISubscription subscription)
        {
            // Removal clears the flag so a subscription added again later is treated as not yet
            // synced this session.
            _syncCompletedSubscriptions.Remove(subscription);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            // Without detaching, the manager and change source would keep this tracker alive and
            // keep calling its handlers.
            _subscriptionManager.SubscriptionRemoved -= OnSubscriptionRemoved;
            _allRemoteToLocalWorkspaceChanges.SyncCompleted -= OnSyncCompleted;
        }
    }
}
