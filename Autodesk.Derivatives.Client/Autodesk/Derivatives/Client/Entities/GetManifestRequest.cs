using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Asks for a design's manifest: the tree of its derivatives.
    /// </summary>
    public class GetManifestRequest
    {
        [JsonProperty("urn")]
        public string? Urn { get; set; }
    }
}
