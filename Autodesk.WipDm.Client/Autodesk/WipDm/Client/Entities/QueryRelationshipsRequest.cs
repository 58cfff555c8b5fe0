using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class QueryRelationshipsRequest : WipDmRequest
    {
        public RelationshipQuery Query { get; set; }
    }
}
