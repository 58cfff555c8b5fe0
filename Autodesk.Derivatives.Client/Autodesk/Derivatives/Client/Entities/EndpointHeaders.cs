using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Headers that route a design's calls, with the region that serves it.
    /// </summary>
    public class EndpointHeaders
    {
        [JsonProperty("region")]
        public string? Region { get; set; }
    }
}
