using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities.DesignDescription
{
    /// <summary>
    /// The document that describes a design: its name, its format version and the description.
    /// </summary>
    public class DesignDescriptionRoot
    {
        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("version")]
        public string? Version { get; set; }

        [JsonProperty("designDescription")]
        public DesignDescription? DesignDescription { get; set; }
    }
}
