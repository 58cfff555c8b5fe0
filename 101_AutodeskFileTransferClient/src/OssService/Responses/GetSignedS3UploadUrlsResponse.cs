/*
 * Maps the response that hands out a batch of signed upload URLs, together with the upload key and
 * two expiration timestamps that Newtonsoft parses into DateTime.
 */
using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Autodesk.FileTransfer.Client.OssService.Responses
{

    internal class GetSignedS3UploadUrlsResponse
    {
        [JsonProperty("uploadKey", Required = Required.Always)]
        public string UploadKey { get; }

        [JsonProperty("uploadExpiration", Required = Required.Always)]
        public DateTime UploadExpiration { get; }

        [JsonProperty("urlExpiration", Required = Required.Always)]
        public DateTime UrlExpiration { get; }

        /// <summary>
        /// The list must be present and non-null, but an empty list passes every check here.
        /// </summary>
        [JsonProperty("urls", Required = Required.Always)]
        public List<string> Urls { get; }

        [JsonConstructor]
        public GetSignedS3UploadUrlsResponse(
            string uploadKey,
            DateTime uploadExpiration,
            DateTime urlExpiration,
            List<string> urls)
        {
            Check.IsNotNull(uploadKey, nameof(uploadKey));
            Check.IsNotNull(uploadExpiration, nameof(uploadExpiration));
            Check.IsNotNull(urlExpiration, nameof(urlExpiration));
            Check.IsNotNull(urls, nameof(urls));

            UploadKey = uploadKey;
            UploadExpiration = uploadExpiration;
            UrlExpiration = urlExpiration;
            Urls = urls;
        }
    }
}
