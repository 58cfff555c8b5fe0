using Newtonsoft.Json;

namespace Autodesk.JsonApi.Model
{
    /// <summary>
    /// One JSON:API error object.
    /// </summary>
    public class Error
    {
        [JsonProperty("status")]
        public string? Status { get; set; }

        [JsonProperty("code")]
        public string? ErrorCode { get; set; }

        [JsonProperty("title")]
        public string? Title { get; set; }

        [JsonProperty("detail")]
        public string? Detail { get; set; }
    }
}
