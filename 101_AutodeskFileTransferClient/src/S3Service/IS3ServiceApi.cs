using System.Threading;
using System.Threading.Tasks;
using Autodesk.FileTransfer.Client.S3Service.Requests;
using Autodesk.Http.Fluent;

namespace Autodesk.FileTransfer.Client.S3Service
{
    /// <summary>
    /// Part transfers to and from one signed storage URL.
    /// </summary>
    internal interface IS3ServiceApi
    {
        Task<StreamResponse> DownloadPart(DownloadPartRequest request, CancellationToken cancellationToken = default);

        Task<EmptyResponse> UploadPart(UploadPartRequest request, CancellationToken cancellationToken = default);
    }
}
