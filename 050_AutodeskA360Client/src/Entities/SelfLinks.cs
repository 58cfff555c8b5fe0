/*
 * Maps the JSON "self" property to Self, a link string.
 */
using Newtonsoft.Json;

namespace Autodesk.A360.Client.Entities
{
    public class SelfLinks
    {
        [JsonProperty("self")]
        public string Self { get; set; }
    }
}
