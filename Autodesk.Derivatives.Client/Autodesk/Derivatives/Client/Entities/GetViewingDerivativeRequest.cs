using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Asks for a viewing derivative of a design, as a package when Package is set.
    /// </summary>
    public class GetViewingDerivativeRequest
    {
        [JsonProperty("urn")]
        public string? Urn { get; set; }

        [JsonProperty("derivativeUrn")]
        public string? DerivativeUrn { get; set; }

        [JsonProperty("package")]
        public bool Package { get; set; }
    }
}
