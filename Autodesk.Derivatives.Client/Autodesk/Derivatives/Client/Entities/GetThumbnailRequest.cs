using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// Asks for a design's thumbnail at a size.
    /// </summary>
    public class GetThumbnailRequest
    {
        [JsonProperty("urn")]
        public string? Urn { get; set; }

        [JsonProperty("width")]
        public int? Width { get; set; }

        [JsonProperty("height")]
        public int? Height { get; set; }
    }
}
