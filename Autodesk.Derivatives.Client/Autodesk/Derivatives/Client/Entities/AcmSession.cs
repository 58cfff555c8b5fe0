using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// The access-control session a request is checked in: the namespace and whether group membership counts.
    /// </summary>
    public class AcmSession
    {
        [JsonProperty("namespace")]
        public string? Namespace { get; set; }

        [JsonProperty("checkGroups")]
        public bool CheckGroups { get; set; }
    }
}
