using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    /// <summary>
    /// What every data-management request carries: the id that the call is logged under, sent
    /// as a header rather than in the body.
    /// </summary>
    public abstract class ForgeDmRequest
    {
        [JsonIgnore]
        public string? RequestId { get; set; }
    }
}
