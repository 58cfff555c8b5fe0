using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// Data kept about the reference to one object.
    /// </summary>
    public class Relationship
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("metadata")]
        public JObject? Metadata { get; set; }
    }
}
