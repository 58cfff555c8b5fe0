/*
 * Holds the content type and content disposition found under params in a signed download URL
 * response. Required.Always makes deserialization fail if either JSON key is missing or null, and
 * the constructor null-checks both again.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses.Attributes
{
    internal class GetSignedS3DownloadUrlResponseParams
    {
        [JsonProperty("content-type", Required = Required.Always)]
        public string ContentType { get; }

        [JsonProperty("content-disposition", Required = Required.Always)]
        public string ContentDisposition { get; }

        [JsonConstructor]
        public GetSignedS3DownloadUrlResponseParams(string contentType, string contentDisposition)
        {
            Check.IsNotNull(contentType, nameof(contentType));
            Check.IsNotNull(contentDisposition, nameof(contentDisposition));

            ContentType = contentType;
            ContentDisposition = contentDisposition;
        }
    }
}
