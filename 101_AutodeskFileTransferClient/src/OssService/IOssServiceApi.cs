using System.Threading;
using System.Threading.Tasks;
using Autodesk.FileTransfer.Client.OssService.Requests;
using Autodesk.FileTransfer.Client.OssService.Responses;
using Autodesk.Http.Fluent;

namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// The object storage service's signed-URL routes for one object.
    /// </summary>
    internal interface IOssServiceApi
    {
        Task<JsonResponse<GetSignedS3DownloadUrlResponse>> GetSignedS3DownloadUrl(GetSignedS3DownloadUrlRequest request, CancellationToken cancellationToken = default);

        Task<JsonResponse<GetSignedS3UploadUrlsResponse>> GetSignedS3UploadUrls(GetSignedS3UploadUrlsRequest request, CancellationToken cancellationToken = default);

        Task<JsonResponse<PostSignedS3UploadUrlsResponse>> PostSignedS3UploadUrls(PostSignedS3UploadUrlsRequest request, CancellationToken cancellationToken = default);

        Task<JsonResponse<GetObjectDetailsResponse>> GetObjectDetails(GetObjectDetailsRequest request, CancellationToken cancellationToken = default);
    }
}
