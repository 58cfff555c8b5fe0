using Autodesk.Common;
using Melvitia.Core.ConflictManagement;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using System;

namespace Melvitia.Core
{
    /// <summary>
    /// Represents information about a subscription and additional services required to work with it.
    /// </summary>
    /// <seealso cref="ISubscriptionInfo" />
    internal sealed class SubscriptionInfo : ISubscriptionInfo
    {
        /// <summary>
        /// Gets the synchronize store access providing functionality to access the subscription store.
        /// </summary>
        /// <value>
        /// The synchronize store access providing functionality to access the subscription store.
        /// </value>
        public ISyncStoreAccess SyncStoreAccess { get; }

        /// <summary>
        /// Gets the conflict resolver providing functions to detect and resolve sync conflicts between local and remote subscription files.
        /// </summary>
        /// <value>
        /// The conflict resolver providing functions to detect and resolve sync conflicts between local and remote subscription files.
        /// </value>
        public IConflictResolver ConflictResolver { get; }

        /// <summary>
        /// Gets the synchronize manipulator to manipulate the subscription folder structure (create/modify/delete/rename local/remote).
        /// </summary>
        /// <value>
        /// The synchronize manipulator to manipulate the subscription folder structure (create/modify/delete/rename local/remote).
        /// </value>
        public ISyncManipulator SyncManipulator { get; }

        /// <summary>
        /// Gets the delete tracker tracking local file and folder delete events until the deletion arrives from the Sync Server.
        /// </summary>
        /// <value>
        /// The delete tracker tracking local file and folder delete events until the deletion arrives from the Sync Server.
        /// </value>
        public IPendingDeleteTracker DeleteTracker { get; }

        /// <summary>
        /// Gets the backreference cache proviing functions to retrieve revision backreferences to CWB filenames and back.
        /// </summary>
        /// <value>
        /// The backreference cache proviing functions to retrieve revision backreferences to CWB filenames and back.
        /// </value>
        public IBackreferenceCache BackreferenceCache { get; }

        /// <summary>
        /// Gets the property cache providing functions to store and retrieve file and folder properties.
        /// </summary>
        /// <value>
        /// The property cache providing functions to store and retrieve file and folder properties.
        /// </value>
        public FileSystemProperties.IPropertyCache PropertyCache { get; }

        /// <summary>
        /// Gets the actual subscription.
        /// </summary>
        /// <value>
        /// The actual subscription.
        /// </value>
        public ISubscription Subscription { get; }

        /// <summary>
        /// Gets the time since last sync in milliseconds.
        /// </summary>
        /// <value>
        /// The time since last sync in milliseconds.
        /// </value>
        public int TimeSinceLastUpdateMs => Environment.TickCount - _lastUpdateTickCount;

        /// <summary>
        /// The number of milliseconds after which a subscription is considered stale.
        /// </summary>
        private const int StaleProjectAgeMs = 900000; // 15 minutes

        /// <summary>
        /// The tick count when the subscription was last synchronized.
        /// </summary>
        private int _lastUpdateTickCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionInfo"/> class.
        /// </summary>
        /// <param name="syncStoreAccess">The synchronize store access providing functionality to access the subscription store.</param>
        /// <param name="syncManipulator">The synchronize manipulator to manipulate the subscription folder structure (create/modify/delete/rename local/remote).</param>
        /// <param name="conflictResolver">The conflict resolver providing functions to detect and resolve sync conflicts between local and remote subscription files.</param>
        /// <param name="backreferenceCache">The backreference cache proviing functions to retrieve revision backreferences to CWB filenames and back.</param>
        /// <param name="propertyCache">The property cache providing functions to store and retrieve file and folder properties.</param>
        /// <param name="subscription">The actual subscription.</param>
        /// <param name="deleteTracker">The delete tracker tracking local file and folder delete events until the deletion arrives from the Sync Server.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any parameter is null.</exception>
        public SubscriptionInfo(
            ISyncStoreAccess syncStoreAccess,
            ISyncManipulator syncManipulator,
            IConflictResolver conflictResolver, 
            IBackreferenceCache backreferenceCache,
            FileSystemProperties.IPropertyCache propertyCache,
            ISubscription subscription,
            IPendingDeleteTracker deleteTracker
            )
        {
            SyncStoreAccess = syncStoreAccess ?? throw new ArgumentNullException(nameof(syncStoreAccess));
            SyncManipulator = syncManipulator ?? throw new ArgumentNullException(nameof(syncManipulator));
            ConflictResolver = conflictResolver ?? throw new ArgumentNullException(nameof(conflictResolver));
            DeleteTracker = deleteTracker ?? throw new ArgumentNullException(nameof(deleteTracker));
            BackreferenceCache = backreferenceCache ?? throw new ArgumentNullException(nameof(backreferenceCache));
            PropertyCache = propertyCache ?? throw new ArgumentNullException(nameof(propertyCache));
            Subscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
            // Backdating by one more than the stale age makes a new subscription report stale at
            // once, so the first check always triggers a sync.
            _lastUpdateTickCount = Environment.TickCount - (StaleProjectAgeMs + 1);
        }

        /// <summary>
        /// Determines whether this subscription is considered stale.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is stale; <c>false</c> otherwise.
        /// </returns>
        public bool IsStale => TimeSinceLastUpdateMs > StaleProjectAgeMs;

        /// <summary>
        /// Updates the last synchronize time stamp to the current time.
        /// </summary>
        public void UpdateLastSyncTime()
        {
            // TickCount is a 32-bit millisecond counter that wraps about every 24.9 days; the
            // subtraction in TimeSinceLastUpdateMs stays correct across one wrap because it
            // overflows the same way.
            _lastUpdateTickCount = Environment.TickCount;
        }
    }
}
