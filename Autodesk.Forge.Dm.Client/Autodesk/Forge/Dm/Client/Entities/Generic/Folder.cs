using System;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    public class Folder : ForgeNamedNodeEntity
    {
        [JsonProperty("parentFolderUrn")]
        public ForgeDmUrn ParentFolderUrn { get; set; } = null!;

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("webView")]
        public Uri? WebView { get; set; }

        [JsonIgnore]
        public ForgeDmUrn Urn => ForgeDmUrn.FromString(Id);
    }
}
