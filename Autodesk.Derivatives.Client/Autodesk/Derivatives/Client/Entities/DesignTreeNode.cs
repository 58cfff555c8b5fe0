using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// A node of a manifest: its role and status, and its children.
    /// </summary>
    [JsonConverter(typeof(DesignTreeNodeJsonConverter))]
    public class DesignTreeNode
    {
        [JsonProperty("type")]
        public string? Type { get; set; }

        [JsonProperty("role")]
        public string? Role { get; set; }

        [JsonProperty("status")]
        public string? Status { get; set; }

        [JsonProperty("children")]
        public List<DesignTreeNode> Children { get; set; } = new List<DesignTreeNode>();
    }
}
