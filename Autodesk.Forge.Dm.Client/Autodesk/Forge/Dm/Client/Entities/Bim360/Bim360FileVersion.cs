using Autodesk.Forge.Dm.Client.Entities.Generic;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Bim360
{
    public class Bim360FileVersion : Version
    {
        [JsonProperty("conformingStatus")]
        public string? ConformingStatus { get; set; }

        [JsonProperty("revisionDisplayLabel")]
        public int? RevisionDisplayLabel { get; set; }
    }
}
