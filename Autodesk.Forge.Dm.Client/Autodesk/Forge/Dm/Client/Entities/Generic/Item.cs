using System;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    /// <summary>
    /// A file entry, with its newest version and its reservation (lock) state.
    /// </summary>
    public class Item : ForgeNodeEntity
    {
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("tipVersion")]
        public Version TipVersion { get; set; } = null!;

        [JsonProperty("parentFolderUrn")]
        public ForgeDmUrn ParentFolderUrn { get; set; } = null!;

        [JsonProperty("reserved")]
        public bool Reserved { get; set; }

        [JsonProperty("reservedTime")]
        public DateTimeOffset? ReservedTime { get; set; }

        [JsonProperty("reservedUserId")]
        public string? ReservedUserId { get; set; }

        [JsonProperty("reservedUserName")]
        public string? ReservedUserName { get; set; }

        [JsonProperty("webView")]
        public Uri? WebView { get; set; }

        [JsonIgnore]
        public ForgeDmUrn Urn => ForgeDmUrn.FromString(Id);
    }
}
