using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// A design: its id, its current version and its graphs of design objects.
    /// </summary>
    public class DesignDescription
    {
        [JsonProperty("id")]
        public string? Id { get; set; }

        [JsonProperty("currentVersion")]
        public string? CurrentVersion { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("designGraphs")]
        public IEnumerable<DesignGraph>? DesignGraphs { get; set; }
    }
}
