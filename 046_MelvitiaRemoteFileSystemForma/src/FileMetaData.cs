using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// This type represents serialized data for a file node.
    /// </summary>
    internal sealed class FileMetaData : IFileMetaData
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public FileMetaData(string hubId, string projectId, string parentFolderUrn, string storageUrn, string name, string versionUrn)
        {
            // The parameter names must keep matching the property names so the JsonConstructor can
            // bind each JSON field to the right value on deserialization.
            HubId = hubId;
            ProjectId = projectId;
            ParentFolderUrn = parentFolderUrn;
            StorageUrn = storageUrn;
            Name = name;
            VersionUrn = versionUrn;
        }

        public string HubId { get; }

        public string ProjectId { get; }

        public string ParentFolderUrn { get; }

        public string Name { get; }

        public string StorageUrn { get; }

        public string VersionUrn { get; }
    }
}
