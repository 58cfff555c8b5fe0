using System.Collections.Generic;
using Newtonsoft.Json;
using Autodesk.Derivatives.Client.Entities.DesignDescription;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// The design to register, with its description and the channel it is registered on.
    /// </summary>
    public class RegisterDesignBody
    {
        [JsonProperty("design")]
        public string? Design { get; set; }

        [JsonProperty("designDescription")]
        public DesignDescriptionRoot? DesignDescription { get; set; }

        [JsonProperty("channel")]
        public string? Channel { get; set; }

        [JsonProperty("registerType")]
        public RegisterType? RegisterType { get; set; }
    }
}
