namespace Autodesk.Forge.Model.Derivative.Client.Entities
{
    using System.Collections.Generic;
    using Http;
    using Newtonsoft.Json;

    /// <summary>
    /// Derivatives API model for response to GetFormats.
    /// </summary>
    public class GetFormatsResponse : RestResponse
    {
        /// <summary>
        /// Dictionary of formats.
        ///
        /// Each key-value pair represents a supported source file type that can be converted into one or more derivatives.
        /// The key is the file type, and the value is an array of output extension strings. All extension strings are lowercase.
        /// </summary>
        [JsonProperty(PropertyName = "formats")]
        public Dictionary<string, List<string>> Formats { get; set; }
    }
}
