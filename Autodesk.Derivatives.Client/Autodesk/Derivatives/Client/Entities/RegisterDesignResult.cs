using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// The answer to a registration.
    /// </summary>
    public class RegisterDesignResult
    {
        [JsonProperty("body")]
        public RegisterDesignResponse? Body { get; set; }
    }
}
