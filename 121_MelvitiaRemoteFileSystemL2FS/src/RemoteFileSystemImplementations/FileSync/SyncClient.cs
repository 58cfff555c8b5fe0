/*
 * Pages through a remote sync feed for one subscribed project folder, turning added and deleted
 * items into remote file and folder objects and handing the gathered batch to the base class's
 * publisher. The constructor parses the folder's metadata into project info, writes it to the
 * project cache and builds the request context that every page request and permissions request
 * reuses. SyncImplementationAsync keeps requesting pages while the server reports more data and
 * collects items across all of them, so publishing happens once per completed run. A page that
 * asks for local data to be cleared ends the run early with a publish that carries the clear flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.L2FS.Permissions;
using EntityType = Autodesk.HttpClient.L2FS.Responses.Entities.EntityType;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync
{
    /// <summary>
    /// Added items are only ever read from server pages here; the base class decides when a sync or
    /// a permissions retrieval runs.
    /// </summary>
    internal sealed class SyncClient : SyncClientBase, ISyncClient, IDisposable
    {
        private readonly IL2FSClient _l2fsClient;
        private readonly IRemoteFileSystemCurrencyFactory _factory;
        private readonly IRequestIdBuilder _requestIdBuilder;
        /// <summary>
        /// Holds the token of the last run that published; the base class reads it through
        /// GetCurrentSyncToken.
        /// </summary>
        private string _currentSyncToken;
        /// <summary>
        /// Pause between page requests while the server is still indexing: 10 seconds, cancellable
        /// through the run's token.
        /// </summary>
        private const int IndexSyncCompletionDelaySeconds = 10;
        /// <summary>
        /// The project info returned by the cache write, used to build every item id and parent id
        /// during a run.
        /// </summary>
        private readonly IProjectInfo _cachedProjectInfo;
        /// <summary>
        /// Built once from the cached project info, so every page and permissions request targets
        /// the same project.
        /// </summary>
        private readonly L2FSContext _subscriptionL2fsContext;

        /// <summary>
        /// Only the client, factory and request id builder are null-checked here; the sync reason
        /// given to the base is derived from the incoming token and the resubscribe flag.
        /// </summary>
        public SyncClient(
            IL2FSClient l2fsClient,
            ILogger logger,
            IAuthenticator authenticator,
            IRemoteFileSystemSubscriber subscriber,
            IProjectInfoCacheWriter projectInfoCacheWriter,
            IRemoteFileSystemCurrencyFactory factory,
            IPermissionsSyncPolicy permissionsSyncPolicy,
            IRemotePermissionsConsumer remotePermissionsConsumer,
            IRequestIdBuilder requestIdBuilder,
            string driveType,
            FileSystemId syncFolderId,
            bool isResubscribe,
            string syncToken)
            : base(SubscriptionSyncReasonHelper.From(syncToken, isResubscribe),
                   syncFolderId,
                   subscriber,
                   logger, authenticator,
                   remotePermissionsConsumer,
                   driveType,
                   permissionsSyncPolicy)
        {
            _l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));

            _requestIdBuilder = requestIdBuilder ?? throw new ArgumentNullException(nameof(requestIdBuilder));

            // The token advances only once a sync has fetched all its pages, just before they are
            // published with it, and goes back if publishing fails, so a sync that fails part-way
            // resumes from where it started.
            _currentSyncToken = syncToken;
            // Must come after the field assignments above and before the context is built on the
            // next line, which depends on its result.
            _cachedProjectInfo = CacheProjectInfoForSubscription(syncFolderId, projectInfoCacheWriter);
            _subscriptionL2fsContext = _cachedProjectInfo.ToContext();
        }

        protected override string GetCurrentSyncToken() => _currentSyncToken;

        private static IProjectInfo CacheProjectInfoForSubscription(
            FileSystemId syncFolderId, IProjectInfoCacheWriter projectInfoCacheWriter)
        {
            // The folder's unique id is used both to parse the project data and as the cache key.
            var projectInfo = L2FSMetaData.DeserializeProjectData(MetaData.Deserialize(syncFolderId.MetaData), syncFolderId.UniqueId.Value);
            return projectInfoCacheWriter.Set(syncFolderId.UniqueId.Value, projectInfo);
        }

        /// <summary>
        /// Returns true when every page was fetched and published, and false when the server asked
        /// for local data to be cleared.
        /// </summary>
        protected override async Task<bool> SyncImplementationAsync(CancellationToken ct)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var folders = new List<IRemoteFolder>();
            var files = new List<Contracts.IRemoteFile>();
            var deletedFolders = new List<FileSystemId>();
            var deletedFiles = new List<FileSystemId>();

            var allDuplicateFileNames = new List<string>();

            // Paging works on a local copy, so the stored token stays at the run's starting point
            // until all pages are in.
            var syncToken = _currentSyncToken;
            SyncFileSystemResponse response;
            do
            {
                response = await GetSyncFileSystemResponseAsync(_subscriptionL2fsContext,
                                                                syncToken,
                                                                ct).ConfigureAwait(false);
                // Each request uses the token the previous page returned, so pages are fetched
                // strictly in order.
                syncToken = response.NextSyncToken;

                // This check runs before the page's items are collected, so the publish below
                // carries only what earlier pages gathered, together with the clear flag.
                if (response.ClearLocalData)
                {
                    var previousSyncToken = _currentSyncToken;
                    _currentSyncToken = syncToken;
                    try
                    {
                        await PublishSyncUpdatesAsync(
                                  response.ClearLocalData, files, deletedFiles, folders, deletedFolders, ct)
                              .ConfigureAwait(continueOnCapturedContext: false);
                    }
                    catch
                    {
                        _currentSyncToken = previousSyncToken;
                        throw;
                    }
                    return false;
                }

                // The subscribed folder id is passed as the parent for top-level files.
                PopulateResponseWithAddedItems(folders, files, response.AddedItems, SyncFolderId, _cachedProjectInfo);
                // Duplicates are sought case-insensitively across all files collected so far, not
                // only this page's files; for example, "Plan.dwg" and "plan.DWG" count as a
                // duplicate.
                var duplicateFileNames = files.Select(f => f.DisplayName)
                                              .GetDuplicateStrings(StringComparer.OrdinalIgnoreCase);
                allDuplicateFileNames.AddRange(duplicateFileNames);

                // Deleted items are collected alongside added ones and published in the same
                // batch.
                PopulateResponseWithDeletedItems(
                    deletedFolders, deletedFiles, response.DeletedItems, _cachedProjectInfo);

                //allows option message queue to process
                await Task.Yield();

                // The server can have more pages before its index is finished; waiting then gives
                // it time instead of requesting again at once. Cancelling ct during the wait
                // throws out of the run without publishing.
                if (response is {
                    MoreData: true,
                    IndexComplete: false
                })
                {
                    await Task.Delay(TimeSpan.FromSeconds(IndexSyncCompletionDelaySeconds), ct)
                              .ConfigureAwait(continueOnCapturedContext: false);
                }
            } while (response.MoreData);

            stopWatch.Stop();
            LogSyncFilesAndFolders(stopWatch.Elapsed, files, deletedFiles, folders, deletedFolders);

            LogDuplicates(allDuplicateFileNames);
            // Remember the starting token so it can be restored if the publish throws.
            var startSyncToken = _currentSyncToken;
            _currentSyncToken = syncToken;
            try
            {
                await PublishSyncUpdatesAsync(
                          response.ClearLocalData, files, deletedFiles, folders, deletedFolders, ct)
                      .ConfigureAwait(continueOnCapturedContext: false);
            }
            catch
            {
                _currentSyncToken = startSyncToken;
                throw;
            }
            // The lists are local, so a later run starts empty and relies only on the token.
            return true;
        }

        /// <summary>
        /// One request per call; the server's permissions are converted by PermissionsMapper into
        /// the base class's folder permission type.
        /// </summary>
        protected override async Task<System.Collections.Generic.IReadOnlyList<RemoteFolderPermission>> RetrievePermissionsImplementationAsync(
            CancellationToken ct)
        {
            var request = new RetrieveFileSystemPermissionsRequest(
                _subscriptionL2fsContext,
                _requestIdBuilder.Build());
            var l2fsPermissions = await _l2fsClient.RetrieveFileSystemPermissionsAsync(request, ct)
                                                   .ConfigureAwait(continueOnCapturedContext: false);
            return PermissionsMapper.Map(l2fsPermissions);
        }

        private void LogDuplicates(IEnumerable<string> duplicateFileNames)
        {
            // Nothing is logged when no duplicates were found; otherwise all names go in one
            // warning, joined with "; ".
            if (duplicateFileNames.Any())
            {
                Logger.Log(LogType.Warning, new[] {"ServerCall"}, Array.Empty<KeyValuePair<string, string>>(), "Sync found duplicate file names: {duplicateFileNames}", string.Join("; ", duplicateFileNames));
            }
        }

        /// <summary>
        /// The computed parent is used only for files; folders work out their own parent in
        /// AddFolder.
        /// </summary>
        private void PopulateResponseWithAddedItems(
            IList<IRemoteFolder> folders,
            IList<Contracts.IRemoteFile> files,
            IEnumerable<SyncItem> items,
            IFileSystemId projectId,
            IProjectInfo projectInfo)
        {
            foreach (var item in items)
            {
                IFileSystemId parentId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, item.ParentFolderId);
                // A path with a single element marks an item at the top of the subscription, so
                // its parent becomes the subscribed folder instead of the server's folder id.
                if (item.Path.Length == 1)
                {
                    parentId = projectId;
                }

                // Items that are neither folder nor file sync items are skipped.
                switch (item)
                {
                    case FolderSyncItem folderItem:
                        AddFolder(folderItem, folders, projectInfo);
                        break;
                    case FileSyncItem fileItem:
                        AddFile(fileItem, files, parentId, projectInfo);
                        break;
                }
            }
        }

        private void AddFolder(FolderSyncItem folderItem, IList<IRemoteFolder> folders, IProjectInfo projectInfo)
        {
            var folderId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderItem.Id);
            // In a CW subscription the project root folder stands for the subscribed folder, so a
            // child of the root gets the subscription's unique id as parent, compared
            // case-insensitively.
            string folderParentId = projectInfo.IsCwSubscription &&
                folderItem.ParentFolderId.Equals(projectInfo.ProjectRootFolder,
                    System.StringComparison.OrdinalIgnoreCase)
                                        ? projectInfo.SubscriptionUniqueId
                                        : folderItem.ParentFolderId;
            var parentId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderParentId);
            var folder = _factory.CreateRemoteFolder(folderItem, folderId, parentId);
            folders.Add(folder);
        }

        private void AddFile(FileSyncItem fileItem,
                             IList<Contracts.IRemoteFile> files,
                             IFileSystemId parentId,
                             IProjectInfo projectInfo)
        {
            // Rejected files never reach the published list or the duplicate check.
            if (!fileItem.IsFileNameValid() ||
                !fileItem.IsStorageValid() ||
                IsFilenameFiltered(fileItem.Name))
            {
                return;
            }

            var file = _factory.CreateRemoteFile(fileItem, parentId, projectInfo.ProjectId);
            files.Add(file);
        }

        private static void PopulateResponseWithDeletedItems(
            IList<FileSystemId> deletedFolders,
            IList<FileSystemId> deletedFiles,
            IEnumerable<TypedItemId> deletedItems,
            IProjectInfo projectInfo)
        {
            foreach (var item in deletedItems)
            {
                // Every entity type other than Folder is handled as a file.
                if (item.EntityType == EntityType.Folder)
                {
                    var folderId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, item.Id);
                    deletedFolders.Add(folderId);
                }
                else
                {
                    // File ids carry only the server id and fixed metadata text, while folder ids
                    // are built with the project id.
                    var fileId = new FileSystemId(
                        new SyncObjectId(item.Id), "file deleted");
                    deletedFiles.Add(fileId);
                }
            }
        }

        private async Task<SyncFileSystemResponse> GetSyncFileSystemResponseAsync(L2FSContext l2fsContext, string nextSyncToken, CancellationToken ct)
        {
            // Up to 1000 items per page, with a fresh request id for each page.
            var syncFilesRequest = new SyncFileSystemRequest(
                l2fsContext, nextSyncToken,
                1000,
                _requestIdBuilder.Build());

            return await _l2fsClient.SyncFileSystemAsync(syncFilesRequest, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Owns nothing that needs releasing, so Dispose does no work.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
