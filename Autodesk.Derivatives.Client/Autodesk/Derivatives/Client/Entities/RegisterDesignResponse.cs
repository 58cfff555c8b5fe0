using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// What the service said of a registration, such as "success" or "created".
    /// </summary>
    public class RegisterDesignResponse
    {
        [JsonProperty("result")]
        public string? Result { get; set; }
    }
}
