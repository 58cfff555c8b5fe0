/*
 * Re-establishes the remote subscription for one project folder as a subscription-family job, and
 * succeeds only if the subscription ends in the Subscribed state. The constructor connects the
 * listener's sync-complete and sync-failed events to two auto-reset events. The failure handler
 * stores the response before it signals. RunJobWorkAsync waits for the drive to mount, cancels the
 * folder's current remote subscriber and creates a new one that reports through the same listener.
 * It then blocks until completion, failure or cancellation is signalled, and on completion
 * re-reads the subscription to check its final state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
namespace Melvitia.Core.JobProcessor
{
    internal class ResubscribeProjectJob : Job
    {
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IVirtualFileSystemLocator _virtualFileSystemLocator;
        private readonly RemoteSubscriptionListener _listener;
        
        /// <summary>
        /// Signalled by the listener's OnSyncComplete handler; being auto-reset, the signal is
        /// consumed by the WaitAny call that observes it.
        /// </summary>
        private readonly AutoResetEvent _syncComplete;
        private readonly AutoResetEvent _syncFailed;
        /// <summary>
        /// Called after a completion signal with the drive type and folder id; a null result is
        /// reported as an error, not as a failed subscription state.
        /// </summary>
        private readonly Func<string, FileSystemId, ISubscription> _finalStateFunc;
        private readonly IRemotePermissionsConsumer _remotePermissionsConsumer;

        /// <summary>
        /// Remains null unless the OnSyncFailed event has fired; it is read only after WaitAny
        /// returns the failure index.
        /// </summary>
        private IFailedSyncResponse _failedSyncResponse;
        /// <summary>
        /// The base receives the folder path, hash and subscription, null for the argument between
        /// them, and a factory that returns an empty array of jobs.
        /// </summary>
        public ResubscribeProjectJob(ObjectHash folderHash,
                                     ISubscription subscription,
                                     RemoteSubscriptionListener listener,
                                     IRemoteFileSystem remoteFileSystem,
                                     IVirtualFileSystemLocator virtualFileSystemLocator,
                                     Func<string, FileSystemId, ISubscription> finalStateFunc,
                                     IRemotePermissionsConsumer remotePermissionsConsumer)
        :base(JobFamily.Subscription, 
              JobType.ResubscribeToProject,
              subscription.SubscriptionFolderPath, 
              folderHash,
              null,
              () => Array.Empty<IJob>(),
              subscription)
        {
            // Every argument is checked before any field is assigned or any handler is attached to
            // the listener.
            Check.IsNotNull(folderHash, nameof(folderHash));
            Check.IsNotNull(subscription, nameof(subscription));
            Check.IsNotNull(listener, nameof(listener));
            Check.IsNotNull(remoteFileSystem, nameof(remoteFileSystem));
            Check.IsNotNull(virtualFileSystemLocator, nameof(virtualFileSystemLocator));
            Check.IsNotNull(finalStateFunc, nameof(finalStateFunc));
            Check.IsNotNull(remotePermissionsConsumer, nameof(remotePermissionsConsumer));

            _listener = listener;
            _remoteFileSystem = remoteFileSystem;
            _virtualFileSystemLocator = virtualFileSystemLocator;
            _finalStateFunc = finalStateFunc;
            _remotePermissionsConsumer = remotePermissionsConsumer;
            _syncComplete = new AutoResetEvent(false);
            _syncFailed = new AutoResetEvent(false);
            // The handlers are attached at construction, so the subscriber created later in
            // RunJobWorkAsync reports into these wait handles.
            _listener.OnSyncComplete += (s, e) => _syncComplete.Set();
            _listener.OnSyncFailed += (s, e) =>
            {
                // Stored before Set, so the thread released by WaitAny reads this response and not
                // an older value.
                _failedSyncResponse = e;
                _syncFailed.Set();
            };
        }

        /// <summary>
        /// Shown by GetTitle and ToString.
        /// </summary>
        public string ProjectName => Subscription.SubscriptionName.Value;

        protected override async Task RunJobWorkAsync(CancellationToken cancellationToken)
        {
            // wait up to 20 seconds for the drive to remount.
            if (!await _virtualFileSystemLocator.WaitForMountedDrive(Subscription.DriveType, 20000))
            {
                // Thrown before any remote call, so the existing subscriber is left as it was.
                throw new ExpectedException(Resources.SubscriptionProjectJob_DriveNotMountedError);
            }

            // The current subscriber for the single FolderId is cancelled before a new one is
            // created for the FolderIds collection.
            await _remoteFileSystem.CancelRemoteFileSystemSubscriberAsync(Subscription.FolderId)
                                   .ConfigureAwait(false);

            // Passes the same listener whose events feed _syncComplete and _syncFailed, so this
            // subscriber's outcome wakes the wait below.
            await _remoteFileSystem.CreateRemoteFileSystemSubscriberAsync(Subscription.FolderIds, 
                                                                          null, 
                                                                          true, 
                                                                          _listener,
                                                                          _remotePermissionsConsumer).ConfigureAwait(false);

            // Blocks the thread with no timeout; the job waits until one event is signalled or
            // cancellationToken is cancelled. Index 0 is completion, 1 is failure and 2 is
            // cancellation, matching the array order.
            var i = WaitHandle.WaitAny(new WaitHandle[] {_syncComplete, _syncFailed, cancellationToken.WaitHandle});
            // If more than one handle is already signalled, WaitAny returns the lowest index, so
            // completion wins over failure and both win over cancellation.
            if (i == 2)
                cancellationToken.ThrowIfCancellationRequested();
            if (i == 1) // syncFailed
            {
                // A failure event that carried no response is raised as an unexpected error rather
                // than an expected one.
                if (_failedSyncResponse == null)
                    throw new InvalidOperationException("Subscribe to project job failed to initialize without an error.");

                throw new ExpectedException(_failedSyncResponse.Exception);
            }

            // A completion signal alone is not accepted as success; the subscription is fetched
            // again by drive type and folder id.
            var subscription = _finalStateFunc(Subscription.DriveType, Subscription.FolderId) ??
                throw new InvalidOperationException("Resubscribe to project job failed to get final subscription object");

            // Any state other than Subscribed fails the job with the subscribe error text, even
            // after a completion signal.
            if (subscription.State != SubscriptionState.Subscribed)
            {
                throw new ExpectedException(Resources.SubscriptionProjectJob_SubscribeError);
            }
        }

        public override string GetTitle()
        {
            // Formats with the current culture, inserting ProjectName into the title resource.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.SubscribeToProjectTitle, ProjectName);
        }
        public override string GetDescription() => _descriptionProvider.GetJobText(this);

        /// <summary>
        /// Static, so one provider instance serves every ResubscribeProjectJob.
        /// </summary>
        private static readonly DescriptionProvider _descriptionProvider = new DescriptionProvider();

        /// <summary>
        /// Supplies the queued, running, completed, historical and error texts to the base, in that
        /// constructor order.
        /// </summary>
        private sealed class DescriptionProvider : JobStateDescriptionProviderDefaults<ResubscribeProjectJob>
        {
            public DescriptionProvider()
                : base(Resources.ResubscribeToProjectQueuedDescription,
                       Resources.ResubscribeToProjectRunningDescription,
                       Resources.ResubscribeToProjectCompletedDescription,
                       Resources.ResubscribeToProjectHistoricalDescription,
                       Resources.ResubscribeToProjectErrorDescription)
            {
            }
        }

        protected override IReadOnlyList<JobCommands.JobCommandId> GetOrderedCommandIds()
        {
            return new[]
            {
                JobCommands.JobCommandId.RetrySubscriptionError,
                JobCommands.JobCommandId.RemoveSubscriptionError,
                JobCommands.JobCommandId.SupportDiagnostics
            };
        }

        public override string ToString()
        {
            return "Resubscribe to project: " + ProjectName;
        }
    }
}
