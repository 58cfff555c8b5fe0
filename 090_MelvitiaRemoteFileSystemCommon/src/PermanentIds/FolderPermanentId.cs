using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>The permanent id of a folder.</summary>
    public sealed class FolderPermanentId : BasePermanentId
    {
        [JsonProperty("folderUrn")]
        public string? FolderUrn { get; set; }
    }
}
