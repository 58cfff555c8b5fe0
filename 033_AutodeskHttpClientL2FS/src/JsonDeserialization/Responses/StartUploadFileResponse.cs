/*
 * Holds what starting an upload returns: storage and upload ids, expiry times for the URLs and for
 * the upload itself, and the URLs.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal class StartUploadFileResponse
    {
        /// <summary>
        /// Nothing is checked. Expiry times the JSON omits become default DateTimeOffset, and
        /// missing urls become null, so callers must check before iterating.
        /// </summary>
        public StartUploadFileResponse(
            string storageId,
            string uploadId,
            DateTimeOffset urlExpiration,
            DateTimeOffset uploadExpiration,
            IEnumerable<string> urls
        )
        {
            StorageId = storageId;
            UploadId = uploadId;
            UrlExpiration = urlExpiration;
            UploadExpiration = uploadExpiration;
            Urls = urls;
        }

        public string StorageId { get; }

        public string UploadId { get; }

        public DateTimeOffset UrlExpiration { get; }

        public DateTimeOffset UploadExpiration { get; }

        public IEnumerable<string> Urls { get; }
    }
}
