/*
 * Reads ShareVersion's result; only the JSON "meta.link" value is kept, in Meta.Link.
 */
using Newtonsoft.Json;

namespace Autodesk.A360.Client.Entities
{
    public class Meta
    {
        [JsonProperty("link")]
        public string Link;
    }

    public class ShareVersionResponse
    {
        [JsonProperty("meta")]
        public Meta Meta;
    }
}
