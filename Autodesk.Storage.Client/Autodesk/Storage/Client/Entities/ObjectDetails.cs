using Newtonsoft.Json;

namespace Autodesk.Storage.Client.Entities
{
    public class ObjectDetails
    {
        [JsonProperty("bucketKey")]
        public string BucketKey { get; set; } = "";

        [JsonProperty("objectKey")]
        public string ObjectKey { get; set; } = "";

        [JsonProperty("objectId")]
        public string? ObjectId { get; set; }

        [JsonProperty("sha1")]
        public string? Sha1 { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("contentType")]
        public string? ContentType { get; set; }
    }
}
