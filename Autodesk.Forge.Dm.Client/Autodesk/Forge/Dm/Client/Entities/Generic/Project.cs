using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    public class Project : ForgeNamedNodeEntity
    {
        /// <summary>The project's root folder; null when the service gives none.</summary>
        [JsonProperty("rootFolderUrn")]
        public ForgeDmUrn? RootFolderUrn { get; set; }

        [JsonProperty("webView")]
        public string? WebView { get; set; }

        [JsonProperty("scopes")]
        public List<string> Scopes { get; set; } = new List<string>();
    }
}
