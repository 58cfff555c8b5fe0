/*
 * Describes one part listed in a failure response. Part and status are required in the JSON and
 * checked in the constructor, while size and eTag may be absent and are then null. All four
 * properties have private getters.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses.Attributes
{
    internal class PostSignedS3UploadUrlsPart
    {
        [JsonProperty("part", Required = Required.Always)]
        private int Part { get; }

        [JsonProperty("status", Required = Required.Always)]
        private string Status { get; }

        [JsonProperty("size", Required = Required.Default)]
        private long? Size { get; }

        [JsonProperty("eTag", Required = Required.Default)]
        private string ETag { get; }

        [JsonConstructor]
        public PostSignedS3UploadUrlsPart(int part, string status, long? size, string eTag)
        {
            Check.IsPositive(part, nameof(part));
            Check.IsNotNull(status, nameof(status));

            Part = part;
            Status = status;
            Size = size;
            ETag = eTag;
        }
    }
}
