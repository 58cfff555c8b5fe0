using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Forge.Dm.Client.Entities
{
    /// <summary>
    /// The extension type and schema version given to an entity being created.
    /// </summary>
    public sealed class RequestExtension
    {
        public RequestExtension(string type, string version)
        {
            Type = type;
            Version = version;
        }

        [JsonProperty("type")]
        public string Type { get; }

        [JsonProperty("version")]
        public string Version { get; }

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Data { get; set; }
    }
}
