/*
 * Turns the deserialized URL string into a Uri, and a malformed or relative string makes the
 * constructor throw.
 */
using System;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public class GetDownloadUrlResponse
    {
        internal GetDownloadUrlResponse(JsonDeserialization.Responses.GetDownloadUrlResponse response)
        {
            DownloadUrl = new Uri(response.Url);
        }

        public Uri DownloadUrl { get; }
    }
}
