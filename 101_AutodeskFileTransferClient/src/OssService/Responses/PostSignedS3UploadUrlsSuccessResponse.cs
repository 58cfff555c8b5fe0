/*
 * Maps the success shape of the upload-URLs response. Every field is required by the JSON
 * attributes, and the constructor adds no checks. Size is a long, which matches the marshaller's
 * rule that an integer size means success.
 */
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{
    internal class PostSignedS3UploadUrlsSuccessResponse
    {
        [JsonProperty("bucketKey", Required = Required.Always)]
        public string BucketKey { get; }

        [JsonProperty("objectId", Required = Required.Always)]
        public string ObjectId { get; }

        [JsonProperty("objectKey", Required = Required.Always)]
        public string ObjectKey { get; }

        [JsonProperty("size", Required = Required.Always)]
        public long Size { get; }

        [JsonProperty("contentType", Required = Required.Always)]
        public string ContentType { get; }

        [JsonProperty("location", Required = Required.Always)]
        public string Location { get; }

        [JsonConstructor]
        public PostSignedS3UploadUrlsSuccessResponse(string bucketKey, string objectId, string objectKey, long size,
            string contentType, string location)
        {
            BucketKey = bucketKey;
            ObjectId = objectId;
            ObjectKey = objectKey;
            Size = size;
            ContentType = contentType;
            Location = location;
        }
    }
}
