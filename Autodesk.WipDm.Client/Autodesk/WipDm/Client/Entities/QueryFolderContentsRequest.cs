using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class QueryFolderContentsRequest : WipDmRequest
    {
        public Urn Urn { get; set; }

        public IEnumerable<QueryFolderContentsFilterCriteria> FilterCriteria { get; set; }
    }
}
