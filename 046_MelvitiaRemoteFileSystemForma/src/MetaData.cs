/*
 * Wraps each node's metadata in a two-level JSON envelope. A Create method serializes the
 * node-specific payload to a string, stores it as Data beside a MetaDataFormat tag, and serializes
 * that envelope again, so Data is JSON text embedded as an escaped string. Deserialize reverses
 * only the outer layer. The caller then reads Format and calls the matching DeserializeXData
 * method to parse the inner payload.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// This is the serialization/deserialization base type for meta data.
    /// </summary>
    internal sealed class MetaData : IMetaData
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public MetaData(MetaDataFormat format, string data)
        {
            // Constructor parameter names match the property names, which is how Json.NET pairs
            // them when reading an envelope back; renaming either side stops stored envelopes from
            // round-tripping.
            Format = format;
            Data = data;
        }

        public MetaDataFormat Format { get; }

        public string Data { get; }

        /// <summary>
        /// Serializes this instance to JSON.
        /// </summary>
        private string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Deserializes the given JSON string to an instance of this type.
        /// </summary>
        public static IMetaData Deserialize(string metaData)
        {
            Check.IsNotNullOrWhitespace(metaData, nameof(metaData));

            // DeserializeObject yields null when the text is the JSON literal null, which this
            // call guards against, so callers receive a non-null envelope.
            return JsonConvert.DeserializeObject<MetaData>(metaData).GetNonNullOrThrow("result", nameof(Deserialize));
        }

        public IProjectMetaData DeserializeProjectData()
        {
            // Each inner reader rejects an empty or whitespace Data before parsing; none of them
            // compares Format, so the caller must pick the method that matches Format.
            Check.IsNotNullOrWhitespace(Data, nameof(Data));

            return JsonConvert.DeserializeObject<ProjectMetaData>(Data).GetNonNullOrThrow("result", nameof(DeserializeProjectData));
        }

        public IFileMetaData DeserializeFileData()
        {
            Check.IsNotNullOrWhitespace(Data, nameof(Data));

            return JsonConvert.DeserializeObject<FileMetaData>(Data).GetNonNullOrThrow("result", nameof(DeserializeFileData));
        }

        public IFolderMetaData DeserializeFolderData()
        {
            Check.IsNotNullOrWhitespace(Data, nameof(Data));

            return JsonConvert.DeserializeObject<FolderMetaData>(Data).GetNonNullOrThrow("result", nameof(DeserializeFolderData));
        }

        internal static string CreateRootMetaData()
        {
            // RootMetaData has no properties, so the payload is the text {} and the resulting
            // envelope differs from the hub one only in its Format tag.
            var rootMetaData = JsonConvert.SerializeObject(new RootMetaData());

            var metaData = new MetaData(MetaDataFormat.Root, rootMetaData);

            return metaData.Serialize();
        }

        internal static string CreateHubMetaData()
        {
            var hubMetaData = JsonConvert.SerializeObject(new HubMetaData());

            var metaData = new MetaData(MetaDataFormat.Hub, hubMetaData);

            return metaData.Serialize();
        }

        internal static string CreateProjectMetaData(string hubId, string projectId, string originalProjectUrn)
        {
            var projectMetaData = JsonConvert.SerializeObject(new ProjectMetaData(hubId, projectId, originalProjectUrn));

            var metaData = new MetaData(MetaDataFormat.Project, projectMetaData);

            return metaData.Serialize();
        }

        internal static string CreateFolderMetaData(string hubId, string projectId)
        {
            var folderMetaData = JsonConvert.SerializeObject(new FolderMetaData(hubId, projectId));

            var metaData = new MetaData(MetaDataFormat.Folder, folderMetaData);

            return metaData.Serialize();
        }

        internal static string CreateFileMetaData(string hubId, string projectId, string parentFolderUrn, string storageUrn, string name, string versionUrn)
        {
            var fileMetaData = JsonConvert.SerializeObject(new FileMetaData(hubId, projectId, parentFolderUrn, storageUrn, name, versionUrn));

            var metaData = new MetaData(MetaDataFormat.File, fileMetaData);

            return metaData.Serialize();
        }
    }
}
