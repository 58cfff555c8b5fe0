/*
 * Keeps the root folder id from a deserialized file system response, and uses an empty string when
 * TryGetRootFolderId gives null.
 */
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class RetrieveFileSystemResponse
    {
        internal RetrieveFileSystemResponse(JsonDeserialization.Responses.RetrieveFileSystemResponse src)
        {
            Check.IsNotNull(src, nameof(src));
            RootFolderId = src.TryGetRootFolderId() ?? string.Empty;
        }

        public string RootFolderId { get; }
    }
}
