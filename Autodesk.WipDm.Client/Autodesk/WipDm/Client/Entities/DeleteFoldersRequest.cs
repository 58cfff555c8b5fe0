using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    public class DeleteFoldersRequest : WipDmRequest
    {
        public HashSet<Urn> FolderUrns { get; set; }

        public bool ForceDelete { get; set; }

        public bool CascadeDelete { get; set; }
    }
}
