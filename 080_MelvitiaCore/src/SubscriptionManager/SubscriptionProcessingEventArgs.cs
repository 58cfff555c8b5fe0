using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System.Linq;

namespace Melvitia.Core.SubscriptionManager
{
    public class SubscriptionProcessingEventArgs : SubscriptionFolderEventArgs
    {
        /// <summary>
        /// Used when no sync has produced a response yet: the event carries an empty response for
        /// the subscription's folder so handlers can read SyncResponse without a null check. The
        /// isInitialSync argument is not passed on.
        /// </summary>
        public SubscriptionProcessingEventArgs(ISubscription subscription, SubscriptionOperation subscriptionOperation, bool isInitialSync = false)
            : this(subscription, subscriptionOperation, new EmptySyncResponse(subscription.FolderId))
        { }

        public SubscriptionProcessingEventArgs(ISubscription subscription, SubscriptionOperation subscriptionOperation, ISyncResponse syncResponse)
            : base(subscription)
        {
            SyncResponse = syncResponse;
            SubscriptionOperation = subscriptionOperation;
        }

        public ISyncResponse SyncResponse { get; }
        public SubscriptionOperation SubscriptionOperation { get; }

        /// <summary>
        /// A response with no files, no folders and no deletions. Counting any of its collections
        /// gives 0.
        /// </summary>
        internal class EmptySyncResponse : ISyncResponse
        {
            public EmptySyncResponse(FileSystemId syncFolderId)
            {
                SyncFolderId = syncFolderId;
            }
            /// <summary>
            /// Drive type of the Sync response
            /// </summary>
            public string DriveType { get; } = string.Empty;

            /// <summary>
            /// Sync response type
            /// </summary>
            public SyncResponseType ResponseType { get; } = new SyncResponseType.Empty();

            /// <summary>
            /// Project drop folder
            /// </summary>
            public FileSystemId SyncFolderId { get; }

            /// <summary>
            /// Files that were added or modified between syncs
            /// </summary>
            public System.Collections.Generic.IEnumerable<IRemoteFile> CurrentFiles => Enumerable.Empty<IRemoteFile>();

            /// <summary>
            /// Folders that were added or modified between syncs
            /// </summary>
            public System.Collections.Generic.IEnumerable<IRemoteFolder> CurrentFolders => Enumerable.Empty<IRemoteFolder>();

            /// <summary>
            /// Files that were deleted between syncs
            /// </summary>
            public System.Collections.Generic.IEnumerable<FileSystemId> DeletedFiles => Enumerable.Empty<FileSystemId>();

            /// <summary>
            /// Folders that were deleted between syncs
            /// </summary>
            public System.Collections.Generic.IEnumerable<FileSystemId> DeletedFolders => Enumerable.Empty<FileSystemId>();
            /// <summary>
            /// Always true, so consumers can tell this response apart from a real sync result.
            /// </summary>
            public bool IsEmpty => true;
        }
    }

}
