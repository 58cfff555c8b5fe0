using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class CreateRelationshipsRequest : WipDmRequest
    {
        public IEnumerable<Relationship> Relationships { get; set; }
    }
}
