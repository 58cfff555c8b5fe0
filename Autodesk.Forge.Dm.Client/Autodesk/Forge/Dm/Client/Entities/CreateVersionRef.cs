using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities
{
    /// <summary>
    /// A reference from a version being created to another version.
    /// </summary>
    public class CreateVersionRef
    {
        [JsonProperty("resourceUrn")]
        public ForgeDmUrn ResourceUrn { get; set; } = null!;

        [JsonProperty("extension")]
        public RequestExtension Extension { get; set; } = null!;
    }
}
