using Autodesk.Forge.Dm.Client.Entities.Generic;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Bim360
{
    public class Bim360Project : Project
    {
        [JsonProperty("bimProjectType")]
        public string? BimProjectType { get; set; }
    }
}
