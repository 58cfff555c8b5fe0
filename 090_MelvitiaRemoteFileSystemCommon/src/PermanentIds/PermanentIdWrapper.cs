using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>A permanent id with its kind ("urn:pid:file:1", "urn:pid:folder:1", "urn:pid:project:1").</summary>
    public class PermanentIdWrapper
    {
        [JsonProperty("type")]
        public string? Type { get; set; }

        [JsonProperty("pid")]
        public BasePermanentId? PId { get; set; }
    }
}
