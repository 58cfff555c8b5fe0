/*
 * Reads a file system description down to its root folder id, through nested $value, components
 * and rootFolderId objects.
 */
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses
{
    internal sealed class RetrieveFileSystemResponse
    {
        /// <summary>
        /// No level of this chain is required, so any object the JSON omits arrives as null.
        /// </summary>
        public RetrieveFileSystemResponse(RetrieveFileSystemValue value)
        {
            Value = value;
        }

        [JsonPropertyName("$value")]
        public RetrieveFileSystemValue Value { get; }

        /// <summary>
        /// Uses null-conditional access at each step, so it returns null rather than throwing when
        /// any level or the id is missing. Callers must therefore handle a null root id.
        /// </summary>
        public string TryGetRootFolderId()
        {
            return Value?.Components?.RootFolderId?.Id;
        }
    }

    internal sealed class RetrieveFileSystemValue
    {
        public RetrieveFileSystemValue(RetrieveFileSystemComponents components)
        {
            Components = components;
        }

        public RetrieveFileSystemComponents Components { get; }
    }

    internal sealed class RetrieveFileSystemComponents
    {
        public RetrieveFileSystemComponents(RetrieveFileSystemRootFolderId rootFolderId)
        {
            RootFolderId = rootFolderId;
        }

        public RetrieveFileSystemRootFolderId RootFolderId { get; }
    }

    internal sealed class RetrieveFileSystemRootFolderId
    {
        public RetrieveFileSystemRootFolderId(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
