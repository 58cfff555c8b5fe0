using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class MoveObjectsRequest : WipDmRequest
    {
        public List<StaticFile> StaticFiles { get; set; }

        public ICollection<VersionAndLineage> VersionedFiles { get; set; }
    }
}
