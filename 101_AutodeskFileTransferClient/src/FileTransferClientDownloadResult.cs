/*
 * Holds the result of a download: the Content-Disposition from the first part and the lowercase
 * hex SHA1 of the bytes written.
 */
using Autodesk.FileTransfer.Client.Contracts;
using System.Net.Http.Headers;

namespace Autodesk.FileTransfer.Client
{
    internal class FileTransferClientDownloadResult : IFileTransferClientDownloadResult
    {
        public ContentDispositionHeaderValue Metadata { get; }

        public string Hash { get; }

        public FileTransferClientDownloadResult(ContentDispositionHeaderValue metaData, string hash)
        {
            Metadata = metaData;
            Hash = hash;
        }
    }
}
