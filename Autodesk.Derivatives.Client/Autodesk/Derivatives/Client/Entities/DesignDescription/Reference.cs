using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// References of one type from a design object to others, by their ids.
    /// </summary>
    public class Reference
    {
        [JsonProperty("type")]
        public string? Type { get; set; }

        [JsonProperty("ids")]
        public IEnumerable<int>? Ids { get; set; }

        [JsonProperty("relationships")]
        public IEnumerable<Relationship>? Relationships { get; set; }
    }
}
