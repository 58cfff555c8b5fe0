using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// This type represents serialized data for a project node.
    /// </summary>
    internal sealed class ProjectMetaData : IProjectMetaData
    {
        /// <summary>
        /// Subject to be deserialized from JSON, so it should have a public constructor.
        /// </summary>
        [JsonConstructor]
        public ProjectMetaData(string hubId, string projectId, string originalProjectUrn)
        {
            // The constructor's parameter names must keep matching the property names, or Json.NET
            // cannot bind them when this is read back from the metadata envelope.
            HubId = hubId;
            ProjectId = projectId;
            OriginalProjectUrn = originalProjectUrn;
        }

        public string OriginalProjectUrn { get; }

        public string HubId { get; }

        public string ProjectId { get; }
    }
}
