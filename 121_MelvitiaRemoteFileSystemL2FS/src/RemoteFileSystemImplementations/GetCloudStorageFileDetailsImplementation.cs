/*
 * Reports size and hash for a remote file when its content sits in object storage. ExecuteAsync
 * decodes the file metadata from the id. Only for the Ezims storage type does it parse the storage
 * URN into bucket and key and ask the transfer client for the object's details. Other storage
 * types get a placeholder result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Utilities.Parsers;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync;
using Autodesk.FileTransfer.Client.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal sealed class GetCloudStorageFileDetailsImplementation : IGetCloudStorageFileDetailsImplementation
    {
        private readonly IL2FSClient l2fsClient;
        private readonly IFileTransferClient fileTransferClient;

        public GetCloudStorageFileDetailsImplementation(IL2FSClient l2fsClient, IFileTransferClient fileTransferClient)
        {
            // A null client is rejected at construction with ArgumentNullException.
            this.l2fsClient = l2fsClient ?? throw new ArgumentNullException(nameof(l2fsClient));
            this.fileTransferClient = fileTransferClient ?? throw new ArgumentNullException(nameof(fileTransferClient));
        }

        public async Task<CloudStorageFileDetails> ExecuteAsync(FileSystemId fileSystemId, IRequestIdBuilder requestIdBuilder, CancellationToken ct)
        {
            // The header is built on every call, but only the Ezims branch sends a request with
            // it.
            requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
            var analyticsHeader = requestIdBuilder.Build();
            var fileMetaData = L2FSMetaData.DeserializeFileData(MetaData.Deserialize(fileSystemId.MetaData));
        
            // Get file hash from the file URN: only applicable when StorageType == Ezims
            if (StorageSystem.Ezims == fileMetaData.StorageType)
            {
                // A storage URN that is not a valid absolute URI throws from the Uri constructor.
                var ossComponents = OssObjectParser.Parse(new Uri(fileMetaData.StorageUrn));
                var objectDetails = await this.fileTransferClient.GetObjectDetailsAsync(ossComponents.Bucket, ossComponents.Key, analyticsHeader, ct).ConfigureAwait(false);
                // Size and hash are copied straight from the object details returned by the
                // transfer client.
                return new Contracts.Responses.CloudStorageFileDetails(objectDetails.FileSize, objectDetails.Hash);
            }

            // Without object storage there is nothing to query, so size 0 and a null hash are
            // returned. Here a zero size does not mean the file is empty.
            return new CloudStorageFileDetails(0, null);
        }
    }
}
