using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// One graph of a design: its objects, the objects it refers to and the ids of its roots.
    /// </summary>
    public class DesignGraph
    {
        [JsonProperty("creationDate")]
        public string? CreationDate { get; set; }

        [JsonProperty("creatingService")]
        public string? CreatingService { get; set; }

        [JsonProperty("rootIds")]
        public IEnumerable<int>? RootIds { get; set; }

        [JsonProperty("designObjects")]
        public IEnumerable<DesignObject>? DesignObjects { get; set; }

        [JsonProperty("designObjectRefs")]
        public IEnumerable<DesignObject>? DesignObjectRefs { get; set; }
    }
}
