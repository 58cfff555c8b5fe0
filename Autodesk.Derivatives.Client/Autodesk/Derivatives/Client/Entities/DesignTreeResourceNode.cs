using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// A manifest node that is a downloadable resource.
    /// </summary>
    public class DesignTreeResourceNode : DesignTreeNode
    {
        [JsonProperty("urn")]
        public string? Urn { get; set; }

        [JsonProperty("mime")]
        public string? Mime { get; set; }
    }
}
