using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Asks for one derivative's content.
    /// </summary>
    public class GetDerivativeContentRequest
    {
        [JsonProperty("acmSession")]
        public AcmSession? AcmSession { get; set; }

        [JsonProperty("urn")]
        public string? Urn { get; set; }
    }
}
