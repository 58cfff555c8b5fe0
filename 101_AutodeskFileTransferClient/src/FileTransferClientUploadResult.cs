/*
 * Holds the result of an upload, carrying only the Content-Disposition metadata passed to its
 * constructor.
 */
using Autodesk.FileTransfer.Client.Contracts;
using System.Net.Http.Headers;

namespace Autodesk.FileTransfer.Client
{
    internal class FileTransferClientUploadResult : IFileTransferClientUploadResult
    {
        public ContentDispositionHeaderValue Metadata { get; }

        public FileTransferClientUploadResult(ContentDispositionHeaderValue metaData)
        {
            Metadata = metaData;
        }
    }
}
