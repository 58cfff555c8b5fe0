using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// The gateway that serves a design's derivatives.
    /// </summary>
    public class ApigeeEndpoint
    {
        [JsonProperty("headers")]
        public EndpointHeaders? Headers { get; set; }
    }
}
