/*
 * Relays sync manager events from one scope to a shared publisher. Four handlers are attached in
 * the constructor and detached in Dispose. Each handler forwards its event arguments unchanged.
 * The watcher holds no other state.
 */
using System;
using Melvitia.Core;
using Melvitia.Core.ActivityLogger;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Core
{
    internal sealed class ScopedSyncManagerEventsWatcher : ICreateOnScopeCreatedDependencies, IDisposable
    {
        private readonly ISyncManagerEvents _syncManagerEvents;

        private readonly IAllSyncManagerEventsPublisher _allSyncManagerEventsPublisher;

        public ScopedSyncManagerEventsWatcher(ISyncManagerEvents syncManagerEvents, IAllSyncManagerEventsPublisher allSyncManagerEventsPublisher)
        {
            // Neither argument is null-checked. A null event source throws on the first
            // subscription below, while a null publisher only fails once an event is raised.
            _syncManagerEvents = syncManagerEvents;
            _allSyncManagerEventsPublisher = allSyncManagerEventsPublisher;

            _syncManagerEvents.StorageFailureOccurred += OnStorageFailureOccurred;
            _syncManagerEvents.InitialSubscriptionSyncStarted += OnInitialSubscriptionSyncStarted;
            _syncManagerEvents.InitialSubscriptionSyncCompleted += OnInitialSubscriptionSyncCompleted;
            _syncManagerEvents.SubscriptionSyncApplyFailed += OnSubscriptionSyncApplyFailed;
        }

        /// <summary>
        /// No handler here catches anything, so an exception thrown by the publisher propagates
        /// back into whatever raised the event on the scoped source.
        /// </summary>
        private void OnStorageFailureOccurred(StorageExceptionEventArgs args)
            => _allSyncManagerEventsPublisher.FireStorageFailureOccurred(args);

        private void OnInitialSubscriptionSyncStarted(InitialSubscriptionSyncStartedEventArgs args)
            => _allSyncManagerEventsPublisher.FireInitialSubscriptionSyncStarted(args);

        private void OnInitialSubscriptionSyncCompleted(InitialSubscriptionSyncCompletedEventArgs args)
            => _allSyncManagerEventsPublisher.FireInitialSubscriptionSyncCompleted(args);
        
        private void OnSubscriptionSyncApplyFailed(SubscriptionSyncApplyFailedEventArgs args)
            => _allSyncManagerEventsPublisher.FireSubscriptionSyncApplyFailed(args);

        /// <summary>
        /// Detaches the four constructor handlers. After this, failures and initial-sync progress
        /// raised on the scoped source no longer reach the shared publisher.
        /// </summary>
        public void Dispose()
        {
            _syncManagerEvents.StorageFailureOccurred -= OnStorageFailureOccurred;
            _syncManagerEvents.InitialSubscriptionSyncStarted -= OnInitialSubscriptionSyncStarted;
            _syncManagerEvents.InitialSubscriptionSyncCompleted -= OnInitialSubscriptionSyncCompleted;
            _syncManagerEvents.SubscriptionSyncApplyFailed -= OnSubscriptionSyncApplyFailed;
        }
    }
}
