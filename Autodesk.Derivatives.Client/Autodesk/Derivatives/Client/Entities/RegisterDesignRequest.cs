using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Registers a design for translation; Force registers it again when it is already known.
    /// </summary>
    public class RegisterDesignRequest
    {
        [JsonProperty("acmSession")]
        public AcmSession? AcmSession { get; set; }

        [JsonProperty("force")]
        public bool Force { get; set; }

        [JsonProperty("body")]
        public RegisterDesignBody? Body { get; set; }
    }
}
