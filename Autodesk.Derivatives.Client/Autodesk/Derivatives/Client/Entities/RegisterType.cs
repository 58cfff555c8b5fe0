using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Derivatives.Client.Entities
{
    /// <summary>
    /// What a registration asks for: an export described by its JSON.
    /// </summary>
    public class RegisterType
    {
        [JsonProperty("export")]
        public JObject? Export { get; set; }
    }
}
