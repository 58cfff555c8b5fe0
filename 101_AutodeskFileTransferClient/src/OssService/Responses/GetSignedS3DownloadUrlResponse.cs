/*
 * Maps a signed download URL response: a status, the URL, content headers under params, the size
 * and an optional sha1.
 */
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.OssService.Responses.Attributes;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{
    internal class GetSignedS3DownloadUrlResponse
    {
        [JsonProperty("status", Required = Required.Always)]
        public string Status { get; }

        [JsonProperty("url", Required = Required.Always)]
        public string Url { get; }

        [JsonProperty("params", Required = Required.Always)]
        public GetSignedS3DownloadUrlResponseParams SignedS3DwonloadUrlResponseParams { get; }

        [JsonProperty("size", Required = Required.Always)]
        public long Size { get; }

        /// <summary>
        /// This is optional and unchecked, so it is null when the response omits it.
        /// </summary>
        [JsonProperty("sha1", Required = Required.Default)]
        public string Sha1 { get; }

        [JsonConstructor]
        public GetSignedS3DownloadUrlResponse(
            string status,
            string url,
            GetSignedS3DownloadUrlResponseParams @params,
            long size,
            string sha1)
        {
            // Size and sha1 are not checked, and the three reference values that Required.Always
            // already demands are null-checked again.
            Check.IsNotNull(status, nameof(status));
            Check.IsNotNull(url, nameof(url));
            Check.IsNotNull(@params, nameof(@params));

            Status = status;
            Url = url;
            SignedS3DwonloadUrlResponseParams = @params;
            Size = size;
            Sha1 = sha1;
        }
    }
}
