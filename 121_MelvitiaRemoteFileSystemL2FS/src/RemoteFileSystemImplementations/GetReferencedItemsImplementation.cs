/*
 * Lists the files that a given file version references, as IReferencedRemoteFile entries.
 * ExecuteAsync reads the version id from the file id's metadata and asks L2FS for that version's
 * relationships, dropping those without a ToFileId. It then fetches the target items in concurrent
 * batches sized by RetrieveItemsByIdRequest.ItemIdsLimitation. The fetched items are indexed by
 * Id. BuildReferencedRemoteFile turns each valid relationship into an entry and leaves the remote
 * file null when its target was not returned. One request id built at the start is shared by every
 * service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal class GetReferencedItemsImplementation : IGetReferencedItemsImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;
        private readonly IL2FSClient l2fsClient;
        private readonly ILogger logger;

        private readonly IRemoteFileSystemCurrencyFactory factory;

        public GetReferencedItemsImplementation(
            IProjectInfoCacheReader projectInfoCache,
            IL2FSClient l2fsClient,
            ILogger logger,
            IRemoteFileSystemCurrencyFactory factory)
        {
            this.projectInfoCache = projectInfoCache ?? throw new ArgumentNullException(nameof(projectInfoCache));
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public async Task<IEnumerable<IReferencedRemoteFile>> ExecuteAsync(
            IFileSystemId fileId,
            IRequestIdBuilder requestIdBuilder,
            CancellationToken cancellationToken)
        {
            IProjectInfo projectInfo = this.projectInfoCache.Get(fileId);
            // The version id comes from the file id's own metadata rather than from a service
            // call, so the relationships belong to that exact version.
            FileMetaData metaData = L2FSMetaData.DeserializeFileData(MetaData.Deserialize(fileId.MetaData));

            requestIdBuilder.SetServiceName(l2fsClient.AnalyticsId);
            string requestId = requestIdBuilder.Build();
            var request = new GetRelationshipsRequest(
                projectInfo.ToContext(),
                new[] { metaData.VersionId },
                requestId);

            GetRelationshipsResponse response = await l2fsClient.GetRelationshipsAsync(request, cancellationToken).ConfigureAwait(false);
            var relationships = response.Relationships;

            // Ensure that the ToFileId is not null
            var validRelationships = relationships.Where(r => r.ToFileId != null).ToList();
            // Count() walks the relationships a second time; a mismatch is only logged, and the
            // relationships without a ToFileId are then ignored.
            int totalRelationships = relationships.Count();
            int numValidRelationships = validRelationships.Count;
            if (numValidRelationships != totalRelationships)
            {
                this.logger.Log(LogType.Error, "File {fileId.UniqueId} has {relationships.Count()} relationships, but only {validRelationships.Count()} have valid ToFileId.", fileId.UniqueId, totalRelationships, numValidRelationships);
            }

            // With no valid relationships, no item request is made and an empty array is returned.
            if (!validRelationships.Any())
            {
                return Array.Empty<IReferencedRemoteFile>();
            }

            // Retrieve all of the items that are references on the given item
            int rowCount = RetrieveItemsByIdRequest.ItemIdsLimitation;
            // Ids are deduplicated ignoring case so each target is requested once. If the limit
            // were 50, for example, 120 distinct ids would go out as three requests of 50, 50 and
            // 20. The final ToList starts all the requests at once.
            IEnumerable<Task<RetrieveItemsByIdResponse>> itemTasks = validRelationships
                .Select(r => r.ToFileId)
                .WhereNotNull()
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList()
                .Chunk(rowCount)
                .Select(chunk => RetrieveItemsChunkAsync(chunk, projectInfo, requestId, cancellationToken))
                .ToList();

            // WhenAll waits for every batch; if any request fails, the await rethrows its
            // exception and no result is returned.
            RetrieveItemsByIdResponse[] itemResponses = await Task
                .WhenAll(itemTasks)
                .ConfigureAwait(false);

            // Create a dictionary for items that exist and can be looked up by ObjectId
            Dictionary<string, SyncItem> itemLookup = itemResponses
                .SelectMany(r => r.Items)
                .ToDictionary(i => i.Id, i => i, comparer: StringComparer.OrdinalIgnoreCase);

            // The output has one entry per valid relationship, in relationship order, so two
            // relationships to the same target give two entries sharing one looked-up item.
            var ret = validRelationships
                .Select(relationship => this.BuildReferencedRemoteFile(relationship, projectInfo, itemLookup))
                .ToList();

            return ret;
        }

        /// <summary>
        /// Sends one batch of ids as a single RetrieveItemsById call in the project's context and
        /// returns the raw response.
        /// </summary>
        private async Task<RetrieveItemsByIdResponse> RetrieveItemsChunkAsync(IEnumerable<string> chunk, IProjectInfo projectInfo, string requestId, CancellationToken cancellationToken)
        {
            var request = new RetrieveItemsByIdRequest(
                projectInfo.ToContext(),
                chunk,
                requestId);

            var response = await l2fsClient
                .RetrieveItemsByIdAsync(request, cancellationToken)
                .ConfigureAwait(false);

            return response;
        }

        private ReferencedRemoteFile BuildReferencedRemoteFile(
            RelationshipProperties relationship,
            IProjectInfo projectInfo,
            Dictionary<string, SyncItem> itemLookup)
        {
            IRemoteFile remoteFile = null;

            string toFileId = ExceptionUtils.GetNonNullOrThrow(relationship.ToFileId, nameof(RelationshipProperties.ToFileId), nameof(this.BuildReferencedRemoteFile));
            // The lookup ignores case, as it was built. A target absent from the responses leaves
            // remoteFile null, but the entry is still returned with its relationship id and
            // path-changed flag.
            if (itemLookup.TryGetValue(toFileId, out SyncItem item))
            {
                // The cast assumes every target is a file; a folder item would throw
                // InvalidCastException.
                var fileSyncItem = (FileSyncItem)item;
                string folderGuid = projectInfo.IsCwSubscription && fileSyncItem.ParentFolderId.Equals(projectInfo.ProjectRootFolder, StringComparison.OrdinalIgnoreCase)
                    ? projectInfo.SubscriptionUniqueId
                    : fileSyncItem.ParentFolderId;

                var fileSystemId = L2FSMetaData.CreateFolderId(projectInfo.ProjectId, folderGuid);

                // The parent folder id follows the same rule as the single-file lookup: the
                // subscription id replaces the project root for IsCwSubscription projects.
                remoteFile = factory.CreateRemoteFile(fileSyncItem, fileSystemId, projectInfo.ProjectId);
            }

            // For L2FS, external reference Id is a unique guid, however for other rfs implementations that may not be the case.
            // Since extReferenceId is typed as an object this is currently the shared aspect used for guiding revit family selection in BDR for some cases.
            return new ReferencedRemoteFile(remoteFile, relationship.ExtRelationshipId ?? string.Empty, relationship.HasPathChanged);
        }
    }
}
