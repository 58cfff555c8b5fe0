/*
 * Copies the storage id, upload id, both expiry times and the upload URLs from a deserialized
 * start-upload response.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class StartUploadFileResponse
    {
        internal StartUploadFileResponse(JsonDeserialization.Responses.StartUploadFileResponse startUploadFileResponse)
        {
            // There is no null check, so a null argument throws on this first read.
            StorageId = startUploadFileResponse.StorageId;
            UploadId = startUploadFileResponse.UploadId;
            UrlExpiration = startUploadFileResponse.UrlExpiration;
            UploadExpiration = startUploadFileResponse.UploadExpiration;
            // Urls refers to the source's own sequence object rather than a copy.
            Urls = startUploadFileResponse.Urls;
        }

        public string StorageId { get; }

        public string UploadId { get; }

        public DateTimeOffset UrlExpiration { get; }

        public DateTimeOffset UploadExpiration { get; }

        public IEnumerable<string> Urls { get; }
    }
}
