/*
 * Runs one incremental sync pass against a remote document service and turns its folder and
 * document change feeds into remote folder and file objects that the base class publishes. A pass
 * starts from the stored pair of sync tokens and asks for sync statuses. Unless an overwrite is
 * signalled, it downloads folder and document changes concurrently, builds lists of current and
 * deleted items, advances the tokens and publishes. Ancestor folders that the feed did not return
 * are added as placeholders, and their parent urns are kept in a weak table that GetParentUrn
 * reads later. When view download is enabled, folder permissions are fetched after publishing and
 * handed to a permissions consumer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.HttpClient.ACCDocs.Responses;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.AccDocs.FileSync.Models;
using Melvitia.RemoteFileSystem.AccDocs.Notifications;
using Melvitia.RemoteFileSystem.AccDocs.Permissions;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using MediatR;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.AccDocs.FileSync
{
    internal sealed class SyncClient : SyncClientBase, ISyncClient
    {
        /// <summary>
        /// The fields set to default! are used without null checks, so each must hold a value
        /// before the first sync pass runs.
        /// </summary>
        private ISyncClientApiHelper _syncClientApiHelper = default!;
        private ISyncUpdateFactory _syncUpdateFactory = default!;
        private IAuthenticator _authenticator = default!;
        private IRemoteObjectFactory _remoteObjectFactory = default!;
        private IMediator _mediator = default!;
        private IRemotePermissionsConsumer _remotePermissionsConsumer = default!;
        private string _accessId = default!;
        private FileSystemId _subscriptionId = default!;
        private string _projectId = default!;

        /// <summary>
        /// Keys are response instances rather than urns, so entries go away with the response
        /// objects. ConditionalWeakTable.Add throws if the key is already present.
        /// </summary>
        private readonly ConditionalWeakTable<IFolderResponse, string> _folderResponseToParentUrn = new ConditionalWeakTable<IFolderResponse, string>();
        /// <summary>
        /// Stays null until a pass publishes successfully; while null, both tokens read as empty
        /// and the pass falls back to default statuses.
        /// </summary>
        private ISyncToken? _currentSyncToken;
        private readonly bool _isViewDownloadEnabled;

        protected override string GetCurrentSyncToken()
        { 
            // Serializes the folder and document token pair as JSON; a null token serializes as
            // the JSON literal null.
            return JsonConvert.SerializeObject(_currentSyncToken);
        }

        public void Dispose()
        {
            // Only the API helper is released; the other dependencies are left to their owners.
            _syncClientApiHelper.Dispose();
        }

        private Task<IEnumerable<IDataSyncResponse<IFolderResponse>>> GetFolderSyncResponsesAsync(
            string initialSyncToken, CancellationToken cancellationToken)
        {
            return this.GetSyncResponsesAsync<IFolderResponse, FolderSyncCommenced, FolderSyncCompleted>(
                initialSyncToken, cancellationToken, _syncClientApiHelper.GetFolderSyncResponsesAsync);
        }

        private Task<IEnumerable<IDataSyncResponse<IDocumentResponse>>> GetDocumentSyncResponsesAsync(
            string initialSyncToken, CancellationToken cancellationToken)
        {
            return this.GetSyncResponsesAsync<IDocumentResponse, FileSyncCommenced, FileSyncCompleted>(
                initialSyncToken, cancellationToken, _syncClientApiHelper.GetDocumentSyncResponsesAsync);
        }

        /// <summary>
        /// The notifications are published with a default token rather than the caller's, so
        /// cancellation cannot stop them. If the fetch throws, the completed notification is not
        /// sent.
        /// </summary>
        private async Task<IEnumerable<IDataSyncResponse<T>>> GetSyncResponsesAsync<T, TCommencedNotification, TCompletedNotification>(
            string initialSyncToken, CancellationToken cancellationToken,
            Func<string, CancellationToken, Task<IEnumerable<IDataSyncResponse<T>>>> getSyncResponsesAsyncFunc)
            where TCommencedNotification : new() where TCompletedNotification : new()
        {
            await _mediator.Publish(new TCommencedNotification(), default).ConfigureAwait(false);
            var responses = await getSyncResponsesAsyncFunc(initialSyncToken, cancellationToken)
                .ConfigureAwait(false);
            await _mediator.Publish(new TCompletedNotification(), default).ConfigureAwait(false);
            return responses;
        }

        private IEnumerable<IFolderResponse> CreatePlaceholderParentFolders(
            IEnumerable<IFolderResponse> syncFoldersReceived, string projectRoot)
        {
            // An empty input is returned as is, so no placeholders are created.
            if (!syncFoldersReceived.Any())
            {
                return syncFoldersReceived;
            }

            // Add all of the returned folders.
            var folders = syncFoldersReceived.ToDictionary(s => s.Urn, s => s, StringComparer.Ordinal);

            // Find the parents for all of the folders returned since they will be 
            // required to create the hierarchy. 
            foreach (var folder in syncFoldersReceived)
            {
                // A folder without parents or a path adds no ancestors, though it is still in the
                // dictionary and so still returned.
                if (folder.Parents is null || string.IsNullOrEmpty(folder.Path))
                {
                    continue;
                }

                // Start with the project root as the first parent urn for the hierarchy and walk 
                // downward. Populate the folder responses so that each folder has the data required 
                // to create its RemoteFolder instance.
                var parentUrn = projectRoot;
                // Parents are walked from the root downward. For example, with project root R and
                // Parents [A, B] where neither is in the dictionary, A is recorded with parent R
                // and B with parent A.
                foreach (var folderParent in folder.Parents)
                {
                    // The dictionary check means each urn leads to at most one Add into the weak
                    // table in a call. ToDictionary above already throws if the feed repeats an
                    // urn.
                    if (!folders.ContainsKey(folderParent.Urn))
                    {
                        _folderResponseToParentUrn.Add(folderParent, parentUrn);
                        folders.Add(folderParent.Urn, folderParent);
                    }

                    // The parent urn advances even when the ancestor was already known, so the
                    // next missing ancestor still gets its real parent.
                    parentUrn = folderParent.Urn;
                }
            }

            // Holds the received folders plus any placeholder ancestors, so every parent urn in
            // the hierarchy resolves to a folder.
            return folders.Values;
        }

        /// <summary>
        /// Returns false after an overwrite publish and true after a normal publish.
        /// </summary>
        protected override async Task<bool> SyncImplementationAsync(CancellationToken ct)
        {
            // Empty strings here make GetSyncStatusesAsync return default statuses without calling
            // the API.
            var folderSyncToken = _currentSyncToken?.FoldersSyncToken ?? string.Empty;
            var documentSyncToken = _currentSyncToken?.DocumentsSyncToken ?? string.Empty;

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var statuses = await GetSyncStatusesAsync(folderSyncToken, documentSyncToken, ct).ConfigureAwait(false);

            var overwrite = statuses.HasOverwrite;

            // No overwrite, download the next set of updates from the API.
            ISyncUpdates? syncUpdates = null;
            // On overwrite no changes are downloaded; a reset requested by the download itself is
            // treated the same way.
            if (!overwrite)
            {
                syncUpdates = await DownloadSyncUpdatesAsync(statuses, ct).ConfigureAwait(false);
                if (syncUpdates.UpdateResult == SyncUpdateResult.ResetRequested)
                {
                    overwrite = true;
                }
            }


            // Compile the news
            var currentFiles = new List<IRemoteFile>();
            var deletedFiles = new List<FileSystemId>();
            var currentFolders = new List<IRemoteFolder>();
            var deletedFolders = new List<FileSystemId>();
            // Every list is still empty at this point, and the stored token is left unchanged, so
            // the next pass starts from the same tokens.
            if (overwrite)
            {
                // The produced enumerables will be empty except for the 'current' folders.
                await PublishSyncUpdatesAsync(
                        overwrite, currentFiles, deletedFiles, currentFolders, deletedFolders,
                        ct)
                    .ConfigureAwait(false);
                return false;
            }

            // UserId may be null; it is passed to the object factory as is.
            var currentUserId = _authenticator.UserId;

            // Folders enumeration.
            var folderSyncUpdate = syncUpdates?.FolderSyncUpdate;
            // Because overwrite is false here, the download ran and syncUpdates is set; the
            // fallbacks only turn missing parts into empty arrays.
            var syncCurrentFolders = folderSyncUpdate?.UrnToCurrent.Values ?? Array.Empty<IFolderResponse>();
            var syncDeletedFolders = folderSyncUpdate?.Deleted ?? Array.Empty<IFolderResponse>();
            GetSyncFolderUpdates(syncCurrentFolders, syncDeletedFolders, currentUserId, currentFolders,
                deletedFolders);

            // Documents enumeration.
            var documentSyncUpdate = syncUpdates?.DocumentSyncUpdate;
            var syncCurrentDocuments = documentSyncUpdate?.UrnToCurrent.Values ?? Array.Empty<IDocumentResponse>();
            var syncDeletedDocuments = documentSyncUpdate?.Deleted ?? Array.Empty<IDocumentResponse>();
            GetSyncDocumentUpdates(syncCurrentDocuments, syncDeletedDocuments, currentUserId, currentFiles,
                deletedFiles);

            stopWatch.Stop();

            LogSyncFilesAndFolders(stopWatch.Elapsed, currentFiles, deletedFiles, currentFolders, deletedFolders);

            // When a feed returned no update object, its token stays where it was rather than
            // being cleared.
            var folderSyncTokenNext = folderSyncUpdate?.NextSyncToken ?? folderSyncToken;
            var documentSyncTokenNext = documentSyncUpdate?.NextSyncToken ?? documentSyncToken;
            // The token is advanced before publishing so the published response carries it. If
            // publishing throws, the previous token is put back, so the next pass fetches these
            // changes again.
            var previousSyncToken = _currentSyncToken;
            _currentSyncToken = new SyncToken(folderSyncTokenNext, documentSyncTokenNext);

            try
            {
                await PublishSyncUpdatesAsync(
                        overwrite,
                        currentFiles, deletedFiles, currentFolders, deletedFolders,
                        ct)
                    .ConfigureAwait(false);
            }
            catch
            {
                _currentSyncToken = previousSyncToken;
                throw;
            }

            // Permissions are handled after the token is committed, so a failure here does not
            // roll the token back.
            if (_isViewDownloadEnabled)
            {
                // Retrieve and store the permissions.
                var permissions = await RetrievePermissionsAsync(ct).ConfigureAwait(false);
                if (permissions != null)
                {
                    await _remotePermissionsConsumer.ConsumePermissionsAsync(_accessId, base.SyncFolderId, permissions, ct).ConfigureAwait(false);
                }
            }

            return true;
        }

        private async Task<ISyncStatuses> GetSyncStatusesAsync(
            string folderSyncToken, string documentSyncToken, CancellationToken cancellationToken)
        {
            // An empty token or a missing login skips the API call and yields default statuses
            // built from the current tokens.
            if (string.IsNullOrWhiteSpace(folderSyncToken) ||
                string.IsNullOrWhiteSpace(documentSyncToken) ||
                !_authenticator.IsAuthenticated())
            {
                // Do the first time, or if documents have been cleared since the last sync 
                // and so we need to request the entire folder set again.
                return SyncStatuses.CreateDefault(folderSyncToken, documentSyncToken);
            }

            var statuses = await _syncClientApiHelper.GetSyncStatusesAsync(
                    folderSyncToken, documentSyncToken, cancellationToken)
                .ConfigureAwait(false);

            return statuses;
        }

        private void GetSyncDocumentUpdates(
            IEnumerable<IDocumentResponse> syncCurrentDocuments,
            IEnumerable<IDocumentResponse> syncDeletedDocuments,
            string? currentUserId,
            List<IRemoteFile> currentFiles, List<FileSystemId> deletedFiles)
        {
            // The query is lazy and runs once, inside AddRange. Null results from the factory and
            // files whose names are filtered are dropped.
            var updatedFiles = syncCurrentDocuments
                .Select(d => _remoteObjectFactory.CreateRemoteFile(
                    d, _projectId, currentUserId, _subscriptionId.UniqueId.Value))
                .WhereNotNull()
                .Where(f => !IsFilenameFiltered((string)(RelativePath)f.Name));
            currentFiles.AddRange(updatedFiles);

            // Deletions carry only the urn; no extra filtering is applied to them.
            var deleted = syncDeletedDocuments.Select(d =>
                new FileSystemId(new SyncObjectId(d.Urn!), string.Empty));
            deletedFiles.AddRange(deleted);
        }

        private void GetSyncFolderUpdates(
            IEnumerable<IFolderResponse> syncCurrentFolders,
            IEnumerable<IFolderResponse> syncDeletedFolders,
            string? currentUserId,
            List<IRemoteFolder> currentFolders,
            List<FileSystemId> deletedFolders)
        {
            // With no current folders, the placeholder step and folder creation are skipped, and
            // only deletions are recorded.
            if (syncCurrentFolders.Any())
            {
                // Sync received folders.
                var createdFolders = CreatePlaceholderParentFolders(syncCurrentFolders, SyncFolderId.UniqueId.Value)
                    .Select(f => _remoteObjectFactory.CreateRemoteFolder(
                        f, GetParentUrn(f), _projectId, currentUserId,
                        _subscriptionId.UniqueId.Value, SyncFolderId))
                    .OfType<RemoteFolder>();
                // OfType drops null results and any folder object that is not a RemoteFolder.
                currentFolders.AddRange(createdFolders);
            }

            // Sync deleted folders.
            var deleted = syncDeletedFolders.Select(f =>
                new FileSystemId(new SyncObjectId(f.Urn), string.Empty));
            deletedFolders.AddRange(deleted);
        }

        /// <summary>
        /// Placeholder ancestors take the parent urn recorded while walking their child's parents;
        /// every other folder uses its own ParentUrn.
        /// </summary>
        private string GetParentUrn(IFolderResponse folderResponse)
        {
            if(_folderResponseToParentUrn.TryGetValue(folderResponse, out var parentUrn))
            {
                return parentUrn;
            }

            return folderResponse.ParentUrn;
        }

        private async Task<ISyncUpdates> DownloadSyncUpdatesAsync(
            ISyncStatuses statuses, CancellationToken cancellationToken)
        {
            var folderSyncToken = statuses.FolderStatus.SyncToken;
            // Both tasks start before either is awaited, so the folder and document fetches run at
            // the same time. A feed without an update gets an already completed empty result.
            var taskFolderSync = statuses.FolderStatus.Update
                ? GetFolderSyncResponsesAsync(folderSyncToken, cancellationToken)
                : Task.FromResult(Enumerable.Empty<IDataSyncResponse<IFolderResponse>>());

            var documentSyncToken = statuses.DocumentStatus.SyncToken;
            var taskDocSync = statuses.DocumentStatus.Update
                ? GetDocumentSyncResponsesAsync(documentSyncToken, cancellationToken)
                : Task.FromResult(Enumerable.Empty<IDataSyncResponse<IDocumentResponse>>());

            // WhenAll waits for both tasks and throws if either fails. The awaits that follow only
            // read results from tasks that have already finished.
            await Task.WhenAll(taskFolderSync, taskDocSync).ConfigureAwait(false);
            var folderSyncResponses = await taskFolderSync.ConfigureAwait(false);
            var documentSyncResponses = await taskDocSync.ConfigureAwait(false);

            // The factory receives the tokens the fetch started from, along with the responses.
            var syncUpdates = _syncUpdateFactory.CreateSyncUpdates(
                folderSyncResponses, folderSyncToken, 
                documentSyncResponses, documentSyncToken);

            return syncUpdates;
        }

        private async Task<IReadOnlyList<RemoteFolderPermission>?> RetrievePermissionsAsync(CancellationToken cancellationToken)
        {
            // Returning null makes the caller skip handing anything to the permissions consumer.
            if (!_authenticator.IsAuthenticated())
            {
                return null;
            }
            
            var lineageId = string.Empty;
            var permissionResponses = await _syncClientApiHelper.GetFolderPermissionSyncResponseAsync(
                lineageId, cancellationToken).ConfigureAwait(false);

            // Current data from all responses is flattened into one sequence, and a null Current
            // or Data adds nothing.
            return PermissionsMapper.Map(
                permissionResponses.SelectMany(r => r.Current?.Data ?? Array.Empty<IPermissionResponse>()));
        }
    }
}
