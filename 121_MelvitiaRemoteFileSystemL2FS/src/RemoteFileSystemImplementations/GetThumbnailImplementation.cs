/*
 * Fetches a thumbnail image for a file as bytes. ExecuteAsync resolves the project from the file
 * id and retrieves the file item from L2FS without a request id. It reads the id of the item's
 * version component and asks the derivative service for a thumbnail of the requested size. Null is
 * returned when the item or its version id is missing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Derivative;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal sealed class GetThumbnailImplementation : IGetThumbnailImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;
        private readonly IL2FSClient l2fsClient;
        private readonly IDerivativeConnection derivativeService;

        public GetThumbnailImplementation(IProjectInfoCacheReader projectInfoCache, IL2FSClient l2fsClient, IDerivativeConnection derivativeService)
        {
            this.projectInfoCache = projectInfoCache ?? throw new ArgumentNullException(nameof(projectInfoCache));
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.derivativeService = derivativeService ?? throw new ArgumentNullException(nameof(derivativeService));
        }

        public async Task<byte[]> ExecuteAsync(FileSystemId fileId, int size, CancellationToken cancellationToken)
        {
            IProjectInfo projectInfo = this.projectInfoCache.Get(fileId);

            // A null requestId is passed here, so no request id is built for this lookup.
            SyncItem fileSyncItem = await this.l2fsClient
                .RetrieveSingleItemByIdAsync(projectInfo.ToContext(), fileId.UniqueId.Value, requestId: null, cancellationToken)
                .ConfigureAwait(false);

            if (fileSyncItem == null)
            {
                return null;
            }

            // The thumbnail is keyed by the version id, not the file's UniqueId; the cast assumes
            // the item is a file.
            string versionId = ((FileSyncItem)fileSyncItem).Components.Version?.Id;

            if (versionId == null)
            {
                return null;
            }

            // The bytes are returned as the derivative service gives them, with no further checks.
            byte[] thumbnailBytes = await this.derivativeService
                .GetThumbnailAsync(versionId, size, cancellationToken)
                .ConfigureAwait(false);

            return thumbnailBytes;
        }
    }
}
