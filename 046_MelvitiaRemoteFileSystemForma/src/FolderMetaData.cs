using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// This type represents serialized data for a folder node.
    /// </summary>
    internal sealed class FolderMetaData : IFolderMetaData
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public FolderMetaData(string hubId, string projectId)
        {
            // Parameter names mirror the property names so the JsonConstructor can bind the stored
            // JSON on deserialization.
            HubId = hubId;
            ProjectId = projectId;
        }

        public string HubId { get; }

        public string ProjectId { get; }
    }
}
