/*
 * Downloads a remote file's contents into a caller-supplied stream. ExecuteAsync reads the storage
 * type from the file id's metadata and picks one of two paths. Ezims-stored files are fetched
 * directly from object storage by bucket and key. All others first get a download URL from the
 * L2FS client and then fetch the bytes over the web client. Both paths write into the same output
 * stream and use one analytics header.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.FileTransfer.Client.Contracts;

using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;

using Autodesk.HttpClient.L2FS.Responses.Entities;

using Melvitia.Common.Utilities.Parsers;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync;

#pragma warning disable SA1600  // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    // Implementation of DownloadAsync for L2FS
    internal class DownloadFileImplementation : IDownloadFileImplementation
    {
        private IProjectInfoCacheReader     projectInfoCache;
        private IL2FSClient                 l2fsClient;
        private IFileTransferClient         fileTransferClient;
        private IFileTransferWebClient      fileWebClient;

        public DownloadFileImplementation(IProjectInfoCacheReader projectInfoCache, IL2FSClient l2fsClient, IFileTransferClient fileTransferClient, IFileTransferWebClient fileWebClient)
        {
            this.projectInfoCache = projectInfoCache;
            this.l2fsClient = l2fsClient;
            this.fileTransferClient = fileTransferClient;
            this.fileWebClient = fileWebClient;
        }

        public async Task ExecuteAsync(FileSystemId fileId, Stream output, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            IProjectInfo projectInfo = this.projectInfoCache.Get(fileId);
            // The file metadata nested in the id's serialized metadata supplies the storage type,
            // storage URN and version id used below.
            var fileMetaData = L2FSMetaData.DeserializeFileData(MetaData.Deserialize(fileId.MetaData));

            requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();

            // Detect if we are downloading fom ACC or need to fallback to workspace
            if (StorageSystem.Ezims == fileMetaData.StorageType)
            {
                // The storage URN is parsed as a URI into bucket and key components; a URN that is
                // not a valid absolute URI makes the Uri constructor throw before any transfer
                // starts.
                var ossComponents = OssObjectParser.Parse(new Uri(fileMetaData.StorageUrn));
                // In this branch the transfer client streams straight into output, and the cached
                // project info is not used.
                await this.fileTransferClient.DownloadFileAsync(ossComponents.Bucket, ossComponents.Key, output, analyticsHeader).ConfigureAwait(false);
            }
            else
            {
                // The request names the file's unique id and the version id recorded in its
                // metadata, so the URL asked for is for that version.
                var getUrlRequest = new GetDownloadUrlRequest(projectInfo.ToContext(), fileId.UniqueId.Value, fileMetaData.VersionId, analyticsHeader);
                GetDownloadUrlResponse downloadUrlResponse = await this.l2fsClient.GetDownloadUrlAsync(getUrlRequest, cancellationToken).ConfigureAwait(false);

                // The whole file is read into one byte array before anything is written, so memory
                // use grows with the file's size.
                byte[] data = await this.fileWebClient.DownloadDataAsync(downloadUrlResponse.DownloadUrl).ConfigureAwait(false);
                // Bytes are written at the stream's current position. The stream is not flushed,
                // rewound or disposed here, so the caller keeps ownership of it.
                await output.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
            }
        }
    }
}
