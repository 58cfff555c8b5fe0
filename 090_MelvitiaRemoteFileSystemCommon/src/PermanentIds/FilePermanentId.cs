using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>The permanent id of a file: its lineage and the version it was made from.</summary>
    public sealed class FilePermanentId : BasePermanentId
    {
        [JsonProperty("fileUrn")]
        public string? FileUrn { get; set; }

        [JsonProperty("createdVersionUrn")]
        public string? CreatedVersionUrn { get; set; }
    }
}
