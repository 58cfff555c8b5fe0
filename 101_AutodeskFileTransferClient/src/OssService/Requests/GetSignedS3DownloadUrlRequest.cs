/*
 * Request for a signed download URL that adds nothing to the base timeout and request ID.
 */
using System;

namespace Autodesk.FileTransfer.Client.OssService.Requests
{
    internal class GetSignedS3DownloadUrlRequest : OssBaseRequest
    {
        public GetSignedS3DownloadUrlRequest(TimeSpan timeout, string requestId)
            : base(timeout, requestId) { }
    }
}
