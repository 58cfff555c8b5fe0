using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.Notifications;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    internal interface ISyncManagerEvents
    {
        /// <summary>
        /// Fired when a round of refresh jobs begins; RefreshJobsCompleted marks its end.
        /// </summary>
        event Action RefreshJobsStarted;
        event Action RefreshJobsCompleted;
        /// <summary>
        /// This event is fired when the sync manager starts syncing changes from the cloud to local disk
        /// for the specified subscription during the previous workspace restoration step. 
        /// This means we are pulling down the changes made by EE or other users while EE was closed.
        /// This event will only get fired if these initial sync operations are taking more than a few seconds.
        /// </summary>
        event Action<IFolderRelativePath> SubscriptionSyncingFromCloudStarted;
        /// <summary>
        /// This event is fired when the sync manager completes syncing changes from the cloud to local disk
        /// for the specified subscription during the previous workspace restoration step.
        /// This means we are pulling down the changes made by EE or other users while EE was closed.
        /// This event will only get fired if these initial sync operations are taking more than a few seconds.
        /// </summary>
        event Action<IFolderRelativePath> SubscriptionSyncingFromCloudCompleted;
        /// <summary>
        /// Fired when project activity starts a sync; ProjectActivityIgnored when it does not.
        /// </summary>
        event Action ProjectActivityDetected;
        event Action ProjectActivityIgnored;
        /// <summary>
        /// Carries the subscriptions included in the sync that is starting.
        /// </summary>
        event Action<IEnumerable<ISubscriptionInfo>> SyncStarted;
        event Action<StorageExceptionEventArgs> StorageFailureOccurred;
        event Action<InitialSubscriptionSyncStartedEventArgs> InitialSubscriptionSyncStarted;
        event Action<InitialSubscriptionSyncCompletedEventArgs> InitialSubscriptionSyncCompleted;
        event Action<SubscriptionSyncApplyFailedEventArgs> SubscriptionSyncApplyFailed;
    }
}
