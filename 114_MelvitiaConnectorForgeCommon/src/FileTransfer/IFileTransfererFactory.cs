using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Settings;

namespace Melvitia.Connector.Forge.Common.FileTransfer
{
    /// <summary>
    /// Creates the downloaders and uploaders that move file content for a WIP connection.
    /// </summary>
    public interface IFileTransfererFactory
    {
        IDownloader CreateDownloader(IWipConnection wipConn, IServerSettings serverSettings);

        IUploader CreateUploader(IWipConnection wipConn, IServerSettings serverSettings);
    }
}
