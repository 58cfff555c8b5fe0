using System;
using Autodesk.Http.DevPortal;
using Newtonsoft.Json;

namespace Autodesk.A360.Client
{
    /// <summary>
    /// Error object. When an external error occurs, the API SHOULD return a specific
    /// string first starting with the humanReadableErrorCode, and then directly following 
    /// it with a colon and more specific information, for example, "file_not_found:The specified file was not found" 
    /// Errors that do not have their own humanReadableErrorCode will start with one of below humanReadableErrorCode codes.
    /// </summary>
    [Serializable]
    public class A360Error
    {
        /// <summary>
        /// Unique ID related to this error. This is particularly useful when looking for specific error endpoints in the logs. 
        /// This _could_ be a UUID or any other non-sequential, unique identifier.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Linkage for HATEOAS responses. Generally containing about or docs.
        /// </summary>
        [JsonProperty("links")]
        public A360ErrorLinks Links { get; set; }

        /// <summary>
        /// The HTTP status code applicable to this problem, 
        /// expressed as a string value. 
        /// This status code should match the actual HTTP response code 
        /// that is provided with the HTTP response.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// A server-specific error code. This could be an Apigee error code, error mapped 
        /// as the result of HTTP content negotiation as an example. The value 
        /// MUST be an unique, url-safe string and uniquely identify the error 
        /// condition that has occurred. These codes will typically be tied 
        /// to specific client-codeable events within a specific service.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// This SHOULD include a short, human-readable summary of the problem 
        /// that SHOULD NOT change from occurrence to occurrence of the problem, 
        /// except for purposes of localization.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        ///     The error detail.
        /// </summary>
        [JsonProperty("detail")]
        public string Detail { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Null fields print as empty, and Links prints its type name because A360ErrorLinks
            // does not override ToString.
            return $"A360 Error - Id:{Id} Links:{Links} Status:{Status} Code:{Code} Title:{Title} Detail:{Detail}";
        }
    }

    /// <summary>
    ///     Links object for <see cref="A360Error" />.
    /// </summary>
    [Serializable]
    public class A360ErrorLinks
    {
        /// <summary>
        /// Linkage for HATEOAS.
        /// </summary>
        [JsonProperty("about")]
        public string About { get; set; }
    }
}
