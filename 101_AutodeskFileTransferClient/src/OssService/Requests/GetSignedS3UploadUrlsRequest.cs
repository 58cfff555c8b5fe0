/*
 * Carries the parameters for asking for a batch of signed upload URLs: a part count, a first part
 * number and an upload key, on top of the base timeout and request ID.
 */
using Autodesk.Extensions;
using System;

namespace Autodesk.FileTransfer.Client.OssService.Requests
{
    internal class GetSignedS3UploadUrlsRequest : OssBaseRequest
    {
        public GetSignedS3UploadUrlsRequest(
            long numParts,
            int firstPart,
            string uploadKey,
            TimeSpan timeout,
            string requestId)
            : base(timeout, requestId)
        {
            Check.IsPositive(numParts, nameof(numParts));
            Check.IsPositive(firstPart, nameof(firstPart));

            NumParts = numParts;
            FirstPart = firstPart;
            // uploadKey is stored without any check, unlike the two part values above.
            UploadKey = uploadKey;
        }

        public long NumParts { get; }

        public int FirstPart { get; }

        public string UploadKey { get; }
    }
}
