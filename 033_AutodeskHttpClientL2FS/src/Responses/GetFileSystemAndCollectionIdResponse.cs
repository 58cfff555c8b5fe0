/*
 * Copies the collection and filesystem identifiers from a deserialized response into read-only
 * properties, after Check.IsNotNull rejects a null source.
 */
using Autodesk.Extensions;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class GetFileSystemAndCollectionIdResponse
    {
        internal GetFileSystemAndCollectionIdResponse(JsonDeserialization.Responses.GetFileSystemAndCollectionIdResponse response)
        {
            Check.IsNotNull(response, nameof(response));

            CollectionId = response.CollectionId;
            FilesystemId = response.FilesystemId;
        }

        public string CollectionId { get; }

        public string FilesystemId { get; }
    }
}
