using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.JsonApi.Model
{
    /// <summary>
    /// One JSON:API resource object.
    /// </summary>
    public class ApiResource
    {
        [JsonProperty("type")]
        public string Type { get; set; } = "";

        [JsonProperty("id")]
        public string Id { get; set; } = "";

        [JsonProperty("attributes")]
        public JObject? Attributes { get; set; }

        [JsonProperty("relationships")]
        public JObject? Relationships { get; set; }

        [JsonProperty("meta")]
        public JObject? Meta { get; set; }
    }
}
