using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// What every request carries: the id it is logged under, sent as a header.
    /// </summary>
    public abstract class WipDmRequest
    {
        [Newtonsoft.Json.JsonIgnore]
        public string RequestId { get; set; }
    }
}
