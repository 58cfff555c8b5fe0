/*
 * Carries the upload key and total size to send as the JSON body under uploadKey and size, along
 * with the base timeout and request ID.
 */
using System;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Requests
{
    internal class PostSignedS3UploadUrlsRequest : OssBaseRequest
    {
        [JsonConstructor]
        public PostSignedS3UploadUrlsRequest(string uploadKey, long size, TimeSpan timeout, string requestId)
            : base(timeout, requestId)
        {
            Check.IsNotNull(uploadKey, nameof(uploadKey));
            // Size uses IsPositiveOrZero, whereas the part values in GetSignedS3UploadUrlsRequest
            // use IsPositive.
            Check.IsPositiveOrZero(size, nameof(size));

            UploadKey = uploadKey;
            Size = size;
        }

        [JsonProperty("uploadKey")]
        public string UploadKey { get; }

        [JsonProperty("size")]
        public long Size { get; }
    }
}
