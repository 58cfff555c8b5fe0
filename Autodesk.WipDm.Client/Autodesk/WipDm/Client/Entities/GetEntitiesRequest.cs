using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetEntitiesRequest : WipDmRequest
    {
        public HashSet<Urn> Urns { get; set; }
    }
}
