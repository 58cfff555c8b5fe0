namespace Autodesk.FileTransfer.Client.Contracts
{
    public interface IFileTransferClientObjectDetailsResult
    {
        long FileSize { get; }

        string Hash { get; }
    }
}
