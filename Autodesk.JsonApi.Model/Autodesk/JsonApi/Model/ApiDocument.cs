using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.JsonApi.Model
{
    /// <summary>
    /// A JSON:API document: primary data (one resource or a list), included resources and errors.
    /// </summary>
    public class ApiDocument
    {
        [JsonProperty("data")]
        public JToken? Data { get; set; }

        [JsonProperty("included")]
        public List<ApiResource> Included { get; set; } = new List<ApiResource>();

        [JsonProperty("errors")]
        public List<Error> Errors { get; set; } = new List<Error>();

        [JsonProperty("links")]
        public JObject? Links { get; set; }

        /// <summary>
        /// The primary data as resources: none for null data, one for an object, all for an array.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyList<ApiResource> Resources
        {
            get
            {
                if (Data == null || Data.Type == JTokenType.Null)
                {
                    return new ApiResource[0];
                }
                if (Data is JArray array)
                {
                    return array.Select(t => t.ToObject<ApiResource>()!).ToList();
                }
                return new[] { Data.ToObject<ApiResource>()! };
            }
        }

        public static ApiDocument Parse(string json)
        {
            return JsonConvert.DeserializeObject<ApiDocument>(json) ?? new ApiDocument();
        }
    }
}
