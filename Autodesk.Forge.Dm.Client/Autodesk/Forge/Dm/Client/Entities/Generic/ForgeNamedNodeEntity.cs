using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Generic
{
    public class ForgeNamedNodeEntity : ForgeNodeEntity
    {
        [JsonProperty("name")]
        public string Name { get; set; } = "";
    }
}
