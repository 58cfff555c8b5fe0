/*
 * Reads the collection and file system ids from a response whose JSON keys are "collection" and
 * "filesystem".
 */
using System;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal sealed class GetFileSystemAndCollectionIdResponse
    {
        /// <summary>
        /// Both ids are required, so if either key is missing, deserialization fails with
        /// ArgumentNullException.
        /// </summary>
        public GetFileSystemAndCollectionIdResponse(string collectionId, string filesystemId)
        {
            CollectionId = collectionId ?? throw new ArgumentNullException(nameof(collectionId));
            FilesystemId = filesystemId ?? throw new ArgumentNullException(nameof(filesystemId));
        }

        [JsonPropertyName("collection")]
        public string CollectionId { get; }

        [JsonPropertyName("filesystem")]
        public string FilesystemId { get; }
    }
}
