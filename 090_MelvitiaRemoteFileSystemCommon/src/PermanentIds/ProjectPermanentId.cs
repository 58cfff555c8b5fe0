using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>The permanent id of a project: its root folder.</summary>
    public sealed class ProjectPermanentId : BasePermanentId
    {
        [JsonProperty("rootFolderUrn")]
        public string? RootFolderUrn { get; set; }
    }
}
