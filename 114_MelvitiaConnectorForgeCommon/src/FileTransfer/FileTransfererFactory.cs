/*
 * Creates file transfer clients and the direct S3 transferers that use them. One
 * FileTransferClientFactory is made in the constructor and reused for every client. Each
 * downloader or uploader is a new DirectS3FileTransferer that receives this factory, so its
 * clients are created through the null check here.
 */
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Settings;
using Autodesk.FileTransfer.Client;
using Autodesk.FileTransfer.Client.Contracts;

namespace Melvitia.Connector.Forge.Common.FileTransfer
{
    public class FileTransfererFactory : IFileTransfererFactory, IFileTransferClientFactory
    {
        private readonly FileTransferClientFactory _fileTransferClientFactory;

        public FileTransfererFactory()
        {
            _fileTransferClientFactory = new FileTransferClientFactory();
        }

        public IFileTransferClient CreateFileTransferClient(IClientConfiguration clientConfiguration)
        {
            Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
            return _fileTransferClientFactory.CreateFileTransferClient(clientConfiguration);
        }

        public IDownloader CreateDownloader(IWipConnection wipConn, IServerSettings serverSettings)
        {
            // The downloader and the uploader are separate instances of the same class, each
            // keeping its own connection and settings references.
            return new DirectS3FileTransferer(this, wipConn, serverSettings);
        }

        public IUploader CreateUploader(IWipConnection wipConn, IServerSettings serverSettings)
        {
            return new DirectS3FileTransferer(this, wipConn, serverSettings);
        }
    }
}
