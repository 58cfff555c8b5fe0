namespace Autodesk.FileTransfer.Client.Contracts
{
    /// <summary>
    /// Creates a file-transfer client for one configuration.
    /// </summary>
    public interface IFileTransferClientFactory
    {
        IFileTransferClient CreateFileTransferClient(IClientConfiguration clientConfiguration);
    }
}
