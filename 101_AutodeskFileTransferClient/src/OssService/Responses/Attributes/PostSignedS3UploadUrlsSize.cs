/*
 * Pairs the expected and detected sizes that the upload-URLs failure response carries under size.
 * Both keys are required, and neither value is range-checked.
 */
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses.Attributes
{
    internal class PostSignedS3UploadUrlsSize
    {
        [JsonProperty("expected", Required = Required.Always)]
        public long Expected { get; }

        [JsonProperty("detected", Required = Required.Always)]
        public long Detected { get; }

        [JsonConstructor]
        public PostSignedS3UploadUrlsSize(long expected, long detected)
        {
            Expected = expected;
            Detected = detected;
        }
    }
}
