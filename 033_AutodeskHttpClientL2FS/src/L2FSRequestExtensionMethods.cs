/*
 * Adds route-building helpers for L2FS requests: one builds the collection and filesystem prefix
 * from a request's context, and the other appends any number of path segments in order.
 */
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.L2FS.Requests;
using FluentHttpClient;

namespace Autodesk.HttpClient.L2FS
{
    internal static class L2FSRequestExtensionMethods
    {
        public static RestRequestBuilder UsingFileSystemUrlRoute(this RestRequestBuilder builder, IL2FSRequestWithContext request, string appendix = null)
        {
            // An appendix is joined with ":" instead of forming a new segment: with FileSystemId
            // "fs1" and appendix "sync", the route is
            // collections/{CollectionId}/filesystems/fs1:sync.
            string fileSystemId = appendix is not null ? request.Context.FileSystemId + ":" + appendix : request.Context.FileSystemId;
            return builder.UsingRouteParts("collections", $"{request.Context.CollectionId}", "filesystems", $"{fileSystemId}");
        }

        /// <summary>
        /// Adds each part as its own route segment, in array order; with no parts the builder is
        /// returned unchanged.
        /// </summary>
        public static RestRequestBuilder UsingRouteParts(this RestRequestBuilder builder, params string[] routeParts)
        {
            foreach (string route in routeParts)
            {
                builder.UsingRoutePart(route);
            }

            return builder;
        }
    }
}
