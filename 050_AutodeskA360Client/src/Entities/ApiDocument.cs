using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.A360.Client.Entities
{
    public class ApiDocument<R, L> : ApiDocument<R, L, JArray, JObject>
        where R : class
        where L : class
    {
    }

    public class ApiDocument<R, L, I> : ApiDocument<R, L, I, JObject>
        where R : class
        where L : class
        where I : class
    {
    }

    public class ApiDocument<R, L, I, M> 
        where R : class 
        where L : class 
        where I : class 
        where M : class 
    {
        [JsonProperty("data")]
        public R Resources { get; set; }

        [JsonProperty("links")]
        public L Links { get; set; }

        [JsonProperty("included")]
        public I Included { get; set; }

        [JsonProperty("meta")]
        public M Metadata { get; set; }

        /// <summary>
        /// Each new instance starts with version "1.0", so a written document carries a jsonapi
        /// member even when the caller never sets one.
        /// </summary>
        [JsonProperty("jsonapi")]
        public JsonApi JsonApi { get; set; } = new JsonApi{Version = "1.0"};

        /// <summary>
        /// JsonIgnore keeps this flag out of both reading and writing, so it stays true unless code
        /// assigns it.
        /// </summary>
        [JsonIgnore]
        public bool IsCollection { get; set; } = true;
    }

    public class JsonApi
    {
        [JsonProperty("version")]
        public Maybe<string> Version { get; set; }

        [JsonProperty("meta")]
        public JObject Metadata { get; set; }
    }
}
