using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Asks where a design's derivatives are served.
    /// </summary>
    public class GetEndpointsRequest
    {
        [JsonProperty("urn")]
        public string? Urn { get; set; }
    }
}
