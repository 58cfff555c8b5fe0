/*
 * Exposes an object's size and hash through IFileTransferClientObjectDetailsResult, storing the
 * sha1 argument as Hash unchanged, including null.
 */
using Autodesk.FileTransfer.Client.Contracts;

namespace Autodesk.FileTransfer.Client.Source
{
    internal sealed class FileTransferGetObjectDetailsResult : IFileTransferClientObjectDetailsResult
    {
        public long FileSize { get; }

        public string Hash { get; }

        public FileTransferGetObjectDetailsResult(long fileSize, string sha1)
        {
            FileSize = fileSize;
            Hash = sha1;
        }
    }
}
