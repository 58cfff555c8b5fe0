/*
 * Validates and applies changes to the set of subscriptions held in subscription manager storage.
 * ModifySubscriptions checks the sync status, modal activity (only when removals are requested),
 * any in-flight subscribe or unsubscribe, and the project limit, then passes the computed target
 * set to SetSubscriptions. SetSubscriptions writes new or previously failed candidates as
 * SubscribePending, moves eligible existing subscriptions absent from the candidates to
 * UnsubscribePending, raises SubscriptionMarkedForRemoval for each, and returns the stored set.
 * MarkForUnsubscribe marks one subscription while holding the locked storage.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.Synchronization;
    using Melvitia.Core.ExtensionMethods;
    using Melvitia.Core.Utils;

    internal sealed class SubscriptionModifier : ISubscriptionModifier
    {
        private ISubscriptionManagerLockedStorage _lockedStorage;

        private ISubscriptionFactory _subscriptionFactory;

        private IEqualityComparer<ISubscription> _subscriptionsEqualityComparer;

        private IValidatedFeatureFlags _validatedFeatureFlags;

        private ISyncStatusEnabled _syncStatusEnabled;

        private IModalActivityReader _modalActivityReader;

        private ILogger _logger;

        public SubscriptionModifier(
            ISubscriptionManagerLockedStorage lockedStorage,
            ISubscriptionFactory subscriptionFactory,
            IEqualityComparer<ISubscription> subscriptionsEqualityComparer,
            IValidatedFeatureFlags validatedFeatureFlags,
            ISyncStatusEnabled syncStatusEnabled,
            IModalActivityReader modalActivityReader,
            ILogger logger)
        {
            _lockedStorage = lockedStorage;
            _subscriptionFactory = subscriptionFactory;
            _subscriptionsEqualityComparer = subscriptionsEqualityComparer;
            _validatedFeatureFlags = validatedFeatureFlags;
            _syncStatusEnabled = syncStatusEnabled;
            _modalActivityReader = modalActivityReader;
            _logger = logger;
        }

        /// <summary>
        /// Raised synchronously right after a subscription's state is written as
        /// UnsubscribePending. In MarkForUnsubscribe, handlers run while the storage lock is held.
        /// </summary>
        public event EventHandler<SubscriptionMarkedForRemovalEventArgs> SubscriptionMarkedForRemoval;

        /// <summary>
        /// Takes the storage lock, honouring ct, then sets UnsubscribePending regardless of the
        /// current state. Unlike SetSubscriptions, it does not filter by state first.
        /// </summary>
        public void MarkForUnsubscribe(
            ISubscription subscription,
            SubscriptionMarkForRemovalReason reason,
            CancellationToken ct)
        {
            using (ILockedResource<ISubscriptionManagerStorage> storage =
                _lockedStorage.Lock(ct, "MarkForUnsubscribe"))
            {
                storage.Resource.UpdateState(subscription.DriveType, subscription.FolderId, 
                    SubscriptionState.UnsubscribePending);

                var eventArgs = new SubscriptionMarkedForRemovalEventArgs(subscription, reason);
                SubscriptionMarkedForRemoval?.Invoke(this, eventArgs);
            }
        }

        public IReadOnlyCollection<ISubscription> ModifySubscriptions(
            ISubscriptionManagerStorage storage,
            IEnumerable<ISubscription> toAdd,
            IEnumerable<SubscriptionUniqueId> subscriptionUniqueIdsToRemove)
        {
            // Computed first so the blocking-activity check applies only when some removal is
            // requested.
            bool includesUnsubscribes = subscriptionUniqueIdsToRemove.Any();
            ThrowIfSyncNotEnabled();
            ThrowIfBlockingActivity(includesUnsubscribes);
            var subscriptionsById = storage.GetAllSubscriptionsByUniqueIdMapping();
            var existing = subscriptionsById.Values;
            ThrowIfSubscribeOrUnsubscribeIsInProgress(existing);

            var idsToRemove = new HashSet<SubscriptionUniqueId>(subscriptionUniqueIdsToRemove);
            // Existing subscriptions minus the removed ids, then unioned with toAdd using the
            // injected comparer; Union keeps the first of equal items. For example, existing {A,
            // B}, remove {B}, toAdd {A2, C} with A2 equal to A gives {A, C}, and A2 is dropped.
            var newSubscriptions = existing.Where(s => !idsToRemove.Contains(s.UniqueId)).ToList().Union(toAdd, _subscriptionsEqualityComparer).ToList();

            // The limit applies to the whole resulting set, so with a limit of 10 and 10 existing
            // subscriptions, adding one without removing one throws.
            ThrowIfOverSubscriptionLimit(newSubscriptions);

            return SetSubscriptions(storage, newSubscriptions, subscriptionsById);
        }

        /// <summary>
        /// Treats candidates as the complete desired set: anything existing but not among them is a
        /// removal candidate.
        /// </summary>
        public IReadOnlyCollection<ISubscription> SetSubscriptions(
            ISubscriptionManagerStorage storage,
            IEnumerable<ISubscription> candidates,
            IReadOnlyDictionary<SubscriptionUniqueId, ISubscription> subscriptionsById)
        {
            var existing = subscriptionsById.Values;

            // Ensure names are unique.
            candidates = SubscriptionManagerUtils.EnforceUniqueNames(_subscriptionFactory, candidates, existing);

            // Add new subscriptions and retry those whose subscribe failed.
            foreach (var candidate in candidates)
            {
                // A new candidate is written as SubscribePending. An existing one is skipped
                // unless its stored state is SubscribeFailed, in which case the candidate, not the
                // stored copy, is rewritten as SubscribePending.
                bool isNew = !subscriptionsById.ContainsKey(candidate.UniqueId);
                var subscription = isNew ? candidate : subscriptionsById[candidate.UniqueId];
                if (!isNew && subscription.State != SubscriptionState.SubscribeFailed)
                {
                    continue;
                }

                var newSubscription = _subscriptionFactory.ChangeState(candidate, SubscriptionState.SubscribePending);
                storage.AddOrUpdate(newSubscription);
            }

            // Built from the name-enforced candidates, so the removal check sees the same set that
            // was written above.
            var candidatesById = candidates.CreateSubscriptionsByUniqueIdMapping();

            // Check for subscriptions to remove.
            foreach (var subscription in existing.Where(subscription => !candidatesById.ContainsKey(subscription.UniqueId)))
            {
                // Only Unknown, Subscribed, UnsubscribePending and UnsubscribeFailed are marked.
                // Other states, such as SubscribePending or SubscribeFailed, are only logged and
                // left in place.
                switch (subscription.State)
                {
                    case SubscriptionState.Unknown:
                    case SubscriptionState.Subscribed:
                    // An already pending subscription is marked again and raises the event again.
                    case SubscriptionState.UnsubscribePending:
                    case SubscriptionState.UnsubscribeFailed:
                        storage.UpdateState(subscription.DriveType, subscription.FolderId, 
                            SubscriptionState.UnsubscribePending);
                        var eventArgs = new SubscriptionMarkedForRemovalEventArgs(
                            subscription, SubscriptionMarkForRemovalReason.SubscriptionsSetByUser);
                        this.SubscriptionMarkedForRemoval?.Invoke(this, eventArgs);
                        break;
                    default:
                        _logger.Log(
                            LogType.Information,
                            "Found subscription candidate {SubscriptionName} to unsubscribe but did not due to its current state {State}",
                            subscription.SubscriptionName, subscription.State);
                        break;
                }
            }

            // Return the new project subscriptions.
            return storage.GetAll();
        }

        private void ThrowIfSyncNotEnabled()
        {
            var syncStatus = _syncStatusEnabled.GetSyncStatus();
            // Normal lets the operation proceed. Offline and Migration map to specific failure
            // reasons, and any other status maps to Unknown.
            if (syncStatus == SyncStatusReason.Normal)
            {
                return;
            }

            ModifySubscriptionsFailedException.Reason failureReason;
            switch (syncStatus)
            {
                case SyncStatusReason.Offline:
                    failureReason = ModifySubscriptionsFailedException.Reason.OfflineMode;
                    break;

                case SyncStatusReason.Migration:
                    failureReason = ModifySubscriptionsFailedException.Reason.MigrationInProgress;
                    break;

                default:
                    failureReason = ModifySubscriptionsFailedException.Reason.Unknown;
                    break;
            }

            throw new ModifySubscriptionsFailedException(failureReason);
        }

        private void ThrowIfBlockingActivity(bool includesUnsubscribes)
        {
            if (!includesUnsubscribes)
            {
                return;
            }

            // Removals are refused while the modal activity reader disallows the Unsubscribe
            // workflow.
            if (!_modalActivityReader.CanExecuteWorkflow(WorkflowIds.Unsubscribe))
            {
                throw new ModifySubscriptionsFailedException(
                    ModifySubscriptionsFailedException.Reason.BlockingActivityInProgress);
            }
        }

        private static void ThrowIfSubscribeOrUnsubscribeIsInProgress(IEnumerable<ISubscription> subscriptions)
        {
            // Any existing subscription with a subscribe or unsubscribe in progress blocks every
            // modification, including pure additions.
            if (SubscriptionManagerUtils.IsSubscribeOrUnsubscribeInProgress(subscriptions))
            {
                throw new ModifySubscriptionsFailedException(ModifySubscriptionsFailedException.Reason
                    .SubscribeOrUnsubscribeInProgress);
            }
        }

        private void ThrowIfOverSubscriptionLimit(IReadOnlyCollection<ISubscription> subscriptionsToSet)
        {
            int numProjects = subscriptionsToSet.Count;
            // A count equal to the limit passes. For example, a limit of 5 with 6 resulting
            // subscriptions throws with a detail naming both numbers.
            if (numProjects <= _validatedFeatureFlags.ProjectSubscriptionLimit)
            {
                return;
            }

            string errorDetail = $"Attempt to modify subscriptions would result in {numProjects} project " +
                                 $"subscriptions which is over the {_validatedFeatureFlags.ProjectSubscriptionLimit} project limit.";
            throw new ModifySubscriptionsFailedException(
                ModifySubscriptionsFailedException.Reason.ProjectSubscriptionLimitExceeded, errorDetail);
        }
    }
}
