/*
 * Maps the JSON "self" property of a version's links.
 */
using Newtonsoft.Json;

namespace Autodesk.A360.Client.Entities
{
    public class VersionLinks
    {
        [JsonProperty("self")]
        public string Self { get; set; }
    }
}
