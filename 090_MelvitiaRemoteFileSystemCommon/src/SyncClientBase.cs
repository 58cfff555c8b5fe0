/*
 * Template base for sync clients. SyncAsync can first sync folder permissions and then always runs
 * the file and folder sync. Derived classes supply permission retrieval, the sync itself and the
 * current sync token. Permission sync is gated by the policy and by authentication. Expected
 * retrieval errors and storage errors during persistence are logged and absorbed there. Listed
 * error kinds from the file and folder sync are reported to the subscriber and rethrown.
 * SyncReason is shared mutable state: PublishSyncUpdatesAsync reads it to choose the response type
 * and then resets it to Normal.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Autodesk.Common.Logging;


namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Template class for implementing sync clients.
    /// </summary>
    public abstract class SyncClientBase
    {
        /// <summary>
        /// Read only when publishing updates. A null token is sent as an empty string.
        /// </summary>
        protected abstract string GetCurrentSyncToken();
        /// <summary>
        /// Its boolean becomes the result of SyncAsync.
        /// </summary>
        protected abstract Task<bool> SyncImplementationAsync(CancellationToken ct);
        /// <summary>
        /// An empty list means the server reported no changes. An IExpectedException skips the
        /// permission sync. Any other exception propagates out of SyncAsync before the file sync
        /// starts.
        /// </summary>
        protected abstract Task<IReadOnlyList<RemoteFolderPermission>> RetrievePermissionsImplementationAsync(CancellationToken ct);

        /// <summary>
        /// Hook called when permission persistence fails after successful retrieval.
        /// Derived classes may override to trigger a retry.
        /// </summary>
        protected virtual void OnPersistFolderPermissionsFailed()
        {
        }

        protected IRemoteFileSystemSubscriber Subscriber { get; }
        protected FileSystemId SyncFolderId { get; }
        protected ILogger Logger { get; }
        protected IAuthenticator Authenticator { get; }
        protected IRemotePermissionsConsumer RemotePermissionsConsumer { get; }
        /// <summary>
        /// Passed unchanged to the permissions consumer with every persistence call.
        /// </summary>
        private string PermissionsDriveType { get; }

        /// <summary>
        /// Decides whether permissions should sync for a given reason and time. It is told the time
        /// of each successful sync, whether or not anything changed.
        /// </summary>
        protected IPermissionsSyncPolicy PermissionsSyncPolicy { get; }

        /// <summary>
        /// Stores every dependency as given. SyncReason starts at the passed value and stays there
        /// until the first publish.
        /// </summary>
        protected SyncClientBase(SubscriptionSyncReason syncReason, FileSystemId syncFolderId, IRemoteFileSystemSubscriber subscriber, ILogger logger,
            IAuthenticator authenticator, IRemotePermissionsConsumer remotePermissionsConsumer, string permissionsDriveType, IPermissionsSyncPolicy permissionsSyncPolicy)
        {
            SyncReason = syncReason;
            SyncFolderId = syncFolderId;
            Subscriber = subscriber;
            Logger = logger;
            Authenticator = authenticator;
            RemotePermissionsConsumer = remotePermissionsConsumer;
            PermissionsDriveType = permissionsDriveType;
            PermissionsSyncPolicy = permissionsSyncPolicy;
        }

        /// <summary>
        /// When true (default), permissions sync runs as a separate call before file/folder sync.
        /// </summary>
        protected virtual bool SeparatedPermissionsSync => true;

        /// <summary>
        /// Private setter: only this class changes it, in PublishSyncUpdatesAsync.
        /// </summary>
        public SubscriptionSyncReason SyncReason { get; private set; }

        public async Task<bool> SyncAsync(CancellationToken cancellationToken)
        {
            // When a derived class turns this off, it can call the protected retrieval and
            // persistence helpers inside its own sync.
            if (SeparatedPermissionsSync)
            {
                // Permissions are handled before files and folders. Their expected failures are
                // absorbed, so the file sync still runs.
                await SyncFolderPermissionsAsync(cancellationToken).ConfigureAwait(false);
            }

            return await SyncFilesAndFoldersAsync(cancellationToken).ConfigureAwait(false);
        }

        private async Task<bool> SyncFilesAndFoldersAsync(CancellationToken cancellationToken)
        {
            // The start notification is sent outside the try, so error reporting covers only
            // failures of the implementation itself.
            Subscriber.NotifyOfSyncStart(SyncFolderId, SyncReason);
            try
            {
                // Exceptions of any other kind propagate without being reported to the subscriber.
                return await SyncImplementationAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e) when(e is IExpectedException || e is OperationCanceledException || e is StorageException)
            {
                var failedSyncResponse = new FailedSyncResponse(SyncFolderId, e);
                Subscriber.ConsumeSyncError(failedSyncResponse);
                // A bare rethrow keeps the original stack trace after the subscriber has been told
                // about the failure.
                throw;
            }
        }

        // This method handles syncing folder permissions in the case of
        // sync flows where permissions are synced explicitly in a separated
        // and explicit way.
        //
        // Sequence
        // Sync Thread
        // 1. "Call permissions" from server.
        // 2. Retrieved permissions are written to cacheDb if any.
        // 3. Call folders/files from server
        private async Task SyncFolderPermissionsAsync(CancellationToken ct)
        {
            // Checks the policy first. Authentication is checked only if the policy allows a sync.
            // Skipping here records nothing.
            if (!PermissionsSyncPolicy.ShouldSyncPermissions(SyncReason, DateTime.UtcNow) || !Authenticator.IsAuthenticated())
            {
                return;
            }

            // A null result signals an expected retrieval error and is handled by the next call.
            var permissions = await TryRetrieveFolderPermissionsAsync(ct).ConfigureAwait(false);
            await SyncFolderPermissionsFromRetrievalAsync(permissions, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Class internals and subclasses to handle permission retrieval outcomes.
        /// </summary>
        protected async Task SyncFolderPermissionsFromRetrievalAsync(IReadOnlyList<RemoteFolderPermission> permissions, CancellationToken ct)
        {
            // Null from retrieval leaves the policy's last-synced time unchanged, so this skip is
            // not recorded as a sync.
            if (permissions == null)
            {
                Logger.Log(LogType.Warning, Tags.Permissions, "Permissions sync skipped for subscription {SyncFolderId} due to an expected error during retrieval. This does not interrupt the overall sync process.", SyncFolderId.UniqueId.Value);
                return;
            }

            // An empty list counts as a successful sync, so it is recorded without calling the
            // consumer.
            if (permissions.Count == 0)
            {
                // Successful server call, but no change since last sync. 
                // The permissions sync token was likely not changed so nothing was returned by the server.
                // Record sync attempt and skip confusing persistence logs
                Logger.Log(LogType.Debug, Tags.Permissions, "Folder sync completed for subscription {SyncFolderId} with no permission changes since the last attempt. The permissions sync token likely did not change. Recording sync and skipping persistence.", SyncFolderId.UniqueId.Value);
                PermissionsSyncPolicy.RecordPermissionsSynced(DateTime.UtcNow);
                return;
            }

            // The sync is recorded only when persistence succeeds. A storage failure leaves the
            // policy free to try again.
            if (await TryPersistFolderPermissionsAsync(permissions, ct).ConfigureAwait(false))
            {
                PermissionsSyncPolicy.RecordPermissionsSynced(DateTime.UtcNow);
            }
        }

        protected async Task<IReadOnlyList<RemoteFolderPermission>> TryRetrieveFolderPermissionsAsync(CancellationToken ct)
        {
            try
            {
                // Only IExpectedException is caught. Cancellation and other errors reach the
                // caller.
                return await RetrievePermissionsImplementationAsync(ct).ConfigureAwait(false);
            }
            catch (Exception e) when (e is IExpectedException)
            {
                // Expected errors during retrieval are logged and the permissions sync is skipped
                // without interrupting the overall sync process.
                Logger.Log(LogType.Warning,
                    Tags.ServerCall.With(Tags.Permissions),
                    e,
                    "Permissions sync failed for subscription {SyncFolderId} with an expected error.",
                    SyncFolderId.UniqueId.Value);
                // Null, not an empty list, marks the failure so callers can tell it apart from "no
                // changes".
                return null;
            }
        }
        protected async Task<bool> TryPersistFolderPermissionsAsync(IReadOnlyList<RemoteFolderPermission> permissions, CancellationToken ct)
        {
            try
            {
                // Only StorageException is caught below. Other persistence errors propagate out of
                // the sync.
                await RemotePermissionsConsumer
                    .ConsumePermissionsAsync(PermissionsDriveType, SyncFolderId, permissions, ct)
                    .ConfigureAwait(false);
                return true;
            }
            catch (StorageException e)
            {
                Logger.Log(LogType.Warning,
                    Tags.Permissions,
                    e,
                    "Folder sync completed for subscription {SyncFolderId} but persisting permissions failed.",
                    SyncFolderId.UniqueId.Value);
                // The hook runs before false is returned, so a derived class can schedule a retry
                // before the caller sees the outcome.
                OnPersistFolderPermissionsFailed();
                return false;
            }
        }

            protected async Task PublishSyncUpdatesAsync(bool hasOverwrite, IEnumerable<IRemoteFile> currentFiles, IEnumerable<FileSystemId> deletedFiles, IEnumerable<IRemoteFolder> currentFolders, IEnumerable<FileSystemId> deletedFolders, CancellationToken ct)
        {
            // GetCurrentSyncToken runs at publish time, so the token reflects state after the
            // derived sync has finished.
            var currentSyncToken = GetCurrentSyncToken() ?? "";
            // FirstSync yields a full response with reason FirstSync, and ResetSync a full
            // response with reason ResetSync. For any other reason, hasOverwrite true yields a
            // full response with reason ChangedRemotely, and false an incremental one.
            var syncResponse = new SyncResponse(SyncFolderId, currentFiles, deletedFiles, currentFolders, deletedFolders, SyncReason switch
            {
                SubscriptionSyncReason.FirstSync => new SyncResponseType.Full(currentSyncToken, SyncResponseType.Full.Reason.FirstSync),
                SubscriptionSyncReason.ResetSync => new SyncResponseType.Full(currentSyncToken, SyncResponseType.Full.Reason.ResetSync),
                _ => (hasOverwrite ? (SyncResponseType)new SyncResponseType.Full(currentSyncToken, SyncResponseType.Full.Reason.ChangedRemotely) : new SyncResponseType.Incremental(currentSyncToken))
            });

            // The reset happens before the consumer is awaited, so a failing consumer still leaves
            // later publishes labelled by the Normal rules.
            SyncReason = SubscriptionSyncReason.Normal;
            await Subscriber.ConsumeSyncResponseAsync(syncResponse, ct).ConfigureAwait(false);
        }

        protected void LogSyncFilesAndFolders(TimeSpan syncTimeElapsed, IReadOnlyCollection<IRemoteFile> files, IReadOnlyCollection<IFileSystemId> deletedFiles, IReadOnlyCollection<IRemoteFolder> folders, IReadOnlyCollection<IFileSystemId> deletedFolders)
        {
            // Nothing is logged when all four collections are empty. Otherwise the four counts are
            // logged together with the elapsed duration.
            if (folders.Any() || files.Any() || deletedFolders.Any() || deletedFiles.Any())
            {
                Logger.Log(LogType.Information, Tags.ServerCall, 
                    [new KeyValuePair<string, string>("Duration", syncTimeElapsed.ToString())],
                    "Sync returned {folders} current folders, {files} current files, {deletedFolders} deleted folders, {deletedFiles} deleted files", 
                    folders.Count, files.Count, deletedFolders.Count, deletedFiles.Count);
            }
        }

        /// <summary>
        /// Deduces whether a given remote filename has a type which shall not be presented for the user
        /// </summary>
        protected static bool IsFilenameFiltered(string filename)
        {
            // PRCS-43740 A shortcut cannot be relocated nor deleted and will flood the sync logs, skip syncing
            // .url, .lnk, .wsh
            var extension = Path.GetExtension(filename);
            // Path.GetExtension keeps the leading dot, and the comparison ignores case: "Link.LNK"
            // is filtered, while a name without an extension yields an empty string and is not
            // filtered.
            return extension.Equals(".url", System.StringComparison.InvariantCultureIgnoreCase) 
                   || extension.Equals(".lnk", System.StringComparison.InvariantCultureIgnoreCase)
                   || extension.Equals(".wsh", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
