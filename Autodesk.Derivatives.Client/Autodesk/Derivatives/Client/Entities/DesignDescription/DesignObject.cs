using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// One file of a design, where it sits and what it refers to.
    /// </summary>
    public class DesignObject
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("about")]
        public string? About { get; set; }

        [JsonProperty("lineage")]
        public string? Lineage { get; set; }

        [JsonProperty("from")]
        public string? From { get; set; }

        [JsonProperty("relativePath")]
        public string? RelativePath { get; set; }

        [JsonProperty("downloadAs")]
        public string? DownloadAs { get; set; }

        [JsonProperty("friendlyName")]
        public string? FriendlyName { get; set; }

        [JsonProperty("displayName")]
        public string? DisplayName { get; set; }

        [JsonProperty("rootFile")]
        public string? RootFile { get; set; }

        [JsonProperty("contentType")]
        public string? ContentType { get; set; }

        [JsonProperty("zipped")]
        public bool Zipped { get; set; }

        [JsonProperty("shareInfo")]
        public JObject? ShareInfo { get; set; }

        [JsonProperty("metadata")]
        public JObject? Metadata { get; set; }

        [JsonProperty("references")]
        public IEnumerable<Reference>? References { get; set; }
    }
}
