using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class DeleteLineagesRequest : WipDmRequest
    {
        public HashSet<Urn> LineageUrns { get; set; }

        public bool ForceDelete { get; set; }
    }
}
