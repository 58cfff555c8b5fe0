/*
 * Receives sync notifications for one drive type and forwards each to the subscription actions,
 * tagged with that drive type. Responses are dispatched by kind. Empty, incremental and ad hoc
 * responses become updates, and full responses become initialization or reset, depending on their
 * reason. OnSyncComplete is raised only after an update or initialization has finished awaiting,
 * never after a reset. Errors go to the actions first, and OnSyncFailed is raised afterwards.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.RemoteFileSystem.Contracts;

    internal class RemoteSubscriptionListener : IRemoteFileSystemSubscriber
    {
        private readonly string driveType;
        private readonly IRemoteSubscriptionActions subscriptionActions;

        public RemoteSubscriptionListener(string driveType, IRemoteSubscriptionActions subscriptionActions)
        {
            this.driveType = driveType ?? throw new ArgumentNullException(nameof(driveType));
            // Both dependencies are required up front, because every notification passes driveType
            // to subscriptionActions.
            this.subscriptionActions = subscriptionActions ?? throw new ArgumentNullException(nameof(subscriptionActions));
        }

        public event EventHandler OnSyncComplete;
        public event EventHandler<IFailedSyncResponse> OnSyncFailed;

        public void NotifyOfSyncStart(FileSystemId id, SubscriptionSyncReason reason)
        {
            this.subscriptionActions.SubscriptionSyncStarted(id, driveType, reason);
        }

        public async Task ConsumeSyncResponseAsync(ISyncResponse response, CancellationToken ct)
        {
            switch (response.ResponseType)
            {
                case SyncResponseType.Empty:
                case SyncResponseType.Incremental:
                case SyncResponseType.Adhoc:
                    await this.subscriptionActions
                        .SubscriptionUpdatedAsync(driveType, response, ct)
                        .ConfigureAwait(false);
                    // Raised only after the awaited update completes; if SubscriptionUpdatedAsync
                    // throws, listeners are not notified.
                    OnSyncComplete?.Invoke(this, EventArgs.Empty);
                    break;

                // Full responses carry a SyncReason, so this case matches on the type to read it.
                case SyncResponseType.Full fullResponse:
                    switch (fullResponse.SyncReason)
                    {
                        case SyncResponseType.Full.Reason.IsInitial:
                        case SyncResponseType.Full.Reason.FirstSync:
                            await this.subscriptionActions
                                .SubscriptionInitializedAsync(driveType, response, ct)
                                .ConfigureAwait(false);
                            OnSyncComplete?.Invoke(this, EventArgs.Empty);
                            break;

                        // A reset sync does not raise OnSyncComplete, so listeners see no
                        // completion for it.
                        case SyncResponseType.Full.Reason.ResetSync:
                            await this.subscriptionActions
                                .SubscriptionResetSyncStateAsync(driveType, response, ct)
                                .ConfigureAwait(false);
                            break;

                        // Any unrecognized full-sync reason, or any unrecognized response kind
                        // below, throws instead of being ignored.
                        default:
                            throw new InvalidOperationException("Unexpected full sync response reason");
                    }
                    break;

                default:
                    throw new InvalidOperationException("Unexpected sync response type");
            }
        }

        public void ConsumeSyncError(IFailedSyncResponse failureResponse)
        {
            // The actions record the failure before OnSyncFailed is raised, so handlers observe
            // the state after the failure has been applied.
            this.subscriptionActions.SubscriptionOperationFailed(driveType, failureResponse);
            OnSyncFailed?.Invoke(this, failureResponse);
        }
    }
}
