/*
 * Maps a version's JSON "project", "item" and "createdBy" entries, each a ToOneRelationship with
 * links and one identifier.
 */
using Newtonsoft.Json;

namespace Autodesk.A360.Client.Entities
{
    public class VersionRelationships
    {
        [JsonProperty("project")]
        public ToOneRelationship Project { get; set; }
        [JsonProperty("item")]
        public ToOneRelationship Item { get; set; }
        [JsonProperty("createdBy")]
        public ToOneRelationship CreatedBy { get; set; }
    }
}
