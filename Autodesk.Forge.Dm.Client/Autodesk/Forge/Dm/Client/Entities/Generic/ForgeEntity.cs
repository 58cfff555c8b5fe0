using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    /// <summary>
    /// Any data-management entity: its id, its JSON:API type and its extension type.
    /// </summary>
    public class ForgeEntity
    {
        [JsonProperty("id")]
        public string Id { get; set; } = "";

        [JsonProperty("type")]
        public string Type { get; set; } = "";

        [JsonProperty("extensionType")]
        public string? ExtensionType { get; set; }
    }
}
