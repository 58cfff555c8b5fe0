/*
 * Maps an object-details JSON response. Every field except sha1 carries Required.Always, so
 * deserialization fails when any of them is missing. The constructor also null-checks the five
 * required strings.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{
    internal sealed class GetObjectDetailsResponse
    {
        [JsonProperty("bucketKey", Required = Required.Always)]
        public string BucketKey { get; }

        [JsonProperty("objectId", Required = Required.Always)]
        public string ObjectId { get; }

        [JsonProperty("objectKey", Required = Required.Always)]
        public string ObjectKey { get; }

        /// <summary>
        /// This is the only optional field. It may be missing or null, and the constructor leaves
        /// it unchecked.
        /// </summary>
        [JsonProperty("sha1", Required = Required.Default)]
        public string Sha1 { get; }

        /// <summary>
        /// Size is required but has no range check here, so any long the JSON holds is accepted.
        /// </summary>
        [JsonProperty("size", Required = Required.Always)]
        public long Size { get; }

        [JsonProperty("contentType", Required = Required.Always)]
        public string ContentType { get; }

        [JsonProperty("location", Required = Required.Always)]
        public string Location { get; }

        [JsonConstructor]
        public GetObjectDetailsResponse(string bucketKey, string objectId, string objectKey, string sha1, long size, string contentType, string location)
        {
            Check.IsNotNull(bucketKey, nameof(bucketKey));
            Check.IsNotNull(objectId, nameof(objectId));
            Check.IsNotNull(objectKey, nameof(objectKey));
            Check.IsNotNull(contentType, nameof(contentType));
            Check.IsNotNull(location, nameof(location));

            BucketKey = bucketKey;
            ObjectId = objectId;
            ObjectKey = objectKey;
            Sha1 = sha1;
            Size = size;
            ContentType = contentType;
            Location = location;
        }
    }
}
