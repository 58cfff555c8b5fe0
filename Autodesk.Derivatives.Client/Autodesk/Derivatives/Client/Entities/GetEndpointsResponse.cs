using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Where a design's derivatives are served.
    /// </summary>
    public class GetEndpointsResponse
    {
        [JsonProperty("apigee")]
        public ApigeeEndpoint? Apigee { get; set; }
    }
}
