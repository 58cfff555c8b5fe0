using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    public class Version : ForgeNamedNodeEntity
    {
        /// <summary>The storage object's URN, or null when the version has no stored content.</summary>
        [JsonProperty("storageId")]
        public string? StorageId { get; set; }

        [JsonProperty("storageSize")]
        public long? StorageSize { get; set; }

        [JsonProperty("versionNumber")]
        public int VersionNumber { get; set; }

        [JsonProperty("itemUrn")]
        public ForgeDmUrn ItemUrn { get; set; } = null!;

        [JsonIgnore]
        public ForgeDmUrn Urn => ForgeDmUrn.FromString(Id);
    }
}
