using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class GetEntitiesByPathRequest : WipDmRequest
    {
        public Urn StartingFolderUrn { get; set; }

        public HashSet<string> Paths { get; set; }
    }
}
